using System;
using System.Globalization;

namespace SyvaVan.Client.Infrastructure.ViewModels.ReportData
{
    /// <summary>
    /// The heading data every report binds as its "ReportData" data source: the title (kept apart
    /// from the title the report started with, and flagged once the user edits it), further title
    /// lines, and general-purpose values a report can fill for its own layout.
    /// </summary>
    public sealed class ReportCommonDataViewModel
    {
        public ReportCommonDataViewModel(string title)
        {
            BaseTitle = title;
            ReportTitle = title;
        }

        /// <summary>
        /// The title the report was created with.
        /// </summary>
        public string BaseTitle { get; private set; }

        public string ReportTitle { get; set; }

        /// <summary>
        /// True once the user has typed a title of their own, which the report then keeps.
        /// </summary>
        public bool ReportTitleEdited { get; set; }

        public string ReportTitleLine2 { get; set; }

        public string ReportTitleLine3 { get; set; }

        public string ReportTitleLine4 { get; set; }

        public string StringOne { get; set; }

        public string StringTwo { get; set; }

        public string StringThree { get; set; }

        public int QuantityOne { get; set; }

        public int QuantityTwo { get; set; }

        public int QuantityThree { get; set; }

        public bool BoolOne { get; set; }

        /// <summary>
        /// Describes a date range and a time range, e.g. "From 01/02/2020 09:00 To 05/02/2020
        /// 17:00" when the times belong to the dates, otherwise "Dates From 01/02/2020 To 05/02/2020
        /// Times From 09:00 To 17:00". Missing ends read "Any"; with nothing given it is "All Dates".
        /// </summary>
        public string SetDateTimeTitle(DateTime? dateFrom, DateTime? dateTo, TimeSpan? timeFrom = null, TimeSpan? timeTo = null, bool isTimeLinkedToDate = false)
        {
            bool hasDates = dateFrom.HasValue || dateTo.HasValue;
            bool hasTimes = timeFrom.HasValue || timeTo.HasValue;

            if (!hasDates && !hasTimes)
            {
                return "All Dates";
            }

            if (isTimeLinkedToDate)
            {
                return string.Format("From {0} To {1}", FormatDateTime(dateFrom, timeFrom), FormatDateTime(dateTo, timeTo));
            }

            var title = string.Empty;
            if (hasDates)
            {
                title = string.Format("Dates From {0} To {1}", FormatDate(dateFrom), FormatDate(dateTo));
            }

            if (hasTimes)
            {
                title = (title + string.Format(" Times From {0} To {1}", FormatTime(timeFrom), FormatTime(timeTo))).Trim();
            }

            return title;
        }

        /// <summary>
        /// Describes a range of months, e.g. "From January 2020 To March 2020".
        /// </summary>
        public string SetMonthlyDateTitle(DateTime? dateFrom, DateTime? dateTo)
        {
            if (!dateFrom.HasValue && !dateTo.HasValue)
            {
                return "All Dates";
            }

            return string.Format("From {0} To {1}", FormatMonth(dateFrom), FormatMonth(dateTo));
        }

        private static string FormatDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "Any";
        }

        private static string FormatTime(TimeSpan? time)
        {
            return time.HasValue ? time.Value.ToString(@"hh\:mm", CultureInfo.InvariantCulture) : "Any";
        }

        private static string FormatDateTime(DateTime? date, TimeSpan? time)
        {
            if (!date.HasValue && !time.HasValue)
            {
                return "Any";
            }

            return ((date.HasValue ? FormatDate(date) : string.Empty) + " " + (time.HasValue ? FormatTime(time) : string.Empty)).Trim();
        }

        private static string FormatMonth(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("MMMM yyyy", CultureInfo.InvariantCulture) : "Any";
        }
    }
}
