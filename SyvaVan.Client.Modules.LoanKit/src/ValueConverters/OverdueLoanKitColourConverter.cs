using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace SyvaVan.Client.Modules.LoanKit.ValueConverters
{
    /// <summary>
    /// This converter maps an overdue flag to a background brush: red when true, white when false
    /// or null.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Brush))]
    public sealed class OverdueLoanKitColourConverter : MarkupExtension, IValueConverter
    {

        #region IValueConverter Members

        /// <summary>
        /// The static instance. Required by value converter and MarkupExtension.
        /// </summary>
        private static readonly OverdueLoanKitColourConverter _instance = new OverdueLoanKitColourConverter();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static OverdueLoanKitColourConverter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Method to perform the conversion.
        /// </summary>
        /// <param name="value">
        /// The object
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value comes from an unset binding and shows as not overdue.
            if (value == null)
            {
                //uninitialised
                return Brushes.White;
            }

            // The cast throws if the bound value is not a bool, since there is no type check
            // before it.
            if ((bool) value)
            {
                //overdue
                return Brushes.Red;
            }

            return Brushes.White;
        }

        /// <summary>
        /// Method to perform the conversion back. Not supported for flag to colour.
        /// </summary>
        /// <param name="value">
        /// The value to be converted.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameters.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The converted value.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Provides the value. Will return the static instance.
        /// </summary>
        /// <param name="serviceProvider">
        /// The service provider.
        /// </param>
        /// <returns>
        /// The value.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every XAML use of this markup extension shares the one static instance, so the
            // converter must stay stateless.
            return Instance;
        }

        #endregion
    }
}
