/*
 * Turns a bound value into warning text: a missing value gives the autoclaving warning, and
 * anything else gives no text.
 */
using SyvaVan.Common.TransferObjects.Theatre;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SyvaVan.Client.Modules.Theatre.ValueConverters
{
    [ValueConversion(typeof(PatientItemHeaderDTO), typeof(string))]
    public sealed class AutoclaveToSystemMessageConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null is tested, so any non-null value, of any type, yields null.
            return value == null
                ? "NO RECORD OF AUTOCLAVING"
                : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returning itself lets XAML use the converter inline as a markup extension without
        /// declaring it as a resource.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
