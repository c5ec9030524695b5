/*
 * Turns a scan status into a brush for WPF bindings: Success and Finish give green, and every
 * other status gives red. A null value returns null. A value of another type, or a target that is
 * not Brush, throws. Converting back is not supported.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ValueConverters
{
    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public class ScanStatusColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) 
            {
                return null;
            }

            // The comparison is on the exact runtime type, so a boxed int or a different enum
            // fails here even if its number matches a status.
            if (value.GetType() != typeof(ScanStatusEnum))
            {
                throw new ArgumentException("The source must be a scan pack status");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            ScanStatusEnum result = (ScanStatusEnum)value;

            switch (result)
            {
                case ScanStatusEnum.Success:
                case ScanStatusEnum.Finish:
                    // Each call builds a new brush instead of sharing one.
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
