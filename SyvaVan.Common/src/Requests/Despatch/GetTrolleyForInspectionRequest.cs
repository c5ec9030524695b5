/*
 * Custom request holding only the scanned code string.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetTrolleyForInspectionRequest: CustomRequest
    {
        public string ScannedCode { get; set; }
    }
}
