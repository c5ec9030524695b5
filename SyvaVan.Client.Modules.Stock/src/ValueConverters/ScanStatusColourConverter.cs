/*
 * Colours a scan status in WPF bindings: Valid and Empty give green, any other status gives red,
 * and a null value gives black. Convert rejects a source whose type is not exactly ScanStatusEnum
 * and a target type other than Brush. ConvertBack always throws, so the converter works for
 * one-way bindings only.
 */
namespace SyvaVan.Client.Modules.Stock.ValueConverters
{
    #region Using directives

    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using SyvaVan.Common.Enums;

    #endregion

    [ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
    public sealed class ScanStatusColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value returns black straight away, before the type checks, so null passes for
            // any target type.
            if (value != null)
            {
                if (value.GetType() != typeof(ScanStatusEnum))
                {
                    throw new ArgumentException("The source must be a scan stock status");
                }

                // The target type must be exactly Brush. A binding whose target property is
                // declared as SolidColorBrush or another subtype ends in this exception.
                if (targetType != typeof(Brush))
                {
                    throw new InvalidOperationException("The target must be a brush");
                }

                ScanStatusEnum scanStatus = (ScanStatusEnum)value;
                if (scanStatus == ScanStatusEnum.Valid ||
                   scanStatus == ScanStatusEnum.Empty)
                {
                    // A new brush is created on each call rather than shared.
                    return new SolidColorBrush(Colors.Green);
                }
                else
                {
                    return new SolidColorBrush(Colors.Red);
                }
            }
            else
            {
                return new SolidColorBrush(Colors.Black);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
