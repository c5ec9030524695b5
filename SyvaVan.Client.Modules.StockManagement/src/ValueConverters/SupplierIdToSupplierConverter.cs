/*
 * Binding converter that turns a supplier Id into a Guid and turns a selected TransferObject back
 * into its Id.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.StockManagement.ValueConverters
{
    public class SupplierIdToSupplierConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no value and no parameter, an empty LookupHeaderDTO is returned.
            if (value == null && parameter == null)
                return new LookupHeaderDTO();

            // A null value with the parameter "supplier" or "AlternateSupplier" gives an empty
            // ForeignKeyItem.
            if (value == null)
                if (parameter.ToString() == "supplier" ||
                    parameter.ToString() == "AlternateSupplier")
                    return new ForeignKeyItem(); // Fix for setting an existing item with a blank entry

            // The string form of the value is parsed as a Guid.
            return Guid.Parse(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the Id of the selected TransferObject.
            return (value as TransferObject).Id;
        }
    }
}
