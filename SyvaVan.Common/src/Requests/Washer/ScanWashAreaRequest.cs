using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class ScanWashAreaRequest : GetEntityRequest
    {
        /// <summary>
        /// Scan code or manual QR Code
        /// </summary>
        public string ScannedCode { get; set; }

        /// <summary>
        /// Both skip flags default to false when the client leaves them unset.
        /// </summary>
        public bool IsSkipWasherScan { get; set; }

        public bool IsSkipWasherCartScan { get; set; }
    }
}
