/*
 * Adds to CustomResponse an IList of ScanPackResultDTO in ScanPackResults, null until assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class ScannedTrolleyResponse : CustomResponse
    {
        public IList<ScanPackResultDTO> ScanPackResults { get; set; }
    }
}
