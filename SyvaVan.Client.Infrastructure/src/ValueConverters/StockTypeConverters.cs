namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System.Collections.Generic;
    using System.Windows.Data;
    using System.Windows.Media;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Background of a stock item for its stock type, from the stock colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is white.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class StockTypeToBackgroundConverter : SettingBrushConverter<StockTypeToBackgroundConverter>
    {
        public StockTypeToBackgroundConverter()
            : base(Brushes.White, new Dictionary<object, SettingEnum>
            {
                { LookupNameEnum.Wrap, SettingEnum.ColourCodeStockBackgroundWrap },
                { LookupNameEnum.Tray, SettingEnum.ColourCodeStockBackgroundTray },
                { LookupNameEnum.Instrument, SettingEnum.ColourCodeStockBackgroundInstrument },
                { LookupNameEnum.Polypropylene, SettingEnum.ColourCodeStockBackgroundPolypropylene },
                { LookupNameEnum.Swab, SettingEnum.ColourCodeStockBackgroundSwab },
                { LookupNameEnum.Linen, SettingEnum.ColourCodeStockBackgroundLinen },
                { LookupNameEnum.Extras, SettingEnum.ColourCodeStockBackgroundExtra },
                { LookupNameEnum.Consumable, SettingEnum.ColourCodeStockBackgroundConsumable },
            })
        {
        }
    }

    /// <summary>
    /// Text colour of a stock item for its stock type, from the stock colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class StockTypeToForegroundConverter : SettingBrushConverter<StockTypeToForegroundConverter>
    {
        public StockTypeToForegroundConverter()
            : base(Brushes.Black, new Dictionary<object, SettingEnum>
            {
                { LookupNameEnum.Wrap, SettingEnum.ColourCodeStockTextWrap },
                { LookupNameEnum.Tray, SettingEnum.ColourCodeStockTextTray },
                { LookupNameEnum.Instrument, SettingEnum.ColourCodeStockTextInstrument },
                { LookupNameEnum.Polypropylene, SettingEnum.ColourCodeStockTextPolypropylene },
                { LookupNameEnum.Swab, SettingEnum.ColourCodeStockTextSwab },
                { LookupNameEnum.Linen, SettingEnum.ColourCodeStockTextLinen },
                { LookupNameEnum.Extras, SettingEnum.ColourCodeStockTextExtra },
                { LookupNameEnum.Consumable, SettingEnum.ColourCodeStockTextConsumable },
            })
        {
        }
    }
}
