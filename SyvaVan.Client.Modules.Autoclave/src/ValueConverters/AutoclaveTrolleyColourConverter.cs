/*
 * Chooses the brush for an autoclave trolley button. It starts from Blue, becomes Orange for an
 * in-use trolley and Grey for an out-of-service or inactive one, and any active session forces
 * Grey whatever the status gave. Colours and the brush come from BigButtonColorConverterBase.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
	[ValueConversion(typeof(AutoclaveDTO), typeof(Brush))]
	internal class AutoclaveTrolleyColourConverter : BigButtonColorConverterBase, IValueConverter
	{
		public object Convert(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			Color result = Blue;

			if (targetType != typeof(Brush))
				throw new InvalidOperationException("The target must be a brush");


			// A value that is not an AutoclaveTrolleyDTO, including null, still gets the Blue
			// brush.
			AutoclaveTrolleyDTO trolley = value as AutoclaveTrolleyDTO;
			if (trolley != null)
			{
				switch (trolley.Status)
				{
					case TrackedEntityStatusEnum.TrolleyInUse:
						result = Orange;
						break;
					case TrackedEntityStatusEnum.TrolleyOutOfService:
					case TrackedEntityStatusEnum.TrolleyInactive:
						result = Grey;
						break;
				}
			}
			if (trolley != null && trolley.NoOfActiveSessions != 0)
				result = Grey;
			return base.GetBrush(result);
		}

		public object ConvertBack(
			object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
