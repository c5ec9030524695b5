namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportAutoclaveContentViewRequest : SearchEntityRequest<TransferObjects.Report.ReportAutoclaveContentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportAutoclaveContentViewRequest" /> class.
        /// </summary>
        public SearchReportAutoclaveContentViewRequest() : base()
        { }

        #endregion
    }
}
