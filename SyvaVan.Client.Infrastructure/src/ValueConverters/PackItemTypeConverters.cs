namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System.Collections.Generic;
    using System.Windows.Data;
    using System.Windows.Media;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Background of a pack for its pack type, from the pack colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is white.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemTypeToBackgroundConverter : SettingBrushConverter<PackItemTypeToBackgroundConverter>
    {
        public PackItemTypeToBackgroundConverter()
            : base(Brushes.White, new Dictionary<object, SettingEnum>
            {
                { LookupNameEnum.TraySet, SettingEnum.ColourCodePackBackgroundTraySet },
                { LookupNameEnum.SoftPack, SettingEnum.ColourCodePackBackgroundSoft },
                { LookupNameEnum.InstrumentPack, SettingEnum.ColourCodePackBackgroundInst },
                { LookupNameEnum.WardPack, SettingEnum.ColourCodePackBackgroundWard },
                { LookupNameEnum.Single, SettingEnum.ColourCodePackBackgroundSingle },
                { LookupNameEnum.Scope, SettingEnum.ColourCodePackBackgroundScope },
            })
        {
        }
    }

    /// <summary>
    /// Text colour of a pack for its pack type, from the pack colour-code settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(LookupNameEnum), typeof(Brush))]
    public sealed class PackItemTypeToForegroundConverter : SettingBrushConverter<PackItemTypeToForegroundConverter>
    {
        public PackItemTypeToForegroundConverter()
            : base(Brushes.Black, new Dictionary<object, SettingEnum>
            {
                { LookupNameEnum.TraySet, SettingEnum.ColourCodePackTextTraySet },
                { LookupNameEnum.SoftPack, SettingEnum.ColourCodePackTextSoft },
                { LookupNameEnum.InstrumentPack, SettingEnum.ColourCodePackTextInst },
                { LookupNameEnum.WardPack, SettingEnum.ColourCodePackTextWard },
                { LookupNameEnum.Single, SettingEnum.ColourCodePackTextSingle },
                { LookupNameEnum.Scope, SettingEnum.ColourCodePackTextScope },
            })
        {
        }
    }
}
