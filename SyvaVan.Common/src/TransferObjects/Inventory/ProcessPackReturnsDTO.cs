/*
 * Extends the pack process request with the id the pack was returned from, a patient reference and
 * its status, an optional trolley id, and an alert-triggered flag.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using SyvaVan.Common.Enums;

    public sealed class ProcessPackReturnsDTO : ProcessPackDTO
    {
        #region Properties

        /// <summary>
        /// Non-nullable, so it is Guid.Empty when unset.
        /// </summary>
        public Guid ReturnedFromId { get; set; }

        public PatientRefStatusEnum PatientRefStatus { get; set; }

        public string PatientRef { get; set; }

        public Guid? TrolleyId { get; set; }

        public bool AlertTriggered { get; set; }

        #endregion
    }
}
