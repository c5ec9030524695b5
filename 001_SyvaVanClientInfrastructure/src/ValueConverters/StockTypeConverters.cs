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
    /// Background of a stock item for its stock type, from the stock colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is white.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class StockTypeToBackgroundConverter : MarkupExtension, IValueConverter
    {
        private static readonly StockTypeToBackgroundConverter _instance = new StockTypeToBackgroundConverter();

        public ISettingsService SettingsService { get; set; }

        public static StockTypeToBackgroundConverter Instance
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
                case LookupNameEnum.Wrap:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundWrap, Brushes.White);
                case LookupNameEnum.Tray:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundTray, Brushes.White);
                case LookupNameEnum.Instrument:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundInstrument, Brushes.White);
                case LookupNameEnum.Polypropylene:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundPolypropylene, Brushes.White);
                case LookupNameEnum.Swab:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundSwab, Brushes.White);
                case LookupNameEnum.Linen:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundLinen, Brushes.White);
                case LookupNameEnum.Extras:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundExtra, Brushes.White);
                case LookupNameEnum.Consumable:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockBackgroundConsumable, Brushes.White);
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
    /// Text colour of a stock item for its stock type, from the stock colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class StockTypeToForegroundConverter : MarkupExtension, IValueConverter
    {
        private static readonly StockTypeToForegroundConverter _instance = new StockTypeToForegroundConverter();

        public ISettingsService SettingsService { get; set; }

        public static StockTypeToForegroundConverter Instance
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
                case LookupNameEnum.Wrap:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextWrap, Brushes.Black);
                case LookupNameEnum.Tray:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextTray, Brushes.Black);
                case LookupNameEnum.Instrument:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextInstrument, Brushes.Black);
                case LookupNameEnum.Polypropylene:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextPolypropylene, Brushes.Black);
                case LookupNameEnum.Swab:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextSwab, Brushes.Black);
                case LookupNameEnum.Linen:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextLinen, Brushes.Black);
                case LookupNameEnum.Extras:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextExtra, Brushes.Black);
                case LookupNameEnum.Consumable:
                    return SettingBrush.Get(SettingsService, SettingEnum.ColourCodeStockTextConsumable, Brushes.Black);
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
