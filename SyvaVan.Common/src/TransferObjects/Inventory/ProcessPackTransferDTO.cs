/*
 * Extends the pack process request with a priority flag, transfer point, workstation and optional
 * trolley. The transfer point and workstation ids default to Guid.Empty.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ProcessPackTransferDTO : ProcessPackDTO
    {
        #region Properties
        public bool IsPriority { get; set; }

        public Guid TransferPointId { get; set; }

        public Guid WorkstationId { get; set; }

        public Guid? TrolleyId { get; set; }

        #endregion
    }
}
