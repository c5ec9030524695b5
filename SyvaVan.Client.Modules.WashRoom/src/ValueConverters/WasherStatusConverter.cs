/*
 * Builds a washer's status text from its header, prefixed with "Tunnel - " for tunnels. Out of
 * service takes precedence over everything else. Otherwise the status description is shown, with "
 * - Being loaded" appended while any load session is active.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;

    using SyvaVan.Common.TransferObjects.Washer;

    [ValueConversion(typeof(WasherHeaderDTO), typeof(String))]
    public sealed class WasherStatusConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(String))
            {
                throw new InvalidOperationException("The target must be a string");
            }

            WasherHeaderDTO washer = value as WasherHeaderDTO;
            if (washer == null)
            {
                return string.Empty;
            }

            // This is checked first, so an out-of-service washer never shows its status
            // description or the loading suffix, even when it has active sessions.
            if (washer.OutOfService)
            {
                return (washer.IsTunnel ? "Tunnel - " : String.Empty) + "Out Of Service";
            }

            if (washer.NoOfActiveSessions != 0)
            {
                return (washer.IsTunnel ? "Tunnel - " : String.Empty) + washer.StatusDescr + " - Being loaded";
            }

            return (washer.IsTunnel ? "Tunnel - " : String.Empty) + washer.StatusDescr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
