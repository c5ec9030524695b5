/*
 * Formats a TimeSpan as whole hours and two-digit minutes. Being a MarkupExtension, it can be used
 * inline in XAML as the converter itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SyvaVan.Client.Modules.Compliance.ValueConverters
{
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    public class TimespanToStringConverter : MarkupExtension, IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Null or a value of any other type shows as blank.
            if (!(value is TimeSpan))
                return string.Empty;

            var timespan = (TimeSpan)value;
            // The cast truncates toward zero, so 90 minutes gives 1.5 hours, which becomes 1, and
            // the result reads "1 hrs 30 mins".
            var totalHours = (int)timespan.TotalHours; // Ability to report greater than 24 hours
            var minutes = timespan.Minutes;

            var sign = string.Empty;

            // Minus 30 minutes has TotalHours of -0.5, which truncates to 0, so only the minutes
            // check below catches the sign and gives "- 0 hrs 30 mins".
            if (totalHours < 0)
            {
                sign = "- ";
                totalHours = System.Math.Abs(totalHours);
            }

            if (minutes < 0)
            {
                sign = "- ";
                minutes = System.Math.Abs(minutes);
            }

            // D2 pads the minutes, so 5 minutes shows as "05".
            return string.Format("{0}{1} hrs {2:D2} mins", sign, totalHours, minutes);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each markup use gets this same instance as the converter.
            return this;
        }
    }
}
