/*
 * Holds one month's despatch totals for a site, transfer point and pack type, and formats its
 * month as text in two ways for sorting or display.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: 	ReportDespatchSummaryTotalsDTO
    //  Desc:	Despatch Summary Totals report transfer object.
    // ##############################################################
    public sealed class ReportDespatchSummaryTotalsDTO : TransferObject
    {
         // ##############################################################
        //  Properties
        // ##############################################################

        #region "Properties"

        public DateTime StartOfMonth
        {
            get;
            set;
        }
        public string SiteLocationName
        {
            get;
            set;
        }
        public string TransferPointName
        {
            get;
            set;
        }
        public string PackTypeName
        {
            get;
            set;
        }
        public int Quantity
        {
            get;
            set;
        }
        public int InstrumentQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// Only year and month are used, so any day in the month gives the same text; the yyyy-MM
        /// form sorts in date order as a plain string.
        /// </summary>
        public string StartOfMonthDate
        {
            get
            {
                return this.StartOfMonth.ToString("yyyy-MM");
            }
        }
        /// <summary>
        /// MMM gives the abbreviated month name of the current culture, so the output, such as Mar,
        /// changes with the thread's culture.
        /// </summary>
        public string StartOfMonthFormattedDate
        {
            get
            {
                return this.StartOfMonth.ToString("MMM yyyy");
            }
        }

        #endregion "Properties"
    }
}
