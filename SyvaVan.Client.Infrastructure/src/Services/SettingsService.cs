/*
 * Reads per-site and system settings by sending a blocking GetCurrentSiteSettingsRequest and
 * searching the lists in the response. Every getter goes through GetCurrentSiteSettings, so each
 * read is a full dispatch through the sync dispatcher, including its busy begin and end events.
 * Typed getters turn a missing setting or value into false, 0, an empty string or null.
 * GetSettingDTO and the parsing getters throw instead.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Configuration;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.Validation;

    [Export(typeof(ISettingsService))]
    public sealed class SettingsService : ISettingsService, ISettingsReader
    {
        private readonly ISyncDispatcherService _dispatcherService;

        /// <summary>
        /// MEF supplies the blocking dispatcher, so settings reads return values directly rather
        /// than through callbacks.
        /// </summary>
        [ImportingConstructor]
        public SettingsService(ISyncDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        public bool GetBooleanSetting(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            // An absent setting and a setting with no boolean value both read as false.
            if (settingDTO == null || settingDTO.BooleanValue == null)
            {
                return false;
            }

            return settingDTO.BooleanValue.Value;
        }

        public bool GetBooleanSetting(SettingEnum setting, Guid siteLocationId)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null || settingDTO.BooleanValue == null)
            {
                return false;
            }

            return settingDTO.BooleanValue.Value;
        }

        public double GetNumberSetting(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null || settingDTO.NumberValue == null)
            {
                return 0;
            }

            return settingDTO.NumberValue.Value;
        }

        /// <summary>
        /// Unlike GetNumberSetting, this keeps "not set" as null instead of 0, both for a missing
        /// setting and for a setting with no number.
        /// </summary>
        public double? GetNullableNumberSetting(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null)
            {
                return null;
            }

            return settingDTO.NumberValue;
        }

        public long GetIntegerSetting(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null || settingDTO.NumberValue == null)
            {
                return 0;
            }

            // The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
            return (long)settingDTO.NumberValue.Value;
        }

        public string GetStringSetting(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            // Null and empty text both come back as string.Empty, never null.
            if (settingDTO == null || string.IsNullOrEmpty(settingDTO.TextValue))
            {
                return string.Empty;
            }

            return settingDTO.TextValue;
        }
        public string GetStringSetting(SettingEnum setting, Guid siteLocationId)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null || string.IsNullOrEmpty(settingDTO.TextValue))
            {
                return string.Empty;
            }

            return settingDTO.TextValue;
        }

        public SettingDTO GetSettingDTO(SettingEnum setting)
        {
            SettingDTO settingDTO = GetCurrentSiteSetting(setting);

            if (settingDTO == null)
            {
                // A missing setting is treated as a configuration error here instead of getting a
                // default value.
                throw new ConfigurationErrorsException("Setting " + setting.ToString() + " does not exist");
            }
            else
            {
                return settingDTO;
            }
        }

        private SettingDTO GetCurrentSiteSetting(SettingEnum setting)
        {
            // Matches on the definition's ReferenceCode; when there are duplicates the first in
            // the list wins, and when there is no match the result is null.
            return GetCurrentSiteSettings().Settings.FirstOrDefault(s => s.SettingDefinition.ReferenceCode == setting);

        }

        public SiteSettingsDTO GetCurrentSiteSettings()
        {
            SiteSettingsResponse response =
                _dispatcherService.DispatchRequest<GetCurrentSiteSettingsRequest, SiteSettingsResponse>(
                    new GetCurrentSiteSettingsRequest());

            return response.Entity;
        }

        public void ClearSettingsCache()
        {
            Caching.ClearCache("SiteSettingsClient");
        }

        public T GetSystemSetting<T>(SystemSettingEnum setting) where T : IConvertible
        {
            // Converts the stored string with Convert.ChangeType, so "42" becomes 42 when T is
            // int; text that cannot be converted makes the conversion throw.
            return (T)Convert.ChangeType(GetCurrentSiteSettings().SystemSettings.FirstOrDefault(s => s.SystemSetting == setting).Value, typeof(T));
        }

        public string GetSystemSettingString(SystemSettingEnum setting)
        {
            SystemSettingDTO systemSettingDTO = GetSystemSetting(setting);

            if (systemSettingDTO == null || systemSettingDTO.Value == null)
            {
                return null;
            }

            return systemSettingDTO.Value;
        }

        public bool GetSystemSettingBoolean(SystemSettingEnum setting)
        {
            SystemSettingDTO systemSettingDTO = GetSystemSetting(setting);

            if (systemSettingDTO == null || systemSettingDTO.Value == null)
            {
                return false;
            }

            // Boolean.Parse accepts "True" or "false" in any letter case but throws
            // FormatException for values such as "1" or "yes".
            return Boolean.Parse(systemSettingDTO.Value);
        }

        public int GetSystemSettingInteger(SystemSettingEnum setting)
        {
            SystemSettingDTO systemSettingDTO = GetSystemSetting(setting);

            if (systemSettingDTO == null || systemSettingDTO.Value == null)
            {
                return 0;
            }

            // Int32.Parse throws on non-numeric text and throws OverflowException for values
            // beyond the int range.
            return Int32.Parse(systemSettingDTO.Value);
        }

        private SystemSettingDTO GetSystemSetting(SystemSettingEnum setting)
        {
            // Returns null when no system setting matches, and the typed getters above turn that
            // into their defaults.
            return GetCurrentSiteSettings().SystemSettings.FirstOrDefault(s => s.SystemSetting == setting);
        }


    }
}
