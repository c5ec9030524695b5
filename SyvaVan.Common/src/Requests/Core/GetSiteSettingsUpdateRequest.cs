/*
 * Single-entity fetch request that also carries a SettingGroupEnum GroupType.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetSiteSettingsUpdateRequest: GetEntityRequest
    {
        public SettingGroupEnum GroupType { get; set; }
    }
}
