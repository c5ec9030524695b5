/*
 * Groups the packs to add to a transfer under one reference code, with the packs that failed
 * listed separately.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackTransferTransferListDTO : TransferObject
    {
        public string ReferenceCode { get; set; }

        public IList<ScanPackTransferTransferDTO> PacksToAdd { get; set; }

        public IList<PackBasicInfoDTO> FailedPacks { get; set; }
    }
}
