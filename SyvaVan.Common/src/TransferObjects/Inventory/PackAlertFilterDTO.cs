/*
 * Filter for pack alerts, keyed by pack, by one pack detail or a list of them, and by the scanned
 * area. Each nullable IsMsgDisplayedIn flag covers one processing area, such as dirty area,
 * washer, packing, autoclave, despatch or theatre, and can be left null rather than given a value.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackAlertFilterDTO : FilterTransferObject
    {
       public Guid PackId { get; set; }
       /// <summary>
       /// A single pack detail ID; PackDetailIds below holds several at once.
       /// </summary>
       public Guid PackDetailId { get; set; }
       /// <summary>
       /// Not created here, so it stays null unless assigned.
       /// </summary>
       public List<Guid> PackDetailIds { get; set; }
       public ScannedAreaEnum ScannedArea { get; set; }
       public bool? IsMsgDisplayedInDirtyArea { get; set; }
       public bool? IsMsgDisplayedInWasherLoad { get; set; }
       public bool? IsMsgDisplayedInWasherUnload { get; set; }
       public bool? IsMsgDisplayedInStorageCabinetLoad { get; set; }
       public bool? IsMsgDisplayedInStorageCabinetUnload { get; set; }
       public bool? IsMsgDisplayedInManualWash { get; set; }
       public bool? IsMsgDisplayedInWashInspection { get; set; }
       public bool? IsMsgDisplayedInPacking { get; set; }
       public bool? IsMsgDisplayedInPackTimer { get; set; }
       public bool? IsMsgDisplayedInIAPInspection { get; set; }
       public bool? IsMsgDisplayedInAutoClaveLoad { get; set; }
       public bool? IsMsgDisplayedInAutoClaveUnload { get; set; }
       public bool? IsMsgDisplayedInDespatch { get; set; }
       public bool? IsMsgDisplayedInTheatre { get; set; }
    }
}
