using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Logistics.Schedule;

namespace SyvaVan.Client.Modules.Despatch.ValueConverters
{
    /// <summary>
    /// Converts an Observable Collection Scheduled Stop to a string
    /// </summary>
    [ValueConversion(typeof(ObservableCollection<ScheduledStopHeaderDTO>), typeof(String))]
    public sealed class ScheduledStopCollectionToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts an Observable Collection Scheduled Stop to a string
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast requires a List, not the ObservableCollection named in the attribute; any
            // other collection type throws InvalidCastException.
            var scheduledStops = new List<ScheduledStopHeaderDTO>((List<ScheduledStopHeaderDTO>)value);
            var siteNames = "";
            // RemoveAll works on a copy, so the bound source list keeps its non-trolley stops.
            scheduledStops.RemoveAll(x => x.JobType != JobTypeEnum.Trolley);
            // Names are joined with a comma and a space after every one except the last, so "A",
            // "B" gives "A, B" and an empty list gives "".
            for (var i = 0; i <= scheduledStops.Count - 1; i++)
            {
                siteNames += i < scheduledStops.Count - 1 ? String.Format("{0}, ", scheduledStops[i].Name) : scheduledStops[i].Name;
            }
            return siteNames;
        }

        /// <summary>
        /// Conversion back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
