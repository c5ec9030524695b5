/*
 * Transfer receive scan result. It holds the destination transfer point id and name, optional cost
 * centre, budget holder and level ids for that destination, and the pack details.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ScanPackTransferReceiveDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public Guid SendToTransferPointId { get; set; }

        public string SendToTransferPoint { get; set; }

        public Guid? SendToCostCentreId { get; set; }
        public Guid? SendToBudgetHolderId { get; set; }
        public Guid? SendToLevel1Id { get; set; }
        public Guid? SendToLevel2Id { get; set; }

        public PackTrackingTransferReceiveDTO Pack { get; set; }

        #endregion
    }
}
