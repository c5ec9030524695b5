/*
 * Extends the pack process request with a chamber number, reason text, cycle id and an optional
 * cart id.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ProcessPackWasherDTO : ProcessPackDTO
    {
        #region Properties

        public int ChamberNumber { get; set; }

        public string ReasonText { get; set; }

        public Guid CycleId { get; set; }

        public Guid? CartId { get; set; }

        #endregion
    }
}
