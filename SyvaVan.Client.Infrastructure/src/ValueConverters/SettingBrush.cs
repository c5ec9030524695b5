namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Markup;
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

    /// <summary>
    /// A converter from a value to the brush its colour setting names. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for a value (of any other type, too) the subclass maps to no setting, the brush is the subclass's default.
    /// </summary>
    public abstract class SettingBrushConverter<TConverter> : MarkupExtension, IValueConverter
        where TConverter : SettingBrushConverter<TConverter>, new()
    {
        private static readonly TConverter _instance = new TConverter();

        private readonly Brush _defaultBrush;

        private readonly IDictionary<object, SettingEnum> _settings;

        protected SettingBrushConverter(Brush defaultBrush, IDictionary<object, SettingEnum> settings)
        {
            _defaultBrush = defaultBrush;
            _settings = settings;
        }

        public ISettingsService SettingsService { get; set; }

        public static TConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SettingEnum setting;
            if (value == null || !_settings.TryGetValue(value, out setting))
            {
                return _defaultBrush;
            }

            return SettingBrush.Get(SettingsService, setting, _defaultBrush);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
    }
}
