/*
 * Payload-free result of a stock issue cancellation, status fields only.
 */
namespace SyvaVan.Common.Responses.Stock
{
    public sealed class CancelStockIssueResponse : CustomResponse
    {
    }
}
