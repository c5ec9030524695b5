namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportSLAComplianceRequest : SearchEntityRequest<TransferObjects.Report.ReportSLAComplianceFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportSLAComplianceRequest" /> class.
        /// </summary>
        public SearchReportSLAComplianceRequest() : base()
        { }

        #endregion
    }
}
