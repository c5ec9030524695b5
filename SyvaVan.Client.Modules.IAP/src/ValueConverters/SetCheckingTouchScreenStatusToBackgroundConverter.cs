/*
 * Turns a set checking item status into a background brush for one-way WPF touch-screen bindings.
 * Passed gives green and Warning gives red. Every other status, Error included, gives null. A
 * source of any other type and a target other than Brush both throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.IAP.ValueConverters
{
    [ValueConversion(typeof(SetCheckingItemStatusEnum), typeof(Brush))]
    public sealed class SetCheckingTouchScreenStatusToBackgroundConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source throws a NullReferenceException here; a boxed value of any other type
            // throws ArgumentException.
            if (value.GetType() != typeof(SetCheckingItemStatusEnum))
            {
                throw new ArgumentException("The source must be a set checking status");
            }

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }            

            // Error has no case here, so an errored item gets a null brush rather than a colour.
            switch ((SetCheckingItemStatusEnum)value)
            {
                case SetCheckingItemStatusEnum.Passed:
                    return new SolidColorBrush(Colors.Green);
                
                case SetCheckingItemStatusEnum.Warning:
                    return new SolidColorBrush(Colors.Red);                                                   
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing back through a two-way binding throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
