using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Responses.Autoclave
{
    /// <summary>
    /// Reply with the result of scanning an autoclave trolley.
    /// </summary>
    public sealed class ScanAutoclaveTrolleyResponse : CustomResponse
    {
        public ScanAutoclaveTrolleyResultDTO ScanAutoclaveTrolleyResult { get; set; }
    }
}
