/*
 * Turns colours into brushes for big buttons, and maps a time-remaining status to a solid
 * background brush for WPF bindings. The base class holds a fixed palette and builds either a flat
 * brush or a vertical shaded gradient from one colour. The converter checks the source and target
 * types, then picks red, orange or green, or returns no brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.CrossModule.ValueConverters
{
    public class BigButtonColorConverterBase
    {
        public static readonly Color Green = Color.FromArgb(255, 64, 165, 47);
        public static readonly Color Blue = Color.FromArgb(255, 7, 67, 194);
        public static readonly Color Orange = Color.FromArgb(255, 213, 100, 27);
        public static readonly Color Red = Color.FromArgb(255, 242, 13, 13);
        public static readonly Color Grey = Color.FromArgb(255, 107, 107, 107);
        public static readonly Color LightOrange = Color.FromArgb(255, 255, 150, 75);

        public Brush GetBrush(Color color)
        {
            // Angle 90 runs the gradient from top to bottom. Offsets 0 to 0.4 hold the colour
            // scaled by 0.3, so the top two fifths form a flat dark band. It lightens to 0.5 at
            // offset 0.6 and reaches 1.2 times the colour at the bottom edge.
            return new LinearGradientBrush(
                new GradientStopCollection
                {
                    new GradientStop(Color.Multiply(color, 1.2f), 1),
                    new GradientStop(Color.Multiply(color, 0.5f), 0.6),
                    new GradientStop(Color.Multiply(color, 0.3f), 0.4),
                    new GradientStop(Color.Multiply(color, 0.3f), 0)
                },
                90);
        }

        public Brush GetSolidBrush(Color color)
        {
            return new SolidColorBrush(color);
        }
    }

    [ValueConversion(typeof(TimeRemainingStatusEnum), typeof(System.Windows.Media.Brush))]
    public sealed class SetTimeRemainingToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact enum type is accepted; a boxed value of any other type is rejected
            // before the switch casts it.
            if (value.GetType() != typeof(TimeRemainingStatusEnum))
                throw new ArgumentException("The source must be a set checking status");

           
            if (targetType != typeof(System.Windows.Media.Brush))
                throw new InvalidOperationException("The target must be a brush");

            // Uses the stock WPF named colours, not the palette above. NotSet, Invalid and any
            // unlisted value give null, so the bound background gets no brush.
            switch ((TimeRemainingStatusEnum)value)
            {
                case TimeRemainingStatusEnum.OverTime:
                    return new SolidColorBrush(System.Windows.Media.Colors.Red);

                case TimeRemainingStatusEnum.AlmostOut:
                    return new SolidColorBrush(System.Windows.Media.Colors.Orange);

                case TimeRemainingStatusEnum.TimeRemaining:
                    return new SolidColorBrush(System.Windows.Media.Colors.Green);

                case TimeRemainingStatusEnum.NotSet:
                    return null;
                case TimeRemainingStatusEnum.Invalid:
                    return null;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
