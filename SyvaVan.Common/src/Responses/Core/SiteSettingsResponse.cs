/*
 * EntityResponse over SiteSettingsDTO; SiteSettingsUpdateResponse uses a separate update DTO.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteSettingsResponse : EntityResponse<SiteSettingsDTO>
    {
    }
}
