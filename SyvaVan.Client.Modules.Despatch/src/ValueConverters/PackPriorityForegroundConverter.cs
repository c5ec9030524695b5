using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Despatch.ValueConverters
{
    /// <summary>
    /// Converts a PackPriorityEnum to a foreground colour
    /// </summary>
    [ValueConversion(typeof(PackPriorityEnum), typeof(Brush))]
    public sealed class PackPriorityForegroundConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// A single instance of the converter (singleton pattern)
        /// </summary>
        private static readonly PackPriorityForegroundConverter _instance = new PackPriorityForegroundConverter();

        /// <summary>
        /// Gets the static instance of this converter (for xaml resource references)
        /// </summary>
        public static PackPriorityForegroundConverter Instance
        {
            // One shared instance serves every binding, because the converter holds no state.
            get { return _instance; }
        }

        /// <summary>
        /// Converts a pack priority to a foreground brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value makes GetType throw, so a binding whose source may be null fails here
            // rather than defaulting to black.
            if (value.GetType() != typeof(PackPriorityEnum))
            {
                throw new ArgumentException("The source must be a pack priority status");
            }

            // Only an exact Brush target is accepted; a binding to a derived brush type such as
            // SolidColorBrush is rejected.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var status = (PackPriorityEnum)value;

            // White text pairs with the coloured backgrounds that PackPriorityBackgroundConverter
            // gives Urgent and Stat; the two switches must be kept in step.
            switch (status)
            {
                case PackPriorityEnum.Urgent:
                case PackPriorityEnum.Stat:
                    return new SolidColorBrush(Colors.White);

                default:
                    return new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Provides a static reference to the instance of this class for XAML files
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Markup extension use returns the shared instance, so XAML can use the converter
            // inline without declaring a resource.
            return Instance;
        }
    }
}
