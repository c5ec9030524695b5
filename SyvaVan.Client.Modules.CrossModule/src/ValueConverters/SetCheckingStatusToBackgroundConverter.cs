/*
 * Maps a set checking item status to a background brush for WPF bindings: NotOkay gives red, Okay
 * gives green and Warning gives orange, each as a new SolidColorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.CrossModule.ValueConverters
{
    [ValueConversion(typeof(SetCheckingItemStatusEnum), typeof(Brush))]
    public sealed class SetCheckingStatusToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value fails on GetType before this check can throw its ArgumentException. The
            // target type must be exactly Brush, so a target asking for SolidColorBrush is
            // rejected.
            if (value.GetType() != typeof (SetCheckingItemStatusEnum))
                throw new ArgumentException("The source must be a set checking status");
            if (targetType != typeof (Brush))
                throw new InvalidOperationException("The target must be a brush");

            switch ((SetCheckingItemStatusEnum) value)
            {
                    case SetCheckingItemStatusEnum.NotOkay:
                    return new SolidColorBrush(Colors.Red);

                    case SetCheckingItemStatusEnum.Okay:
                    return new SolidColorBrush(Colors.Green);

                    case SetCheckingItemStatusEnum.Warning:
                    return new SolidColorBrush(Colors.Orange);
            }
            // Any status outside the three handled cases yields null, so the binding gets no
            // brush.
            return null;
        }

        /// <summary>
        /// Conversion is one-way only; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
