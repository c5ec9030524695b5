using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Takes the raw scanned or typed string, not a ScanRequestDTO.
    /// </summary>
    public sealed class GetTrolleyForManualWashRequest : CustomRequest
    {
        //Scan code or manual QR Code
        public string ScannedCode { get; set; }
    }
}
