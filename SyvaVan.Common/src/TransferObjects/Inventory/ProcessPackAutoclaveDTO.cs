/*
 * Extends the shared pack process request with a reason text, the cycle id and an optional trolley
 * id.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ProcessPackAutoclaveDTO : ProcessPackDTO
    {
        #region Properties
        public string ReasonText { get; set; }

        public Guid CycleId { get; set; }

        public Guid? TrolleyId { get; set; }

        #endregion
    }
}
