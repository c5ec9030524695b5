/*
 * Plural form of DespatchIssueScannedPackResponse: an IList of ScanPackDespatchIssueDTO, null
 * until assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchIssueScannedPacksResponse : CustomResponse
    {
        public IList<ScanPackDespatchIssueDTO> ScanPackResults { get; set; }
    }
}
