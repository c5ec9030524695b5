using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Same ScannedCode shape as ScanWashAreaRequest, but without any skip flags.
    /// </summary>
    public sealed class ScanWasherRequest : GetEntityRequest
    {
        /// <summary>
        /// Scan code or manual QR Code
        /// </summary>
        public string ScannedCode { get; set; }
    }
}
