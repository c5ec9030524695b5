namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportBatchIssueRequest : SearchEntityRequest<TransferObjects.Report.ReportBatchIssueFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportBatchIssueRequest" /> class.
        /// </summary>
        public SearchReportBatchIssueRequest() : base()
        { }

        #endregion
    }
}
