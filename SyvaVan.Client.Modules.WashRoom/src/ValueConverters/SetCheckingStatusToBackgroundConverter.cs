/*
 * Maps a set-checking item status to a background brush: Ok gives green, Absent orange and
 * Incomplete red. Extra, or any unlisted value, gives no brush. The source and target types are
 * checked before mapping, and conversion is one-way.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using SyvaVan.Common.Enums;

    [ValueConversion(typeof(SetCheckingItemStatusEnum), typeof(System.Windows.Media.Brush))]
    public sealed class SetCheckingStatusToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type must match exactly, so a value of any other type throws ArgumentException.
            if (value.GetType() != typeof(SetCheckingItemStatusEnum))
            {
                throw new ArgumentException("The source must be a set checking status");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            switch ((SetCheckingItemStatusEnum)value)
            {
                case SetCheckingItemStatusEnum.Ok:
                    return new SolidColorBrush(Colors.Green);
                case SetCheckingItemStatusEnum.Absent:
                    return new SolidColorBrush(Colors.Orange);
                case SetCheckingItemStatusEnum.Incomplete:
                    return new SolidColorBrush(Colors.Red);
                // Extra shares the default branch, so extra items and any status not listed here
                // return null and get no background brush.
                case SetCheckingItemStatusEnum.Extra:
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
