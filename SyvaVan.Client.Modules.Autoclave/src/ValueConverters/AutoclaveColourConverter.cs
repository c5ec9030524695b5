/*
 * Turns an autoclave transfer object into a brush for a one-way binding, choosing a colour from
 * its status and handing it to the base class's GetBrush. Blue is the default, and it stays for
 * null or non-autoclave values, for Empty and Locked, and for any status the switch does not list.
 * Loading maps to Orange, Full to Green, and the three processing statuses to Grey.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;
using F = global::SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
  /// <summary>
  /// Converts an <see cref="F.AutoclaveDTO"/> to a <see cref="Brush"/> based on
  /// its current status.
  /// </summary>
  [ValueConversion(typeof(F.AutoclaveDTO), typeof(Brush))]
  public class AutoclaveColourConverter : BigButtonColorConverterBase, IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var colour = Blue;

      // Only brush targets are supported, so a binding that asks for any other type fails here
      // before the value is inspected.
      if (targetType != typeof(Brush))
        throw new InvalidOperationException("The target must be a brush");

      var sh = value as F.AutoclaveDTO;
      if (sh != null)
      {
        switch (sh.Status)
        {
          case TrackedEntityStatusEnum.Empty:
          case TrackedEntityStatusEnum.Locked:
            // Empty and Locked deliberately leave the Blue default in place.
            break;

          case TrackedEntityStatusEnum.Loading:
            colour = Orange;
            break;

          case TrackedEntityStatusEnum.Full:
            colour = Green;
            break;

          case TrackedEntityStatusEnum.Processing:
          case TrackedEntityStatusEnum.ExtraProcessing:
          case TrackedEntityStatusEnum.ExtraProcessingFailed:
            colour = Grey;
            break;
        }
      }

      return GetBrush(colour);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Converting back is not supported, so this binding works in one direction only.
      throw new NotImplementedException();
    }
  }
}
