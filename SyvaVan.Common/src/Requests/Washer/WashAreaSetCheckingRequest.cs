/*
 * SaveEntityRequest over the full pack DTO, PackFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class WashAreaSetCheckingRequest : SaveEntityRequest<PackFullDTO>
    {
    }
}
