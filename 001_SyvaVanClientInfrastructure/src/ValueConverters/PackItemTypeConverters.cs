namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Background of a pack for its pack type, from the pack colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is white.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemTypeToBackgroundConverter : MarkupExtension, IValueConverter
    {
        private static readonly PackItemTypeToBackgroundConverter _instance = new PackItemTypeToBackgroundConverter();

        public ISettingsService SettingsService { get; set; }

        public static PackItemTypeToBackgroundConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is LookupNameEnum))
            {
                return Brushes.White;
            }

            switch ((LookupNameEnum)value)
            {
                case LookupNameEnum.TraySet:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundTraySet, Brushes.White);
                case LookupNameEnum.SoftPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundSoft, Brushes.White);
                case LookupNameEnum.InstrumentPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundInst, Brushes.White);
                case LookupNameEnum.WardPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundWard, Brushes.White);
                case LookupNameEnum.Single:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundSingle, Brushes.White);
                case LookupNameEnum.Scope:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackBackgroundScope, Brushes.White);
                default:
                    return Brushes.White;
            }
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

    /// <summary>
    /// Text colour of a pack for its pack type, from the pack colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemTypeToForegroundConverter : MarkupExtension, IValueConverter
    {
        private static readonly PackItemTypeToForegroundConverter _instance = new PackItemTypeToForegroundConverter();

        public ISettingsService SettingsService { get; set; }

        public static PackItemTypeToForegroundConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is LookupNameEnum))
            {
                return Brushes.Black;
            }

            switch ((LookupNameEnum)value)
            {
                case LookupNameEnum.TraySet:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextTraySet, Brushes.Black);
                case LookupNameEnum.SoftPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextSoft, Brushes.Black);
                case LookupNameEnum.InstrumentPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextInst, Brushes.Black);
                case LookupNameEnum.WardPack:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextWard, Brushes.Black);
                case LookupNameEnum.Single:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextSingle, Brushes.Black);
                case LookupNameEnum.Scope:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodePackTextScope, Brushes.Black);
                default:
                    return Brushes.Black;
            }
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
