/*
 * Groups a trolley being received with an invoice reference, the packs to add and the packs that
 * failed.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackTransferReceiveTrolleyListDTO : TransferObject
    {
        public TrolleyFullDTO Trolley { get; set; }
        public string InvoiceRef { get; set; }
        /// <summary>
        /// Neither list is initialised here, so both are null until assigned.
        /// </summary>
        public IList<ScanPackTransferReceiveDTO> PacksToAdd { get; set; }
        public IList<PackBasicInfoDTO> FailedPacks { get; set; }
    }
}
