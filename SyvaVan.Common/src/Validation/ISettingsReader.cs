/*
 * Reads settings by enum key in typed form: boolean, number, optional number, string or a whole
 * SettingDTO. Some overloads are scoped to a site location Guid. System settings use a separate
 * enum and come back as string, boolean or integer.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation
{
    public interface ISettingsReader
    {
        bool GetBooleanSetting(SettingEnum setting);
        bool GetBooleanSetting(SettingEnum setting, Guid siteLocationId);
        double GetNumberSetting(SettingEnum setting);
        double? GetNullableNumberSetting(SettingEnum setting);
        string GetStringSetting(SettingEnum setting);
        string GetStringSetting(SettingEnum setting, Guid siteLocationId);
        SettingDTO GetSettingDTO(SettingEnum setting);
        string GetSystemSettingString(SystemSettingEnum setting);
        bool GetSystemSettingBoolean(SystemSettingEnum setting);
        int GetSystemSettingInteger(SystemSettingEnum setting);
    }
}
