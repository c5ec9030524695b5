/*
 * Produces a washer tile's display text. It uses the washer's Name, or the Id when Name is null,
 * empty or whitespace. A second line names whoever holds the lock, if anyone does. Only a string
 * target is accepted.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;

    using SyvaVan.Common.TransferObjects.Washer;

    [ValueConversion(typeof(WasherDTO), typeof(String))]
    public sealed class WasherNameConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(String))
            {
                throw new InvalidOperationException("The target must be a string");
            }

            WasherDTO washer = value as WasherDTO;
            if (washer == null)
            {
                return string.Empty;
            }

            // For example, a whitespace-only Name is replaced by the text of washer.Id.ToString().
            string washerName = string.IsNullOrWhiteSpace(washer.Name) ? washer.Id.ToString() : washer.Name;

            if (!string.IsNullOrWhiteSpace(washer.LockedBy))
            {
                // For example, Name "W1" with LockedBy "Op" gives "W1", a line break, then "Locked
                // By: Op".
                washerName += Environment.NewLine + "Locked By: " + washer.LockedBy;
            }

            return washerName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
