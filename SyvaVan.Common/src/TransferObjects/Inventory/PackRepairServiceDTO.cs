/*
 * Records one pack's trip to a repair service, from the time it is sent to the time it returns. It
 * implements ICloneable with a member-by-member copy of Id and every property declared here.
 * ReturnDate is nullable and stays null while the pack is still out, but ReturnOperatorId is a
 * plain Guid that reads Guid.Empty until it is set.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackRepairServiceDTO : TransferObject, ICloneable
    {
        public RepairServiceTypeEnum Type { get; set; }
        public Guid RepairServiceLocationId { get; set; }
        public string Reason { get; set; }
        public DateTime SentDate { get; set; }
        public Guid SentOperatorId { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Null means no return has been recorded yet.
        /// </summary>
        public DateTime? ReturnDate { get; set; }
        public Guid ReturnOperatorId { get; set; }
        public bool? SupervisorOverride { get; set; }

        public string ReturnReason { get; set; }

        /// <summary>
        /// Returns object as ICloneable requires, so callers must cast the result back to
        /// PackRepairServiceDTO.
        /// </summary>
        public object Clone()
        {
            // All copied values are value types or immutable strings, so the copy shares no
            // changeable state with the source.
            return new PackRepairServiceDTO
            {
                Id = Id,
                Type = Type,
                RepairServiceLocationId = RepairServiceLocationId,
                Reason = Reason,
                SentDate = SentDate,
                SentOperatorId = SentOperatorId,
                CreationDate = CreationDate,
                ReturnDate = ReturnDate,
                ReturnOperatorId = ReturnOperatorId,
                SupervisorOverride = SupervisorOverride,
                ReturnReason = ReturnReason
            };
        }
    }
}
