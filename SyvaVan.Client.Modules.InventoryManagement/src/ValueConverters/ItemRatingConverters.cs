/*
 * Two WPF converters turn a LookupNameEnum rating into a Brush, one for a pack item's text and one
 * for its background. For MissingItemDefault and RemovedItemDefault, each reads a colour name from
 * ISettingsService. It then uses reflection to find the static property on
 * System.Windows.Media.Brushes with exactly that name. Any other rating, a null value, a missing
 * settings service or an unmatched name falls back to black text or a white background. Both are
 * markup extensions whose ProvideValue returns one static instance, so every XAML use shares that
 * object and its SettingsService.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ValueConverters
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Enums;


    #endregion


    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemRatingToForegroundConverter : MarkupExtension, IValueConverter
    {
        #region Context Objects

        /// <summary>
        /// Created once per type, and returned from every ProvideValue call.
        /// </summary>
        private static readonly PackItemRatingToForegroundConverter _instance = new PackItemRatingToForegroundConverter();

        #endregion

        #region Constructor

        public PackItemRatingToForegroundConverter()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set on Instance for colours to apply. Properties set on the object created in
        /// XAML do not reach Instance, because ProvideValue returns Instance and not this.
        /// </summary>
        public ISettingsService SettingsService { get; set; }

        public static PackItemRatingToForegroundConverter Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string colorName;
            if (SettingsService == null || value == null) return Brushes.Black;

            // Value must be a boxed LookupNameEnum or its underlying integer type. A value of
            // another type, such as a string, throws on this cast.
            var arg = (LookupNameEnum)value;
            switch (arg)
            {
                case LookupNameEnum.MissingItemDefault:
                    colorName = SettingsService.GetStringSetting(SettingEnum.MissingItemDefaultForeground);
                    break;

                case LookupNameEnum.RemovedItemDefault:
                    colorName = SettingsService.GetStringSetting(SettingEnum.RemovedItemDefaultForeground);
                    break;

                default:
                    return Brushes.Black;
            }

            // The match is case-sensitive against Brushes property names. For example, a setting
            // of "Red" gives Brushes.Red, while "red" or "#FF0000" matches nothing and falls back
            // to black.
            var colorProperty = typeof(Brushes).GetProperties().FirstOrDefault(m => m.Name == colorName);
            if (colorProperty == null)
            {
                return Brushes.Black;
            }

            // Brushes properties are static, so the getter is invoked with no target and no
            // arguments.
            return colorProperty.GetGetMethod().Invoke(null, new object[0]) as Brush;
        }

    #pragma warning disable 1591
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way, so bindings must not write back through it.
            throw new NotImplementedException();
        }
    #pragma warning restore 1591

    

    #pragma warning disable 1591
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns the shared static instance, not the object the XAML parser created.
            return Instance;
        }
    #pragma warning restore 1591

        #endregion
    }

    /// <summary>
    /// Same lookup as the foreground converter, using the background settings, with white as the
    /// fallback for every unmatched case.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemRatingToBackgroundConverter : MarkupExtension, IValueConverter
    {
        #region Context Objects

        private static readonly PackItemRatingToBackgroundConverter _instance = new PackItemRatingToBackgroundConverter();
        #endregion

        #region Constructor

        public PackItemRatingToBackgroundConverter()
        {
        }

        #endregion

        #region Properties

        public ISettingsService SettingsService { get; set; }

        public static PackItemRatingToBackgroundConverter Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string colorName;
            // A null value or an unset SettingsService leaves the default white background.
            if (SettingsService == null || value == null) return Brushes.White;

            var arg = (LookupNameEnum)value;
            switch (arg)
            {
                case LookupNameEnum.MissingItemDefault:
                    colorName = SettingsService.GetStringSetting(SettingEnum.MissingItemDefaultBackground);
                    break;

                case LookupNameEnum.RemovedItemDefault:
                    colorName = SettingsService.GetStringSetting(SettingEnum.RemovedItemDefaultBackground);
                    break;

                default:
                    return Brushes.White;
            }

            // Same case-sensitive name match as the foreground converter. For example, a setting
            // of "LightYellow" gives Brushes.LightYellow, and an unknown name gives white.
            var colorProperty = typeof(Brushes).GetProperties().FirstOrDefault(m => m.Name == colorName);
            if (colorProperty == null)
            {
                return Brushes.White;
            }

            return colorProperty.GetGetMethod().Invoke(null, new object[0]) as Brush;
        }

        #pragma warning disable 1591
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #pragma warning restore 1591

        #pragma warning disable 1591
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
        #pragma warning restore 1591

        #endregion
    }
}
