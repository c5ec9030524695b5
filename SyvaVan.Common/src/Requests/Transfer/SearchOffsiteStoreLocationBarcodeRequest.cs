/*
 * Search over OffsiteStoreLocationFilterDTO, the same filter as SearchOffsiteStoreLocationRequest;
 * only the type differs.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SearchOffsiteStoreLocationBarcodeRequest : SearchEntityRequest<OffsiteStoreLocationFilterDTO>
    {
    }
}
