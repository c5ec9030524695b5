/*
 * Maps a ScanStatusEnum to a brush: green for ScanOK, red for every other status, and null when
 * the value is null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
	[ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
	public class ScanStatusColourConverter : IValueConverter
	{
		public object Convert(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			// If there is no Scan Result set, ut is not known If the Scan is OK or Not OK 
			if (value == null)
			{
				return null;
			}

			// The type check is exact, so a boxed int or another enum throws rather than being
			// cast.
			if (value.GetType() != typeof(ScanStatusEnum))
				throw new ArgumentException("The source must be a scan pack status");

			if (targetType != typeof(Brush))
				throw new InvalidOperationException("The target must be a brush");

			ScanStatusEnum status = (ScanStatusEnum)value;
			if (status == ScanStatusEnum.ScanOK)
			{
				// A new brush is created on each call rather than shared between calls.
				return new SolidColorBrush(Colors.Green);
			}

			return new SolidColorBrush(Colors.Red);
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
