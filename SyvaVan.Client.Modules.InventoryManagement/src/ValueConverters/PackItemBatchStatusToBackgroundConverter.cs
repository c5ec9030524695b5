/*
 * A one-way WPF converter that checks both the source value type and the binding target type
 * before choosing a colour. It builds a new SolidColorBrush on each call.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ValueConverters
{
    #region Using Directives

    using System;
    using System.Windows.Data;
    using System.Windows.Media;
    using SyvaVan.Common.Enums;

    #endregion

    /// <summary>
    /// Colours a pack item by batch status. OutOfStock gives red, Partial gives green, Substituted
    /// gives orange-red, and any other status gives null, which leaves no background set.
    /// </summary>
    [ValueConversion(typeof(PackItemBatchStatusEnum), typeof(Brush))]
    public sealed class PackItemBatchStatusToBackgroundConverter : IValueConverter
    {
        #region Methods

    #pragma warning disable 1591
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Requires the exact enum type, so a boxed int or another enum throws. A null value
            // throws a NullReferenceException from GetType before this check can report anything.
            if (value.GetType() != typeof(PackItemBatchStatusEnum))
            {
                throw new ArgumentException("The source must be a pack item batch status");
            }

            // The target type must be exactly Brush. A binding whose target property is typed
            // SolidColorBrush or object is rejected.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }
            
            switch ((PackItemBatchStatusEnum)value)
            {
                case PackItemBatchStatusEnum.OutOfStock:
                    return new SolidColorBrush(Colors.Red);

                case PackItemBatchStatusEnum.Partial:
                    return new SolidColorBrush(Colors.Green);

                case PackItemBatchStatusEnum.Substituted:
                    return new SolidColorBrush(Colors.OrangeRed);

                default:
                    return null;
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only, so it is unusable in two-way bindings.
            throw new NotImplementedException();
        }
    #pragma warning restore 1591

        #endregion
    }
}
