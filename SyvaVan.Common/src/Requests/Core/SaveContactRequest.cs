/*
 * Sealed SaveEntityRequest carrying a ContactFullDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveContactRequest: SaveEntityRequest<ContactFullDTO>
    { }
}
