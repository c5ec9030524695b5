/*
 * Request message carrying one scan code string beside any inherited fields.
 */
namespace SyvaVan.Common.Requests.Inventory
{
    public sealed class CheckScanCodeRequest : CustomRequest
    {
        public string ScanCode { get; set; }
    }
}
