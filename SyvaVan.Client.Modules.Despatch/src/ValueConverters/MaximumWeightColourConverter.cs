/*
 * Maps an integer percentage to a brush for a WPF binding: above 100 gives red, above 85 up to 100
 * gives orange, and anything else, including zero or negative values, gives green.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;

namespace SyvaVan.Client.Modules.Despatch.ValueConverters
{
    /// <summary>
    /// Converts an Percentage as an int to a colour
    /// </summary>
    [ValueConversion(typeof(int), typeof(Brush))]
    public sealed class MaximumWeightColourConverter : IValueConverter
    {
        /// <summary>
        /// Converts an int percentage to a brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int passes; a long or a numeric string is rejected rather than
            // converted.
            if (value.GetType() != typeof(int))
            {
                throw new ArgumentException("The source must be a int");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var status = (int)value;
            // Both limits are exclusive, so 100 stays orange and 85 stays green; for example 101
            // gives red and 86 gives orange.
            if (status > 100)
            {
                return new SolidColorBrush(Colors.Red);
            }
            if (status > 85)
            {
                return new SolidColorBrush(Colors.Orange);
            }

            return new SolidColorBrush(Colors.Green);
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
