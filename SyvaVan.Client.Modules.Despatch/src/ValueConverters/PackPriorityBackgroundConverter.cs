using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Despatch.ValueConverters
{
    /// <summary>
    /// Converts a PackPriorityEnum to a background colour
    /// </summary>
    [ValueConversion(typeof(PackPriorityEnum), typeof(Brush))]
    public sealed class PackPriorityBackgroundConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// A single instance of the converter (singleton pattern)
        /// </summary>
        private static readonly PackPriorityBackgroundConverter _instance = new PackPriorityBackgroundConverter();

        /// <summary>
        /// Gets the static instance of this converter (for xaml resource references)
        /// </summary>
        public static PackPriorityBackgroundConverter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Converts a pack priority to a background brush.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value makes GetType throw, so a binding whose source may be null fails here.
            if (value.GetType() != typeof(PackPriorityEnum))
            {
                throw new ArgumentException("The source must be a pack priority status");
            }

            // Only an exact Brush target is accepted; a binding to a derived brush type is
            // rejected.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            var status = (PackPriorityEnum)value;

            // Urgent is blue and Stat is red, and every other priority gets white, which matches
            // the default black text set by the foreground converter.
            switch (status)
            {
                case PackPriorityEnum.Urgent:
                    return new SolidColorBrush(Colors.Blue);

                case PackPriorityEnum.Stat:
                    return new SolidColorBrush(Colors.Red);

                default:
                    return new SolidColorBrush(Colors.White);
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
            // inline without a resource entry.
            return Instance;
        }
    }
}
