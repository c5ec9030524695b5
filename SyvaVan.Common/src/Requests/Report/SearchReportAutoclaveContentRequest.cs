namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportAutoclaveContentRequest : SearchEntityRequest<TransferObjects.Report.ReportAutoclaveContentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportAutoclaveContentRequest" /> class.
        /// </summary>
        public SearchReportAutoclaveContentRequest() : base()
        { }

        #endregion
    }
}
