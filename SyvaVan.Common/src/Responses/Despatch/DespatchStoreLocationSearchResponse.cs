/*
 * Search response whose rows are DespatchStoreLocationHeaderDTO; the body is empty.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchStoreLocationSearchResponse : SearchEntityResponse<DespatchStoreLocationHeaderDTO>
    {
    }
}
