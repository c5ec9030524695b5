/*
 * Maps a scan status to a solid brush for bindings: green for scanned-in or info-updated items and
 * red for every other status. It accepts only a ScanStatusEnum source and a Brush target, throws
 * for anything else, and supports one-way conversion only.
 */
using SyvaVan.Common.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SyvaVan.Client.Modules.Theatre.ValueConverters
{
	[ValueConversion(typeof(ScanStatusEnum), typeof(Brush))]
	public sealed class ScanStatusColourConverter : IValueConverter
	{
        #region IValueConverter Members

		public object Convert(
		  object value, Type targetType,
		  object parameter, CultureInfo culture)
		{
            // The exact-type check rejects a plain int. A null value fails one step earlier, at
            // GetType, with a NullReferenceException.
            if (value.GetType() != typeof(ScanStatusEnum))
            {
                throw new
                  ArgumentException(
                    "The source must be a scan pack status");
            }

            if (targetType != typeof(Brush))
            {
                throw new
                  InvalidOperationException(
                    "The target must be a brush");
            }

            var status = (ScanStatusEnum)value;
            // Both matched statuses fall through to green, and a new brush is created on each
            // call.
            switch (status)
            {
                case ScanStatusEnum.ScanIn:
                case ScanStatusEnum.InfoUpdated:
                    return new SolidColorBrush(Colors.Green);
                default:
                    return new SolidColorBrush(Colors.Red);
            }
        }

		public object ConvertBack(
		  object value, Type targetType,
		  object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

        #endregion
    }
}
