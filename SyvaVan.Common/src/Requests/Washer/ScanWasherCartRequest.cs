using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Carries only ScannedCode; it is null if the client omits it.
    /// </summary>
    public sealed class ScanWasherCartRequest : GetEntityRequest
    {
        /// <summary>
        /// Scan code or manual QR Code
        /// </summary>
        public string ScannedCode { get; set; }
    }
}
