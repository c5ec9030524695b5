/*
 * Turns a booking availability status into the display label shown in the UI, one fixed text per
 * known status.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(BookingAvailabilityStatusEnum), typeof(object))]
    public class BookingAvailabilityStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a value of another type throws while unboxing, so bound properties
            // must always hold this enum.
            var statusEnumValue = (BookingAvailabilityStatusEnum)value;
            switch (statusEnumValue)
            {
                case BookingAvailabilityStatusEnum.AllSetsAvailable:
                    return "All Sets Available";
                case BookingAvailabilityStatusEnum.SetsAvailableWithConcession:
                    return "Sets Available (Concessions)";
                case BookingAvailabilityStatusEnum.SetsNotAvailable:
                    return "Sets Unavailable";
                case BookingAvailabilityStatusEnum.SetListUnknown:
                    return "Set List Unknown";
                case BookingAvailabilityStatusEnum.CheckInProgress:
                    return "Check In Progress";
                case BookingAvailabilityStatusEnum.Declined:
                    return "Declined";
                case BookingAvailabilityStatusEnum.WaitingForClarification:
                    // This label is not derived from the enum member's name, so a search for the
                    // shown text will not find WaitingForClarification.
                    return "No Preferred Sets In Consultant Preference";
                default:
                    // Enum ToString gives the member name for a defined value and the number for
                    // an undefined one, so a value cast from 99 with no member displays as "99".
                    return value.ToString();
            }
        }

        /// <summary>
        /// Only source-to-target conversion is supported; writing back from the target throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
