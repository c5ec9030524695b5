/*
 * Produces the tooltip text for a procedure's extra-kit or cluster status, matching the same five
 * statuses that ProcedureExtraStatusBrushConverter colours.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking.ValueConverters
{
    [ValueConversion(typeof(BookingProcedureExtraStatusEnum), typeof(string))]
    public class ProcedureExtraStatusToolTipStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is checked before the cast, so an unset status yields no text instead of the
            // exception a direct unbox would throw.
            if (value == null)
            {
                return null;
            }

            BookingProcedureExtraStatusEnum extraStatusEnum = (BookingProcedureExtraStatusEnum)value;

            // Both cluster-required members share one message, in step with the red brush they
            // both get.
            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ClustersRequired2 ||
                extraStatusEnum == BookingProcedureExtraStatusEnum.ClusterRequired)
            {
                return "Clusters Need Selecting";
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitRequired)
            {
                // The label says "External" while the status is ExtraKitRequired; keep both
                // converters in step when the wording changes.
                return "External Kit Required";
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ClustersSelected)
            {
                return "Clusters Selected";
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitReceived)
            {
                return "Extra Kit Received";
            }

            if (extraStatusEnum == BookingProcedureExtraStatusEnum.ExtraKitNotRequired)
            {
                // ExtraKitNotRequired is the one status whose text mentions both cluster kit and
                // extra kit.
                return "No cluster kit or extra kit required";
            }

            // A null ToolTip in WPF shows nothing, so statuses painted Transparent by the brush
            // converter also get no tooltip.
            return null;
        }

        /// <summary>
        /// Write-back throws; the converter is for one-way bindings only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
