namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDespatchIssueViewRequest : SearchEntityRequest<ReportDespatchIssueFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDespatchIssueViewRequest" /> class.
        /// </summary>
        public SearchReportDespatchIssueViewRequest() : base()
        { }

        #endregion
    }
}
