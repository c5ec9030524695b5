/*
 * Maps a scan status enum value to a brush for a WPF binding. Pass and Pass2 give green, every
 * other status gives red, and null gives null. The source and target types are checked first, and
 * a mismatch throws instead of falling back to a colour.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using SyvaVan.Common.Enums;

    [ValueConversion(typeof(ScanStatusEnum), typeof(System.Windows.Media.Brush))]
    public sealed class ScanStatusColourConverter : IValueConverter
    {
        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The comparison is by exact type, so a boxed value of another enum, or an integer
                // with the same numeric value, is rejected.
                if (value.GetType() != typeof(ScanStatusEnum))
                {
                    throw new ArgumentException("The source must be a scan pack status");
                }

                if (targetType != typeof(Brush))
                {
                    throw new InvalidOperationException("The target must be a brush");
                }

                ScanStatusEnum scanStatus = (ScanStatusEnum)value;
                if (scanStatus == ScanStatusEnum.Pass || scanStatus == ScanStatusEnum.Pass2)
                {
                    return new SolidColorBrush(Colors.Green);
                }

                return new SolidColorBrush(Colors.Red);
            }
            else
            {
                // A null source produces no brush, not the red used for failing statuses.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target conversion is supported, so a two-way binding would throw
            // here.
            throw new NotImplementedException();
        }
        #endregion
    }
}
