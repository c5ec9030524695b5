/*
 * Returns one full theatre product type record in Entity, with status fields.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreProductTypeResponse : EntityResponse<TheatreProductTypeFullDTO>
    {
    }
}
