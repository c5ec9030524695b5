/*
 * Chooses a big-button colour for a washer from its tracked status. Cooling or Reversed give
 * orange, Drying or Vending give green, Error gives red, and StandingBy, Aborted or Finished give
 * grey. Anything else stays blue. A target type other than Brush throws, and the brush is built
 * from the chosen colour by the shared base class. Conversion is one-way.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using SyvaVan.Client.Modules.CrossModule.ValueConverters;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Washer;

    [ValueConversion(typeof(WasherDTO), typeof(System.Windows.Media.Brush))]
    public sealed class WasherColourConverter : BigButtonColorConverterBase, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Blue is the fallback for a null value and for any status without a case below, such
            // as Washing or Rinsing.
            System.Windows.Media.Color colour = BigButtonColorConverterBase.Blue;

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            // The as-cast returns null instead of throwing for other types, so those values also
            // end up blue.
            WasherDTO washer = value as WasherDTO;
            if (washer != null)
            {
                switch (washer.Status)
                {
                    // reversed or cooling
                    case TrackedEntityStatusEnum.Cooling:
                    case TrackedEntityStatusEnum.Reversed:
                        colour = BigButtonColorConverterBase.Orange;
                        break;

                    // drying or vending
                    case TrackedEntityStatusEnum.Drying:
                    case TrackedEntityStatusEnum.Vending:
                        colour = BigButtonColorConverterBase.Green;
                        break;

                    // hightlight color background red, if error status for washers
                    case TrackedEntityStatusEnum.Error:
                        colour = BigButtonColorConverterBase.Red;
                        break;

                    // standing by, aborted, finished
                    case TrackedEntityStatusEnum.StandingBy:
                    case TrackedEntityStatusEnum.Aborted:
                    case TrackedEntityStatusEnum.Finished:
                        colour = BigButtonColorConverterBase.Grey;
                        break;

                }
            }

            // The same base-class helper used by the cart converter produces the brush.
            return this.GetBrush(colour);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
