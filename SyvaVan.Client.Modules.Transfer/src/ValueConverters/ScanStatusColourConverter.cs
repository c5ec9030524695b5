/*
 * Maps a scan status to a display brush. Fixed and InUse show green, and every other status value
 * shows red.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transfer.ValueConverters
{
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScanStatusColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type must match exactly, so a boxed int with a valid enum value is rejected. A
            // null value fails on GetType.
            if (value.GetType() != typeof(ScanStatusEnum))
            {
                throw new ArgumentException("The source must be a scan pack status");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var status = (ScanStatusEnum)value;

            switch (status)
            {
                case ScanStatusEnum.Fixed:
                case ScanStatusEnum.InUse:
                    return new SolidColorBrush(Colors.Green);

                // Any status not listed above falls through to red, including enum members added
                // later.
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
