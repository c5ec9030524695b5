/*
 * Formats an autoclave transfer object's cycle number into display text for a one-way string
 * binding. For example, a cycle of 12 becomes "Cycle 12". A null or non-autoclave value becomes an
 * empty string.
 */
using System;
using System.Windows.Data;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;
using SyvaVan.Common.TransferObjects.Autoclave;
using F = global::SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ValueConverters
{
  /// <summary>
  /// Converts a <see cref="AutoclaveDTO"/> to a <see cref="string"/> representing the Cycle Number
  /// </summary>
  [ValueConversion(typeof(AutoclaveDTO), typeof(string))]
  public class AutoclaveCycleConverter : IValueConverter
  {
    private const string CycleFormat = "Cycle {0}";

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The target must be a string, so a binding that asks for any other type throws rather than
      // returning text.
      if (targetType != typeof(string))
        throw new InvalidOperationException("The target must be a string");

      var autoclave = value as F.AutoclaveDTO;
      if (autoclave == null)
        return string.Empty;

      // The cycle value is inserted through CycleFormat, so changing that constant changes the
      // shown text everywhere this converter is used.
      return string.Format(CycleFormat, autoclave.Cycle);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
