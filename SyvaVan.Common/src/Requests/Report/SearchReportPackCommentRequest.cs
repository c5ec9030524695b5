namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackCommentRequest : SearchEntityRequest<TransferObjects.Report.ReportPackCommentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackCommentRequest" /> class.
        /// </summary>
        public SearchReportPackCommentRequest() : base()
        { }

        #endregion
    }
}
