/*
 * Colours a storage cabinet button by its tracked status, using the Blue, Green and Grey colours
 * and GetBrush from BigButtonColorConverterBase. Available gives green, and InUse, Processing and
 * Failed give grey. Any other status, or a value that is not a StorageCabinetDTO (null included),
 * keeps the blue default.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ValueConverters
{
    [ValueConversion(typeof(StorageCabinetDTO), typeof(Brush))]
    public class StorageCabinetColourConverter : BigButtonColorConverterBase, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color colour = Blue;

            // The target is checked before the value, so a wrong target throws even when the value
            // is null.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            if (value is StorageCabinetDTO)
            {
                StorageCabinetDTO cabinet = (StorageCabinetDTO)value;
                // The switch has no default, so statuses not listed here leave the colour as the
                // blue set above.
                switch (cabinet.Status)
                {
                    case TrackedEntityStatusEnum.Available:
                        colour = Green;
                        break;
                    case TrackedEntityStatusEnum.InUse:
                    case TrackedEntityStatusEnum.Processing:
                    case TrackedEntityStatusEnum.Failed:
                        colour = Grey;
                        break;
                }
            }

            // The base class turns the chosen colour into the brush.
            return GetBrush(colour);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
