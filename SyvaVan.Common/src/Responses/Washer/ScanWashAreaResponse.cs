/*
 * Returns the result of scanning a wash area with status fields.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ScanWashAreaResponse : CustomResponse
    {
        public ScanWashAreaResultDTO ScanWashAreaResult { get; set; }
    }
}
