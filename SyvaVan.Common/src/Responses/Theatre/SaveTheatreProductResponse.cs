/*
 * Returns a theatre product object in Entity from a save request.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class SaveTheatreProductResponse : EntityResponse<TheatreProductDTO>
    {
    }
}
