/*
 * Turns a set checking item status into a background brush for one-way WPF bindings: Error gives
 * red, Passed gives green and Warning gives orange. Any other status gives null. A source of any
 * other type and a target other than Brush both throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.IAP.ValueConverters
{
    [ValueConversion(typeof(SetCheckingItemStatusEnum), typeof(Brush))]
    public sealed class SetCheckingStatusToBackgroundConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact type test requires a boxed status enum. A null source throws a
            // NullReferenceException from GetType before this check is reached.
            if (value.GetType() != typeof(SetCheckingItemStatusEnum))
            {
                throw new ArgumentException("The source must be a set checking status");
            }

            // Exact comparison, so a binding whose target property is declared as another type,
            // even a base such as object, fails here.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }            

            switch ((SetCheckingItemStatusEnum)value)
            {
                case SetCheckingItemStatusEnum.Error:
                    return new SolidColorBrush(Colors.Red);
                
                case SetCheckingItemStatusEnum.Passed:
                    return new SolidColorBrush(Colors.Green);                
                
                case SetCheckingItemStatusEnum.Warning:
                    return new SolidColorBrush(Colors.Orange);                           
            }

            // Any status without a case above falls through to a null brush.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a binding that writes back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
