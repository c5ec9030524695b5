/*
 * Maps a booking availability status to a fixed colour brush for a WPF binding, giving each status
 * its own colour except SetsNotAvailable and Declined, which share red.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(BookingAvailabilityStatusEnum), typeof(Brush))]
    public class BookingAvailabilityStatusBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check compares exact types, so a binding whose target property is typed as a
            // Brush subclass, such as SolidColorBrush, also fails here before the value is read.
            if (targetType != typeof(Brush)) throw new InvalidOperationException("The target must be a Brush");

            // Unboxing needs a boxed BookingAvailabilityStatusEnum: a null value throws
            // NullReferenceException and a value of another type throws InvalidCastException, so
            // neither reaches the switch.
            var statusEnumValue = (BookingAvailabilityStatusEnum)value;
            switch (statusEnumValue)
            {
                case BookingAvailabilityStatusEnum.AllSetsAvailable:
                    return Brushes.Green;
                case BookingAvailabilityStatusEnum.SetsAvailableWithConcession:
                    return Brushes.Orange;
                case BookingAvailabilityStatusEnum.SetsNotAvailable:
                // These two statuses fall through to the same red brush, so colour alone cannot
                // separate them; BookingAvailabilityStatusConverter gives them different labels.
                case BookingAvailabilityStatusEnum.Declined:
                    return Brushes.Red;
                case BookingAvailabilityStatusEnum.SetListUnknown:
                    return Brushes.Gray;
                case BookingAvailabilityStatusEnum.CheckInProgress:
                    return Brushes.Blue;
                case BookingAvailabilityStatusEnum.WaitingForClarification:
                    return Brushes.MediumPurple;
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Conversion is one-way only; any binding that writes back through this converter throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
