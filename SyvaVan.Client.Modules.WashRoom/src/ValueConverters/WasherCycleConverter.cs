/*
 * Builds the "Cycle n" caption for a washer tile. It returns an empty string for a null or
 * non-washer value, and for a tunnel that is neither washing nor rinsing. Only a string target is
 * accepted.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;

    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Washer;

    [ValueConversion(typeof(WasherDTO), typeof(String))]
    public sealed class WasherCycleConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// This is a composite format with the washer's Cycle in slot 0. For example, a Cycle of 3
        /// gives "Cycle 3".
        /// </summary>
        private const string CycleFormat = "Cycle {0}";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(String))
            {
                throw new InvalidOperationException("The target must be a string");
            }

            WasherDTO washer = value as WasherDTO;
            if (washer == null)
            {
                // An empty string, not null, is returned, so a bound text shows nothing.
                return string.Empty;
            }

            // if tunnel but not in washing or rinsing state, return
            if (washer.IsTunnel && washer.Status != TrackedEntityStatusEnum.Washing && washer.Status != TrackedEntityStatusEnum.Rinsing)
            {
                return String.Empty;
            }

            // return cycle value
            return string.Format(CycleFormat, washer.Cycle);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
