/*
 * Maps an SLA status to a brush for bindings: Warning gives light orange, Breached gives red, and
 * every other status gives green. The colours and the brush creation come from
 * BigButtonColorConverterBase. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using SyvaVan.Client.Modules.CrossModule.ValueConverters;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Compliance.ValueConverters
{
    [ValueConversion(typeof(SLAStatusEnum), typeof(Brush))]
    public class TargetColourConverter : BigButtonColorConverterBase, IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Null or a value of any other type returns Binding.DoNothing, so the target keeps its
            // current value.
            if (!(value is SLAStatusEnum))
                return Binding.DoNothing;

            Color colour;

            switch ((SLAStatusEnum)value)
            {
                case SLAStatusEnum.Warning:
                    colour = LightOrange;
                    break;
                case SLAStatusEnum.Breached:
                    colour = Red;
                    break;
                // Every status except Warning and Breached counts as on target.
                default:
                    colour = Green;
                    break;
            }

            return GetSolidBrush(colour);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Target-to-source conversion is not supported.
            throw new NotImplementedException();
        }
    }
}
