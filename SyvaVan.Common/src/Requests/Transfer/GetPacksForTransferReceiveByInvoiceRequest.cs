/*
 * Non-sealed custom request identifying packs by a string ReferenceCode, which is null when unset.
 */
namespace SyvaVan.Common.Requests.Transfer
{
    public class GetPacksForTransferReceiveByInvoiceRequest : CustomRequest
    {
        public string ReferenceCode { get; set; }
    }
}
