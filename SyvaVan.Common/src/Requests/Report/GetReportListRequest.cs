using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Base for fetches of the report templates of one type; each subclass fixes ReportType.
    /// </summary>
    public abstract class GetReportListRequest : CustomRequest
    {
        public abstract ReportTypeEnum ReportType { get; }

        /// <summary>
        /// False by default; set to fetch every template of the type rather than the default list.
        /// </summary>
        public bool GetAllReports { get; set; }
    }
}
