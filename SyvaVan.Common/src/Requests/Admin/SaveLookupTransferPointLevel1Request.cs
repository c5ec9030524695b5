/*
 * A memberless save request typed to carry a LookupFullDTO entity.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SaveLookupTransferPointLevel1Request : SaveEntityRequest<LookupFullDTO> { }
}
