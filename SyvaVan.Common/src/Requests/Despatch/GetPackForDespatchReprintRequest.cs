/*
 * Custom request holding a scanned string and a flag saying whether it is a lookup code.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchReprintRequest: CustomRequest
    {
        public string ScannedCode { get; set; }
        public bool IsLookupCode { get; set; }
    }
}
