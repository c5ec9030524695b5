/*
 * Returns the outcome of scanning a pick list as one result object, plus the shared status fields.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class ScannedPickListResponse : CustomResponse
    {
        public ScanPickListResultDTO ScanPickListResult { get; set; }
    }
}
