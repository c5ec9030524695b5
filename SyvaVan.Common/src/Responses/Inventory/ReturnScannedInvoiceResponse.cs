/*
 * Carries a ReturnPackResultListDTO in the Results property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ReturnScannedInvoiceResponse : CustomResponse
    {
        public ReturnPackResultListDTO Results { get; set; }
    }
}
