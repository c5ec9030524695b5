/*
 * Builds a cabinet's display text: its name, or its Id when the name is blank, followed by a
 * second line with the LockedBy value when one is set. A null or non-cabinet value gives an empty
 * string, and a non-string target throws.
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
    public class StorageCabinetNameConverter : IValueConverter
    {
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

            // A name made only of whitespace counts as blank, so that cabinet is shown by the
            // string form of its Id.
            var cabinetName = string.IsNullOrWhiteSpace(cabinet.Name) ? cabinet.Id.ToString() : cabinet.Name;

            if (!string.IsNullOrWhiteSpace(cabinet.LockedBy))
            {
                // The lock line is appended only when LockedBy has visible text.
                cabinetName += System.Environment.NewLine + "Locked By: " + cabinet.LockedBy;
            }
            return cabinetName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
