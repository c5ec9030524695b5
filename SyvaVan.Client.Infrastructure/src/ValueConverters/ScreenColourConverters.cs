namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    using System.Collections.Generic;
    using System.Windows.Data;
    using System.Windows.Media;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Background of a scan screen for the scan status: the warning and failure colours come from settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the background is transparent.
    /// </summary>
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScreenBackgroundColourConverter : SettingBrushConverter<ScreenBackgroundColourConverter>
    {
        public ScreenBackgroundColourConverter()
            : base(Brushes.Transparent, new Dictionary<object, SettingEnum>
            {
                { ScanStatusEnum.Warning, SettingEnum.ColourCodeScreenBackgroundWarning },
                { ScanStatusEnum.Failed, SettingEnum.ColourCodeScreenBackgroundFailure },
            })
        {
        }
    }

    /// <summary>
    /// Text colour of a scan screen for the scan status: the warning and failure colours come from settings. Every XAML use gets the shared Instance, whose SettingsService the view model sets;
    /// without it, or for any other value, the text colour is black.
    /// </summary>
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScreenForegroundColourConverter : SettingBrushConverter<ScreenForegroundColourConverter>
    {
        public ScreenForegroundColourConverter()
            : base(Brushes.Black, new Dictionary<object, SettingEnum>
            {
                { ScanStatusEnum.Warning, SettingEnum.ColourCodeScreenTextWarning },
                { ScanStatusEnum.Failed, SettingEnum.ColourCodeScreenTextFailure },
            })
        {
        }
    }
}
