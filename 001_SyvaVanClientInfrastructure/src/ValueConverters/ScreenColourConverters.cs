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
    /// Background of a scan screen for the scan status: the warning and failure colours come from settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is transparent.
    /// </summary>
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScreenBackgroundColourConverter : MarkupExtension, IValueConverter
    {
        private static readonly ScreenBackgroundColourConverter _instance = new ScreenBackgroundColourConverter();

        public ISettingsService SettingsService { get; set; }

        public static ScreenBackgroundColourConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ScanStatusEnum))
            {
                return Brushes.Transparent;
            }

            switch ((ScanStatusEnum)value)
            {
                case ScanStatusEnum.Warning:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeScreenBackgroundWarning, Brushes.Transparent);
                case ScanStatusEnum.Failed:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeScreenBackgroundFailure, Brushes.Transparent);
                default:
                    return Brushes.Transparent;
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
    /// Text colour of a scan screen for the scan status: the warning and failure colours come from settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScreenForegroundColourConverter : MarkupExtension, IValueConverter
    {
        private static readonly ScreenForegroundColourConverter _instance = new ScreenForegroundColourConverter();

        public ISettingsService SettingsService { get; set; }

        public static ScreenForegroundColourConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ScanStatusEnum))
            {
                return Brushes.Black;
            }

            switch ((ScanStatusEnum)value)
            {
                case ScanStatusEnum.Warning:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeScreenTextWarning, Brushes.Black);
                case ScanStatusEnum.Failed:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeScreenTextFailure, Brushes.Black);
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
