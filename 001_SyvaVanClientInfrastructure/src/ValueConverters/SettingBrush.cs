namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System.Linq;
    using System.Windows.Media;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Reads a colour setting holding the name of a System.Windows.Media.Brushes property.
    /// </summary>
    internal static class SettingBrush
    {
        /// <summary>
        /// The brush named by the setting; the fallback when there is no settings service, the
        /// setting is empty or it names no brush (names match exactly, case included).
        /// </summary>
        public static Brush Get(ISettingsService settingsService, SettingEnum setting, Brush fallback)
        {
            if (settingsService == null)
            {
                return fallback;
            }

            string colorName = settingsService.GetStringSetting(setting);
            var colorProperty = typeof(Brushes).GetProperties().FirstOrDefault(m => m.Name == colorName);
            if (colorProperty == null)
            {
                return fallback;
            }

            return colorProperty.GetGetMethod().Invoke(null, new object[0]) as Brush ?? fallback;
        }
    }
}
