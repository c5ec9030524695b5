using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.LoanKit.ValueConverters
{
    /// <summary>
    /// The loan kit  status to brush value converter.
    /// </summary>
    [ValueConversion(typeof(LoanKitStatusEnum), typeof(Brush))]
    public sealed class LoanKitStatusColourConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The static instance. Required by value converter and MarkupExtension.
        /// </summary>
        private static readonly LoanKitStatusColourConverter _instance = new LoanKitStatusColourConverter();

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static LoanKitStatusColourConverter Instance
        {
            get { return _instance; }
        }

        #region IValueConverter Members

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
            if (value != null)
            {
                // A boxed enum unboxes to a nullable enum of the same type. Any other non-null
                // type gives null and throws, so a raw int or a string is rejected.
                var status = value as LoanKitStatusEnum?;
                if (status == null) throw new ArgumentException("The source must be a loan kit status");

                // The target type must be exactly Brush; a binding whose target property is of a
                // derived brush type is rejected.
                if (targetType != typeof (Brush)) throw new InvalidOperationException("The target must be a brush");

                switch (status.Value)
                {
                    case LoanKitStatusEnum.Complete:
                        return new SolidColorBrush(Color.FromRgb(0,168,101));

                    case LoanKitStatusEnum.Pending:
                        return new SolidColorBrush(Color.FromRgb(18,198,223));

                    case LoanKitStatusEnum.Cancelled:
                        return new SolidColorBrush(Color.FromRgb(204,204,204));

                    case LoanKitStatusEnum.Ready:
                        return new SolidColorBrush(Color.FromRgb(143,193,88));

                    case LoanKitStatusEnum.Scheduled:
                        return new SolidColorBrush(Color.FromRgb(101,195,211));
                
                    // The NotReady and NotComplete states share a single colour, and so do the two
                    // issued-with-discrepancy states below.
                    case LoanKitStatusEnum.NotReady:
                    case LoanKitStatusEnum.NotComplete:
                        return new SolidColorBrush(Color.FromRgb(223,15,15));

                    case LoanKitStatusEnum.Issued:
                        return new SolidColorBrush(Color.FromRgb(226,217,79));

                    case LoanKitStatusEnum.IssuedWithMissing:
                    case LoanKitStatusEnum.IssuedWithAddition:
                        return new SolidColorBrush(Color.FromRgb(255,193,07));

                    case LoanKitStatusEnum.Returned:
                        return new SolidColorBrush(Colors.Blue);

                    case LoanKitStatusEnum.Removed:
                    // Removed and any status value not listed, including values added to the enum
                    // later, fall through to this last colour.
                    default:
                        return new SolidColorBrush(Color.FromRgb(240, 129, 0));

                }
            }

            // A null status, such as a row that has not loaded yet, is shown in black instead of
            // raising an error.
            return new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Method to perform the conversion back. Not supported for progress to brush.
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

        #endregion

        #region MarkupExtension Members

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
            return Instance;
        }

        #endregion
    }
}
