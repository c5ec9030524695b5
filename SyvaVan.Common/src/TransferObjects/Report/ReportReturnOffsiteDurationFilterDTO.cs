/*
 * Filter criteria for the return offsite duration report: separate date and time bounds for
 * despatch and for return, text matches on pack codes and description, a duration range, and lists
 * of statuses, priorities, specialities, item types, despatch locations and processing sites.
 */
using System; // DateTime
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to hold filter data from "Return Offsite Duration" report.
    /// </summary>
    public sealed class ReportReturnOffsiteDurationFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DespatchDateFrom { get; set; }
        public DateTime? DespatchDateTo { get; set; }
        public TimeSpan? DespatchTimeFrom { get; set; }
        public TimeSpan? DespatchTimeTo { get; set; }
        /// <summary>
        /// Tick forms of the despatch times; like the return pair below, nothing here keeps them in
        /// step with the TimeSpan values.
        /// </summary>
        public Int64? DespatchTimeFromTicks { get; set; }
        public Int64? DespatchTimeToTicks { get; set; }
        public DateTime? ReturnDateFrom { get; set; }
        public DateTime? ReturnDateTo { get; set; }
        public TimeSpan? ReturnTimeFrom { get; set; }
        public TimeSpan? ReturnTimeTo { get; set; }
        public Int64? ReturnTimeFromTicks { get; set; }
        public Int64? ReturnTimeToTicks { get; set; }
        public String UniqueCode { get; set; }                 //filter text
        public String UserCode { get; set; }                   //filter text
        public String GIAI { get; set; }                       //filter text
        public String Description { get; set; }                //filter text
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        /// <summary>
        /// A lower duration bound split into days, hours and minutes, held beside the single
        /// DurationFrom value. This class does not combine the parts into DurationFrom, and the
        /// upper bound is split the same way.
        /// </summary>
        public int? DurationFromDays { get; set; }
        public int? DurationFromHours { get; set; }
        public int? DurationFromMins { get; set; }
        public double? DurationFrom { get; set; }
        public int? DurationToDays { get; set; }
        public int? DurationToHours { get; set; }
        public int? DurationToMins { get; set; }
        public double? DurationTo { get; set; }
        public ReportNumericFilterTypeEnum DurationFilterType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        /// <summary>
        /// Typed PackPriorityEnum values, while the result row carries Priority as text.
        /// </summary>
        public List<PackPriorityEnum> PriorityList { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> ItemTypeIds { get; set; }
        public List<Guid> DespatchLocationIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        /// <summary>
        /// Auto-property with no added logic, so it is false unless set.
        /// </summary>
        public bool UseLegacyProcess{
            get; 
            set; 
        }

        public ReportReturnOffsiteDurationFilterDTO() : base() { }
    }
}
