namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportLegacyAuditRequest : SearchEntityRequest<TransferObjects.Report.ReportLegacyAuditFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportLegacyAuditRequest" /> class.
        /// </summary>
        public SearchReportLegacyAuditRequest() : base()
        { }

        #endregion
    }
}
