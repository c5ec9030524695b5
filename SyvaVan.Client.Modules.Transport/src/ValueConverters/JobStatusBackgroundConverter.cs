/*
 * Turns a job status into brushes for showing jobs in the views. Three converters cover a tinted
 * background, a background that leaves outstanding jobs unfilled, and a text colour that contrasts
 * with those fills. Each one is also a markup extension that returns one shared instance, so XAML
 * can use it inline without declaring a resource. Each conversion checks both the source type and
 * the target type before it maps the status, and every call returns a new SolidColorBrush. These
 * are one-way converters, because ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Common.Enums;

using System.Windows.Markup;

namespace SyvaVan.Client.Modules.Transport.ValueConverters
{
    /// <summary>
    /// Outstanding jobs and unknown values get gray. Allocated and accepted jobs get blue,
    /// picked-up jobs olive, delivered jobs green and cancelled jobs red.
    /// </summary>
    [ValueConversion(typeof(JobStatusEnum), typeof(Brush))]
    public sealed class JobStatusFriendlyBackgroundConverter : MarkupExtension, IValueConverter
    {

        /// <summary>
        /// Shared instance that ProvideValue returns, so every XAML use of this extension gets the
        /// same object.
        /// </summary>
        public static JobStatusFriendlyBackgroundConverter Instance
        {
            get { return _instance; }
        }

        private static readonly JobStatusFriendlyBackgroundConverter _instance = new JobStatusFriendlyBackgroundConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed enum reports its exact enum type, so a matching value passes here and an int
            // or string status throws.
            if (value.GetType() != typeof(JobStatusEnum))
            {
                throw new ArgumentException("The source must be a job status");
            }
            // The binding target type must be exactly Brush; a target property declared as
            // SolidColorBrush or object makes this throw.
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            switch ((JobStatusEnum)value)
            {
                case JobStatusEnum.Outstanding:
                    return new SolidColorBrush(Colors.Gray);
                case JobStatusEnum.AllocatedToTransport:
                    return new SolidColorBrush(Colors.Blue);
                case JobStatusEnum.TransportAccepted:
                    return new SolidColorBrush(Colors.Blue);
                case JobStatusEnum.PickedUpByTransport:
                    return new SolidColorBrush(Colors.Olive);
                case JobStatusEnum.DeliveredToCustomer:
                    return new SolidColorBrush(Colors.Green);
                case JobStatusEnum.Cancelled:
                    return new SolidColorBrush(Colors.Red);
                // Enum values not listed fall back to the same gray as Outstanding.
                default:
                    return new SolidColorBrush(Colors.Gray);
            }

        }

        /// <summary>
        /// These brushes are display-only, and a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
        /// <summary>
        /// Returns the singleton and ignores the service provider, so the markup extension creates
        /// no new converter per use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
    }

    /// <summary>
    /// Text colour for a job status: black on the unfilled Outstanding look, and white on the
    /// coloured fills the background converters give every other listed status.
    /// </summary>
    [ValueConversion(typeof(JobStatusEnum), typeof(Brush))]
    public sealed class JobStatusForegroundConverter : MarkupExtension, IValueConverter
    {
        public static JobStatusForegroundConverter Instance
        {
            get { return _instance; }
        }

        private static readonly JobStatusForegroundConverter _instance = new JobStatusForegroundConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Same checks as the other converters: the source must be a JobStatusEnum and the
            // target exactly Brush.
            if (value.GetType() != typeof(JobStatusEnum))
            {
                throw new ArgumentException("The source must be a job status");
            }
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            switch ((JobStatusEnum)value)
            {
                case JobStatusEnum.Outstanding:
                    return new SolidColorBrush(Colors.Black);
                case JobStatusEnum.AllocatedToTransport:
                    return new SolidColorBrush(Colors.White);
                case JobStatusEnum.TransportAccepted:
                    return new SolidColorBrush(Colors.White);
                case JobStatusEnum.PickedUpByTransport:
                    return new SolidColorBrush(Colors.White);
                case JobStatusEnum.DeliveredToCustomer:
                    return new SolidColorBrush(Colors.White);
                case JobStatusEnum.Cancelled:
                    return new SolidColorBrush(Colors.White);
                // Unknown values get black, matching the Outstanding case.
                default:
                    return new SolidColorBrush(Colors.Black);
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
    }

    /// <summary>
    /// Background like the friendly converter, except that Outstanding and unknown statuses are
    /// transparent, so the underlying row shows through. The foreground converter's black text is
    /// meant for that case.
    /// </summary>
    [ValueConversion(typeof(JobStatusEnum), typeof(Brush))]
    public sealed class JobStatusBackgroundConverter : MarkupExtension, IValueConverter
    {
        public static JobStatusBackgroundConverter Instance
        {
            get { return _instance; }
        }

        private static readonly JobStatusBackgroundConverter _instance = new JobStatusBackgroundConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.GetType() != typeof(JobStatusEnum))
            {
                throw new ArgumentException("The source must be a job status");
            }
            if (targetType != typeof(Brush))
            {
                throw new InvalidOperationException("The target must be a brush");
            }

            switch ((JobStatusEnum)value)
            {
                case JobStatusEnum.Outstanding:
                    return new SolidColorBrush(Colors.Transparent);
                case JobStatusEnum.AllocatedToTransport:
                    return new SolidColorBrush(Colors.Blue);
                case JobStatusEnum.TransportAccepted:
                    return new SolidColorBrush(Colors.Blue);
                case JobStatusEnum.PickedUpByTransport:
                    return new SolidColorBrush(Colors.Olive);
                case JobStatusEnum.DeliveredToCustomer:
                    return new SolidColorBrush(Colors.Green);
                case JobStatusEnum.Cancelled:
                    return new SolidColorBrush(Colors.Red);
                // Unknown statuses stay transparent, the same as Outstanding.
                default:
                    return new SolidColorBrush(Colors.Transparent);
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Instance;
        }
    }
}
