/*
 * EntityResponse over ContactFullDTO, declaring no members of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ContactResponse: EntityResponse<ContactFullDTO>
    {
    }
}
