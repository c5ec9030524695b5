/*
 * Carries one pack's codes, description, quantity, priority and load details as settable
 * properties on a TransferObject. It holds no logic, so each value is whatever the producer
 * assigned.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ActiveMachinePackDTO : TransferObject
    {
        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public int Quantity { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }

        /// <summary>
        /// Nullable, so a pack with no load time can be sent without a placeholder date.
        /// </summary>
        public DateTime? DateTimeLoaded { get; set; }

        public string LastOperator { get; set; }

        /// <summary>
        /// Null leaves the chamber unset, as distinct from a chamber numbered zero.
        /// </summary>
        public int? ChamberNumber { get; set; }

        public int Lotnumber { get; set; }
    }
}
