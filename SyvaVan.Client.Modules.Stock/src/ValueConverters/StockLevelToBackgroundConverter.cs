namespace SyvaVan.Client.Modules.Stock.ValueConverters
{
    #region Using Directives

    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows.Media;
    using SyvaVan.Common.Enums;

    #endregion

    /// <summary>
    /// Gives a row background for a StockFilterTypeEnum. It is paired with
    /// StockLevelToForegroundConverter, which picks the text colour for the same values.
    /// </summary>
    [ValueConversion(typeof(StockFilterTypeEnum), typeof(Brush))]
    public sealed class StockLevelToBackgroundConverter : MarkupExtension, IValueConverter
    {
        #region Definitions

        /// <summary>
        /// One shared instance, also returned from ProvideValue, so markup-extension use and static
        /// references share it.
        /// </summary>
        public static StockLevelToBackgroundConverter Instance => _instance;
        private static readonly StockLevelToBackgroundConverter _instance = new StockLevelToBackgroundConverter();

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a <see cref="StockFilterTypeEnum"/> enumeration value into a <see cref="Brush"/>.
        /// </summary>
        /// <param name="value">The <see cref="StockFilterTypeEnum"/> value to convert.</param>
        /// <param name="targetType">The type of the converted element. Must be <see cref="Brush"/>.</param>
        /// <param name="parameter">A parameter to be used during conversion.  Not used in this conversion.</param>
        /// <param name="culture">Information about the culture to use in the conversion.  Not used in this conversion.</param>
        /// <returns>The <see cref="Brush"/> that represents the <see cref="StockFilterTypeEnum"/>.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns null, not the default window brush.
            if (value == null)
                return null;

            // Non-null values are unboxed directly, so a value of another type throws
            // InvalidCastException.
            var severity = (StockFilterTypeEnum)value;
            switch (severity)
            {
                // Warning and Error share the red background. The foreground converter gives white
                // text only to Error.
                case StockFilterTypeEnum.Warning:
                case StockFilterTypeEnum.Error:
                    return Brushes.Red;
                case StockFilterTypeEnum.Review:
                    return Brushes.Orange;
            }

            // Any other member falls back to the system window background.
            return SystemColors.WindowBrush;
        }

        /// <summary>
        /// Conversion is one-way only; bindings must not write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region MarkupExtension Members

        /// <summary>
        /// ProvideValue
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }

        #endregion
    }
}
