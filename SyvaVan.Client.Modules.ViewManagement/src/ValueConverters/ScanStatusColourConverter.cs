/*
 * Binding converter that turns a scan status into a new solid brush: green for Scanned and
 * PartialSterile, red for every other value, and null for a null source. Converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.ViewManagement.ValueConverters
{
    [ValueConversion(typeof (ScanStatusEnum), typeof (Brush))]
    public sealed class ScanStatusColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // The runtime type must be exactly ScanStatusEnum, so a boxed integer or another enum
            // throws instead of being converted.
            if (value.GetType() != typeof (ScanStatusEnum))
                throw new ArgumentException("The source must be a scan pack status");

            // The check is exact equality, so a binding whose target property is typed as
            // SolidColorBrush rather than Brush also throws.
            if (targetType != typeof (Brush))
                throw new InvalidOperationException("The target must be a brush");

            var status = (ScanStatusEnum)value;

            switch (status)
            {
                case ScanStatusEnum.Scanned:
                case ScanStatusEnum.PartialSterile:
                    return new SolidColorBrush(Colors.Green);
                default:
                    return new SolidColorBrush(Colors.Red);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
