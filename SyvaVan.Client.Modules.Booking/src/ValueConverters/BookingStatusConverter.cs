/*
 * Turns a booking's workflow status into a display label, with each known status shown as its own
 * name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(BookingStatusEnum), typeof(object))]
    public class BookingStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires a boxed BookingStatusEnum; null throws NullReferenceException and
            // any other type throws InvalidCastException.
            var statusEnumValue = (BookingStatusEnum)value;
            switch (statusEnumValue)
            {
                // SetListUnknown is the one label that adds spaces to the member name; the rest
                // match it exactly.
                case BookingStatusEnum.New:
                    return "New";
                case BookingStatusEnum.Updated:
                    return "Updated";
                case BookingStatusEnum.Approved:
                    return "Approved";
                case BookingStatusEnum.Declined:
                    return "Declined";
                case BookingStatusEnum.Cancelled:
                    return "Cancelled";
                case BookingStatusEnum.Closed:
                    return "Closed";
                case BookingStatusEnum.SetListUnknown:
                    return "Set List Unknown";
                case BookingStatusEnum.Recalculated:
                    return "Recalculated";
                default:
                    // Falls back to the enum's ToString, which gives the member name or, for an
                    // undefined value, its number.
                    return value.ToString();
            }
        }

        /// <summary>
        /// One-way converter; a write-back call throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
