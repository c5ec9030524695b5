/*
 * Holds the criteria for the theatre patient report: record number or ids, creation and sign-off
 * date ranges with time windows, flags for cancelled, removed and changed records, text fields, id
 * lists and selected pack warnings. PackWarningEnumeratedValue folds the warning list into one
 * long by adding its entries together with LINQ's Sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientFilterDTO : ReportFilterTransferObject
    {
        public string TheatreRecordNumber { get; set; }
        public List<Guid> TheatreRecordIds { get; set; }

        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public TimeSpan? CreateTimeFrom { get; set; }
        public TimeSpan? CreateTimeTo { get; set; }
        /// <summary>
        /// The tick fields repeat the TimeSpan windows as long values and are held separately from
        /// them.
        /// </summary>
        public long? CreateTimeFromTicks { get; set; }
        public long? CreateTimeToTicks { get; set; }

        public DateTime? SignOffDateFrom { get; set; }
        public DateTime? SignOffDateTo { get; set; }
        public TimeSpan? SignOffTimeFrom { get; set; }
        public TimeSpan? SignOffTimeTo { get; set; }
        public long? SignOffTimeFromTicks { get; set; }
        public long? SignOffTimeToTicks { get; set; }

        public bool IncludeCancelledRecords { get; set; }
        public bool ShowRemovedItems { get; set; }
        public bool OnlyShowChangedRecords { get; set; }

        public string PatientRef { get; set; }
        public string Code { get; set; }

        public string LotNumber { get; set; }
        /// <summary>
        /// The lot number is kept both as text and as a nullable int, set independently.
        /// </summary>
        public int? LotNumberNumeric { get; set; }

        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }

        public string NoteText { get; set; }
        public ReportFilterTypeEnum NoteTextFilterType { get; set; }

        public String UserCode { get; set; }
        public string GIAI { get; set; }

        public Boolean? IsRecordOfAutoclave { get; set; }

        public List<Guid> TheatreProductTypeIds { get; set; }
        public List<Guid> SupplierIds { get; set; }
        public List<Guid> TheatreGroupIds { get; set; }
        public List<Guid> TheatreIds { get; set; }
        public List<Guid> OperatorIds { get; set; }
        public List<String> TheatreOperatorNames { get; set; }
        /// <summary>
        /// The sum below works as a combined flag value only when the entries are distinct
        /// single-bit values.
        /// </summary>
        public List<long> PackWarnings { get; set; }

        /// <summary>
        /// Adding distinct flags gives the same result as OR-ing them, so [1, 4] gives 5. A
        /// repeated entry breaks this: [4, 4] gives 8, which reads as a different flag. A sum past
        /// long.MaxValue throws OverflowException because LINQ's long Sum is checked.
        /// </summary>
        public long PackWarningEnumeratedValue
        {
            get
            {
                //If there are no values return 0
                if (PackWarnings == null || PackWarnings.Count == 0)
                    return 0;

                //Otherwise return the sum of the values, i.e. it will be the enumerated
                //number version of our list.
                return PackWarnings.Sum();
            }
        }
    }
}
