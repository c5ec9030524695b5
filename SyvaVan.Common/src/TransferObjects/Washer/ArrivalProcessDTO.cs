/*
 * Carries the packs being recorded as arriving at the wash area.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class ArrivalProcessDTO : TransferObject
    {
        public List<PackTrackingWashAreaArrivalDTO> Packs { get; set; }
    }
}
