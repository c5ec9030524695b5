/*
 * Washer cart being loaded. It holds the cart's packs, process type, Id list and item limits, plus
 * optional invoice, return trolley and mixed-program settings. It also carries a flag to skip
 * tracking history.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;
    using TransferObjects.Inventory;

    public sealed class WasherCartLoadDTO : VersionedObject
    {
        public string Name { get; set; }

        public TrackedEntityStatusEnum Status { get; set; }

        public List<PackTrackingWasherDTO> Packs { get; set; }

        public WasherProcessTypeEnum WasherCartProcessType { get; set; }

        public List<Guid> IdList { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }

        public string InvoiceRef { get; set; }

        /// <summary>
        /// Null when no return trolley is linked to the load.
        /// </summary>
        public Guid? ReturnTrolleyRef { get; set; }

        public bool? AllowMixedProgramTypes { get; set; }

        public int NoOfActiveSessions { get; set; }

        public bool IsTrackingHistorySkipped { get; set; }
    }
}
