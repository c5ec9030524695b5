namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWorkOrderHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportWorkOrderHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWorkOrderHistoryRequest" /> class.
        /// </summary>
        public SearchReportWorkOrderHistoryRequest() : base()
        { }

        #endregion
    }
}
