/*
 * One row of the pack expiry report: expiry, last scan and introduction dates, pack identity and
 * category text, content counts, status, sites, parent and location names. Two read-only text
 * properties split the expiry into a date part and a time part for display, and a computed total
 * adds the two content counts. The last three properties form a separate group for grouping and
 * totals.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    // ##############################################################
    //  Class: ReportPackExpiryDTO
    // ##############################################################
    public sealed class ReportPackExpiryDTO : TransferObject
    {
        #region "Properties"

        public DateTime? ExpiresDate
        {
            get;
            set;
        }
        public DateTime? LastScanDate
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the other two dates, not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime IntroducedDate
        {
            get;
            set;
        }
        public string UniqueCode
        {
            get;
            set;
        }
        public string UserCode
        {
            get;
            set;
        }
        public string GIAI
        {
            get;
            set;
        }
        public string Description
        {
            get;
            set;
        }

        public string PackItemType
        {
            get;
            set;
        }
        public string PackSpeciality
        {
            get;
            set;
        }
        public string PackCategory
        {
            get;
            set;
        }

        public int QtyOfInstruments
        {
            get;
            set;
        }
        public int QtyOfComponents
        {
            get;
            set;
        }
        public int TotalContentQuantity
        {
            get
            {
                // Computed on each read, not stored; for example 12 instruments and 3 components
                // give 15.
                return this.QtyOfInstruments + this.QtyOfComponents;
            }
        }

        public string Status
        {
            get;
            set;
        }

        public string OwnerSiteCode
        {
            get;
            set;
        }
        public string CurrentSiteCode
        {
            get;
            set;
        }

        public string ParentType
        {
            get;
            set;
        }
        public string ParentName
        {
            get;
            set;
        }
        public string ParentCode
        {
            get;
            set;
        }

        public string TransferPoint
        {
            get;
            set;
        }
        public string BudgetHolder
        {
            get;
            set;
        }
        public string CostCentre
        {
            get;
            set;
        }
        public string Level1
        {
            get;
            set;
        }
        public string Level2
        {
            get;
            set;
        }
        public string Hospital
        {
            get;
            set;
        }
        
        /// <summary>
        /// Returns null, not an empty string, when ExpiresDate has no value.
        /// </summary>
        public string ExpiresDateDate
        {
            get
            {
                if (ExpiresDate.HasValue == false)
                {
                    return null;
                }
                // The slash in this format is the current culture's date separator, so the output
                // is a two-digit day, two-digit month and four-digit year joined by that
                // separator, which need not be a slash.
                return ExpiresDate.Value.ToString("dd/MM/yyyy");
            }
        }
        public string ExpiresDateTime
        {
            get
            {
                if (ExpiresDate.HasValue == false)
                {
                    return null;
                }
                // HH is the 24-hour clock, so quarter past two in the afternoon gives 14:15; the
                // colon is likewise the culture's time separator.
                return ExpiresDate.Value.ToString("HH:mm");
            }
        }
        #endregion "Properties"

        #region "Reporting Only Properties (Filled with SQL function)"

        public string GroupByType
        {
            get;
            set;
        }
        public string GroupByName
        {
            get;
            set;
        }
        /// <summary>
        /// Not derived from TotalContentQuantity; the two are independent values.
        /// </summary>
        public int ReportTotalContent
        {
            get;
            set;
        }
        #endregion "Reporting Only Properties (Filled with SQL function)"
    }
}
