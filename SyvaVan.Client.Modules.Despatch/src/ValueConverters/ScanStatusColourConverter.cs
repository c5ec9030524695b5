/*
 * Maps a scan status to a brush for a WPF binding: Correct and Complete give green and every other
 * value gives red. It works one way only, since converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Despatch.ValueConverters
{
    /// <summary>
    /// Converts a ScanStatus to a colour
    /// </summary>
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScanStatusColourConverter : IValueConverter
    {
        /// <summary>
        /// Converts a ScanStatusEnum to a brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact enum type is required; a boxed int holding the same number is rejected.
            if (value.GetType() != typeof(ScanStatusEnum))
            {
                throw new ArgumentException("The source must be a scan pack status");
            }

            // The check compares exact types, so a target typed as a Brush subclass such as
            // SolidColorBrush is rejected too.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var status = (ScanStatusEnum)value;

            // Any other status, including an undefined numeric value cast to the enum, falls to
            // the red default.
            switch (status)
            {
                case ScanStatusEnum.Correct:
                case ScanStatusEnum.Complete:
                    return new SolidColorBrush(Colors.Green);
                default:
                    return new SolidColorBrush(Colors.Red);
            }
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
