/*
 * Chooses a cabinet header's status text in priority order. "Out Of Service" wins when the cabinet
 * is flagged out of service, then "Being loaded" when it has any active sessions, and otherwise
 * the header's own StatusDescr. A null or non-header value gives an empty string, and a non-string
 * target throws.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ValueConverters
{
    [ValueConversion(typeof(StorageCabinetHeaderDTO), typeof(string))]
    public class StorageCabinetStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(string))
            {
                throw new InvalidOperationException("The target must be a string");
            }
            var cabinet = value as StorageCabinetHeaderDTO;
            if (cabinet == null)
            {
                return string.Empty;
            }

            // This check comes first, so a cabinet that is out of service and also has active
            // sessions still shows "Out Of Service".
            if (cabinet.OutOfService)
            {
                return "Out Of Service";
            }

            // Any non-zero session count, whatever its size, gives "Being loaded".
            if (cabinet.NoOfActiveSessions != 0)
            {
                return "Being loaded";
            }

            return cabinet.StatusDescr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
