/*
 * Transfer send scan result. It holds the destination transfer point id and name, plus the scanned
 * pack's transfer details.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ScanPackTransferTransferDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public Guid SendToTransferPointId { get; set; }

        public string SendToTransferPoint { get; set; }

        public PackTrackingTransferTransferDTO Pack { get; set; }

        #endregion
    }
}
