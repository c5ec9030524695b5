/*
 * EntityResponse over SiteLocationFullDTO, declaring no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteLocationResponse : EntityResponse<SiteLocationFullDTO>
    {
    }
}
