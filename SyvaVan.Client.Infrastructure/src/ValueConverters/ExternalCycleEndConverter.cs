/*
 * Turns a bound object into a bool for WPF: true only when its status is one of five sterilization
 * task states and its external cycle detail exists, has an end time, is not unlinked and carries
 * the object's own cycle id.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media.Effects;
using System.Windows;
using SyvaVan.Common.Enums;
namespace SyvaVan.Client.Infrastructure.ValueConverters
{
    [ValueConversion(typeof(object), typeof(bool))]
    public sealed class ExternalCycleEndConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Members resolve at run time, so an object lacking Status or CycleExternalDetail
            // throws instead of returning false.
            dynamic entity = value;
            return (entity.Status == TrackedEntityStatusEnum.sterilrefitask ||
                entity.Status == TrackedEntityStatusEnum.sterilwashandinspecttask ||
                entity.Status == TrackedEntityStatusEnum.sterilwashtask ||
                entity.Status == TrackedEntityStatusEnum.steriltask ||
                entity.Status == TrackedEntityStatusEnum.sterilpacktask) &&
                entity.CycleExternalDetail != null && entity.CycleExternalDetail.EndTime != null && entity.CycleExternalDetail.Unlinked == false &&
                entity.CycleId == entity.CycleExternalDetail.CycleId;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; any binding that writes back fails here.
            throw new NotSupportedException();
        }
    }

}
