/*
 * Converts a pending flag into a button background. True gives the base class's orange brush, and
 * false gives a plain Gainsboro solid brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;

namespace SyvaVan.Client.Modules.Transfer.ValueConverters
{
    [ValueConversion(typeof(bool), typeof(System.Windows.Media.Brush))]
    public class PendingColourConverter : BigButtonColorConverterBase, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            // There is no source-type check. A non-bool value throws InvalidCastException, and
            // null throws NullReferenceException from the unboxing cast.
            var pending = (bool)value;
            return pending ? GetBrush(Orange) : GetSolidBrush(Colors.Gainsboro);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
