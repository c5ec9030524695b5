/*
 * Groups a trolley and invoice reference with the packs to add for washer return, keeping failed
 * packs in a separate list.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackWasherReturnTrolleyListDTO : TransferObject
    {
        public TrolleyFullDTO Trolley { get; set; }

        public string InvoiceRef { get; set; }

        public IList<ReturnPackResultDTO> PacksToAdd { get; set; }

        public IList<PackBasicInfoDTO> FailedPacks { get; set; }
    }
}
