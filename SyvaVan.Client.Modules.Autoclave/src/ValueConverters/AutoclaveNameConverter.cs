/*
 * One-way converter that turns an AutoclaveDTO into its display label. It falls back to the Id
 * when the name is blank and adds a second "Locked By:" line when LockedBy has text. Any other
 * value gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
	[ValueConversion(typeof(AutoclaveDTO), typeof(string))]
	public class AutoclaveNameConverter : IValueConverter
	{
		public object Convert(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType != typeof(string))
				throw new InvalidOperationException("The target must be a string");

			AutoclaveDTO autoclave = value as AutoclaveDTO;
			if (autoclave == null)
			{
				return string.Empty;
			}

			// A name made only of spaces counts as blank, so Id 7 yields "7".
			string result = string.IsNullOrWhiteSpace(autoclave.Name) ?
				autoclave.Id.ToString() : autoclave.Name;

			if (!string.IsNullOrWhiteSpace(autoclave.LockedBy))
			{
				result += Environment.NewLine + "Locked By: " + autoclave.LockedBy;
			}

			return result;
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
