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
    /// Text colour counterpart of StockLevelToBackgroundConverter. Error and Review get colours
    /// chosen to stay legible on its red and orange backgrounds.
    /// </summary>
    [ValueConversion(typeof(StockFilterTypeEnum), typeof(Brush))]
    public sealed class StockLevelToForegroundConverter : MarkupExtension, IValueConverter
    {
        #region Definitions

        /// <summary>
        /// One shared instance, also returned from ProvideValue.
        /// </summary>
        public static StockLevelToForegroundConverter Instance => _instance;
        private static readonly StockLevelToForegroundConverter _instance = new StockLevelToForegroundConverter();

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
            // A null value returns null, not the system text brush.
            if (value == null)
                return null;

            var severity = (StockFilterTypeEnum)value;
            switch (severity)
            {
                // White on Error's red. Warning is not listed here, so its red background gets the
                // default system text colour.
                case StockFilterTypeEnum.Error:
                    return Brushes.White;
                case StockFilterTypeEnum.Review:
                    return Brushes.Black;
            }

            // Any other member uses the system window text colour.
            return SystemColors.WindowTextBrush;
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
