/*
 * Converter giving an autoclave header's status text. Out Of Service takes precedence, then any
 * non-zero active session count shows "Being loaded", and otherwise the stored description is
 * used. Values that are not headers give an empty string, and targets that are not strings throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
	[ValueConversion(typeof(AutoclaveHeaderDTO), typeof(string))]
	public class AutoclaveStatusConverter : IValueConverter
	{
		public object Convert(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			if (targetType != typeof(string))
				throw new InvalidOperationException("The target must be a string");

			AutoclaveHeaderDTO autoclave = value as AutoclaveHeaderDTO;
			if (autoclave == null)
			{
				return string.Empty;
			}

			if (autoclave.OutOfService)
				return "Out Of Service";
			if (autoclave.NoOfActiveSessions != 0)
				return "Being loaded";

			return autoclave.StatusDescr;
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
