namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportNonConformanceCommentRequest : SearchEntityRequest<TransferObjects.Report.ReportNonConformanceCommentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportNonConformanceCommentRequest" /> class.
        /// </summary>
        public SearchReportNonConformanceCommentRequest() : base()
        { }

        #endregion
    }
}
