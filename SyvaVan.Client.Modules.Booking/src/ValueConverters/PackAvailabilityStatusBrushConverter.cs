/*
 * Picks a colour brush for a pack's availability status: green, orange, red or gray for the four
 * known statuses.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(PackAvailabilityStatusEnum), typeof(Brush))]
    public class PackAvailabilityStatusBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The target type must be exactly Brush; a binding that asks for a subclass throws
            // before the status is examined.
            if (targetType != typeof(Brush)) throw new InvalidOperationException("The target must be a Brush");

            // A null or non-enum value throws while unboxing, so the source property must never be
            // null.
            var statusEnumValue = (PackAvailabilityStatusEnum)value;
            switch (statusEnumValue)
            {
                // Colours follow the booking availability converter: Available matches
                // AllSetsAvailable green, Concession matches concession orange.
                case PackAvailabilityStatusEnum.Available:
                    return Brushes.Green;
                case PackAvailabilityStatusEnum.Concession:
                    return Brushes.Orange;
                case PackAvailabilityStatusEnum.NotAvailable:
                    return Brushes.Red;
                case PackAvailabilityStatusEnum.Unknown:
                    return Brushes.Gray;
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Write-back is not supported and throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
