/*
 * Search over OffsiteStoreLocationFilterDTO, the same filter as the barcode search; only the type
 * differs.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SearchOffsiteStoreLocationRequest : SearchEntityRequest<OffsiteStoreLocationFilterDTO>
    {
    }
}
