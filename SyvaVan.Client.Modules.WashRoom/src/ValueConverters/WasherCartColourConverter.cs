/*
 * Chooses a big-button colour for a washer cart. It is blue by default, orange while a pack is in
 * progress, and grey when the cart is out of use or packing is completed. It is also grey whenever
 * the cart has active sessions, whatever its status. The colour constants and the brush creation
 * come from the shared big-button base class.
 */
namespace SyvaVan.Client.Modules.WashRoom.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using SyvaVan.Client.Modules.CrossModule.ValueConverters;
    using SyvaVan.Common.TransferObjects.Washer;

    [ValueConversion(typeof(WasherDTO), typeof(System.Windows.Media.Brush))]
    public sealed class WasherCartColourConverter : BigButtonColorConverterBase, IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Blue stays for a null value, for a value that is not a WasherCartDTO (the as-cast
            // below yields null), and for any status without a case in the switch.
            System.Windows.Media.Color colour = BigButtonColorConverterBase.Blue;

            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            WasherCartDTO washer = value as WasherCartDTO;
            if (washer != null)
            {
                switch (washer.Status)
                {
                    // pack in progress
                    case Common.Enums.TrackedEntityStatusEnum.PackInProgress:
                        colour = BigButtonColorConverterBase.Orange;
                        break;
                        
                    //out of use and packing completed
                    case Common.Enums.TrackedEntityStatusEnum.OutOfUse:
                    case Common.Enums.TrackedEntityStatusEnum.PackingCompleted:
                        colour = BigButtonColorConverterBase.Grey;
                        break;
                }
                // This check runs after the switch, so it overrides it. For example, a cart with
                // PackInProgress (orange) and one active session still ends up grey.
                if (washer.NoOfActiveSessions != 0)
                {
                    colour = BigButtonColorConverterBase.Grey;
                }
            }

            // The chosen colour is turned into the returned brush by the base class helper.
            return this.GetBrush(colour);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
