/*
 * Extends ISettingsReader with site settings, cache clearing and typed system-setting reads, where
 * T must implement IConvertible.
 */
using System;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ISettingsService : ISettingsReader
    {
        SiteSettingsDTO GetCurrentSiteSettings();

        void ClearSettingsCache();

        T GetSystemSetting<T>(SystemSettingEnum setting) where T : IConvertible;
    }
}
