/*
 * Sealed SaveEntityRequest carrying a SiteSettingsUpdateDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveSiteSettingsUpdateRequest: SaveEntityRequest<SiteSettingsUpdateDTO>
    {}
}
