using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVanServer;

namespace SyvaVan.Tests.WashRoom
{
    /// <summary>
    /// The site settings the stand-in answers with: the boards' refresh rates (a timer needs a
    /// rate above zero) and the switched-on settings given.
    /// </summary>
    internal static class SiteSettings
    {
        public static void Answer(params SettingEnum[] switchedOn)
        {
            var rates = new Dictionary<SystemSettingEnum, string>
            {
                { SystemSettingEnum.WashersRefreshRate, "3600" },
                { SystemSettingEnum.WwCabinetRefreshRateMilliseconds, "3600" }
            };
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = switchedOn.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList(),
                    SystemSettings = rates.Select(r => new SystemSettingDTO { SystemSetting = r.Key, Value = r.Value }).ToList()
                }
            });
        }
    }
}
