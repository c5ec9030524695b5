using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply with the result of scanning in the autoclave area.
    /// </summary>
    public sealed class ScanAutoclaveAreaResponse : CustomResponse
    {
        public ScanAutoclaveResultDTO ScanAutoclaveResult { get; set; }
    }
}
