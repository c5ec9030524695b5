/*
 * Formats a cabinet's loaded count as display text. For example, QtyLoaded 12 gives "Items Loaded
 * 12". A null or non-cabinet value gives an empty string, and a non-string target throws.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ValueConverters
{
    [ValueConversion(typeof(StorageCabinetDTO), typeof(string))]
    public class StorageCabinetQuantityConverter : IValueConverter
    {
        /// <summary>
        /// {0} receives QtyLoaded. string.Format here uses the current culture, not the culture
        /// argument passed to Convert.
        /// </summary>
        private const string QuantityFormat = "Items Loaded {0}";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(string))
            {
                throw new InvalidOperationException("The target must be a string");
            }

            var cabinet = value as StorageCabinetDTO;
            if (cabinet == null)
            {
                return string.Empty;
            }

            return string.Format(QuantityFormat, cabinet.QtyLoaded);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
