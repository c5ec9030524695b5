/*
 * Groups a trolley and invoice reference with the packs to add for washer loading, keeping failed
 * packs in a separate list.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackWasherLoadTrolleyListDTO : TransferObject
    {
        public TrolleyFullDTO Trolley { get; set; }

        public string InvoiceRef { get; set; }

        public IList<ScanPackWasherDTO> PacksToAdd { get; set; }

        public IList<PackBasicInfoDTO> FailedPacks { get; set; }
    }
}
