/*
 * EntityResponse specialised to SiteSettingsUpdateDTO, with an empty body.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class SiteSettingsUpdateResponse : EntityResponse<SiteSettingsUpdateDTO>
    {
    }
}
