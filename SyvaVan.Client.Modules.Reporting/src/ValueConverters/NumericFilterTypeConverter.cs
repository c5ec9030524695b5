/*
 * Maps a report numeric filter type to a boolean for WPF bindings: true only for Between, and
 * false for null, for any other member and for text that doesn't parse as the enum. As a markup
 * extension that returns itself, it can be used inline in XAML without declaring a resource.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ValueConverters
{
    /// <summary>
    /// This converter converts a ReportNumericFilterTypeEnum to a bool.
    /// </summary>
    [ValueConversion(typeof(ReportNumericFilterTypeEnum), typeof(Boolean))]
    public class NumericFilterTypeConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            ReportNumericFilterTypeEnum result;
            // Parsing value.ToString() accepts the enum itself or its name as a string, so both
            // Between and "Between" give true.
            if (Enum.TryParse(value.ToString(), out result))
            {
                if (result == ReportNumericFilterTypeEnum.Between)
                    return true;

                return false;
            }

            return false;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
