/*
 * Sealed SearchEntityRequest filtered by a PacksInAreaFilterDTO from the Inventory namespace.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SearchPacksInDespatchAreaRequest: SearchEntityRequest<PacksInAreaFilterDTO>
    {}
}
