namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDespatchIssueRequest : SearchEntityRequest<TransferObjects.Report.ReportDespatchIssueFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDespatchIssueRequest" /> class.
        /// </summary>
        public SearchReportDespatchIssueRequest() : base()
        { }

        #endregion
    }
}
