/*
 * The washer load built on WasherLoadNoPacksDTO: the packs, trolleys and carts in it, one cart
 * just added, an id list and reason text. It also holds a lot-number flag, bulk non-conformance
 * failures, and external system, cycle detail and image data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WasherLoadDTO : WasherLoadNoPacksDTO
    {
        public List<PackTrackingWasherDTO> Packs { get; set; }
        public List<TrolleyTrackingWasherDTO> Trolleys { get; set; }
        public List<WasherCartTrackingDTO> WasherCarts { get; set; }
        /// <summary>
        /// One cart held apart from the WasherCarts list; nothing here keeps the two in step.
        /// </summary>
        public WasherCartTrackingDTO WasherCartAdded { get; set; }
        public List<Guid> IdList { get; set; }
        public string ReasonText { get; set; }
        public bool IsNTPLotNumberIncrementing { get; set; }

        // Used for bulk NonConformance Failed
        public List<NonConformanceBulkPackFailDTO> PackNonConformanceList { get; set; }
        public LookupNameEnum? ExternalSystem { get; set; }
        public string ExternalMachineReference { get; set; }
        public CycleExternalDetailDTO CycleExternalDetail { get; set; }
        public CycleImageDTO CycleImage { get; set; }
    }
}
