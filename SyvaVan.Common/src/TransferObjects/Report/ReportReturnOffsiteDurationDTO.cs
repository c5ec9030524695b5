/*
 * One row of the return offsite duration report: despatch and return dates, the pack's codes,
 * description and lot number, the time offsite as a number and as text, and priority, location and
 * site names.
 */
using System; // DateTime
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Return Offsite Duration" report.
    /// </summary>
    public sealed class ReportReturnOffsiteDurationDTO : TransferObject
    {
        /* pack fields */
        public DateTime ReturnedDate { get; set; }
        public DateTime DespatchDate { get; set; }
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public Int32 LotNumber { get; set; }
        /// <summary>
        /// Held as float, while the filter bounds DurationFrom and DurationTo are double.
        /// </summary>
        public float Duration { get; set; }
        public String DurationText { get; set; }
        public String Priority { get; set; }
        public String PriorityComment { get; set; }
        public string DespatchLocation { get; set; }
        public string ProcessingSite { get; set; }

        public ReportReturnOffsiteDurationDTO() : base() { }
    }
}
