/*
 * Search response whose rows use the same TheatreItemGroupDTO type as the entity response.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TheatreItemGroupSearchResponse : SearchEntityResponse<TheatreItemGroupDTO>
    {
    }
}
