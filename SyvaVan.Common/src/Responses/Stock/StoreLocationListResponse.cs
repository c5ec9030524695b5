using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Unpaged list of store location headers.
    /// </summary>
    public sealed class StoreLocationListResponse : EntityListResponse<StoreLocationHeaderDTO>
    {
    }
}
