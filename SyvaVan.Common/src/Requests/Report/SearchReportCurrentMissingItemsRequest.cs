namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportCurrentMissingItemsRequest : SearchEntityRequest<TransferObjects.Report.ReportCurrentMissingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportCurrentMissingItemsRequest" /> class.
        /// </summary>
        public SearchReportCurrentMissingItemsRequest() : base()
        { }

        #endregion
    }
}
