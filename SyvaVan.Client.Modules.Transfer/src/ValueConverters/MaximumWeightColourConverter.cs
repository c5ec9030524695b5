/*
 * Binding converter that colours a weight percentage. Above 100 is red, above 85 up to 100 is
 * orange, and 85 or below is green.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SyvaVan.Client.Modules.Transfer.ValueConverters
{
    [ValueConversion(typeof(int), typeof(Brush))]
    public sealed class MaximumWeightColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires an exact boxed int. A null value throws NullReferenceException from GetType
            // before this check runs.
            if (value.GetType() != typeof(int))
            {
                throw new ArgumentException("The source must be a int");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var percentage = (int)value;

            // Bounds are exclusive. For example, 101 gives red, 100 gives orange, 86 gives orange,
            // and 85 gives green.
            if (percentage > 100) return new SolidColorBrush(Colors.Red);
            if (percentage > 85) return new SolidColorBrush(Colors.Orange);
            return new SolidColorBrush(Colors.Green);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
