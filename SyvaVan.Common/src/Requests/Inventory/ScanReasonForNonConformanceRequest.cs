using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to scan reason for non-conformance
    /// </summary>
    public sealed class ScanReasonForNonConformanceRequest : CustomRequest
    {
        /// <summary>
        /// Raw text from the scanner for the reason code.
        /// </summary>
        public string ScannedCode { get; set; }
        /// <summary>
        /// Module that the scan is made from.
        /// </summary>
        public ModuleEnum Module { get; set; }
    }
}
