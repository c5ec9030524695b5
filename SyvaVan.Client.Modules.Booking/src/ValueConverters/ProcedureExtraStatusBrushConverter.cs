/*
 * Chooses a colour brush for a procedure's extra-kit or cluster status: red while clusters still
 * need choosing, orange while extra kit is required, green once settled, and transparent for every
 * other value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(BookingProcedureExtraStatusEnum), typeof(Brush))]
    public class ProcedureExtraStatusBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exact type comparison, so any target type other than Brush itself throws.
            if (targetType != typeof(Brush))
                throw new System.InvalidOperationException("The target must be a Brush");

            // A null value throws while unboxing here; the tooltip converter for the same enum
            // checks for null, this one does not.
            BookingProcedureExtraStatusEnum extraStatusEnum = (BookingProcedureExtraStatusEnum)value;

            // Both cluster-required members are treated the same way and give red.
            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ClustersRequired2 ||
                extraStatusEnum == BookingProcedureExtraStatusEnum.ClusterRequired)
            {
                return Brushes.Red;
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitRequired)
            {
                return Brushes.Orange;
            }

            // Three separate checks all end in green: clusters selected, extra kit received, and
            // no extra kit needed.
            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ClustersSelected)
            {
                return Brushes.Green;
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitReceived)
            {
                return Brushes.Green;
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitNotRequired)
            {
                return Brushes.Green;
            }

            // Any other value, including ones outside the enum, gives a transparent brush, so the
            // indicator is effectively hidden instead of an error.
            return Brushes.Transparent;
        }

        /// <summary>
        /// One-way only; write-back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
