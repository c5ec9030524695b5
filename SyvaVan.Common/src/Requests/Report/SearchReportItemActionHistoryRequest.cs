namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportItemActionHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportItemActionHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportItemActionHistoryRequest" /> class.
        /// </summary>
        public SearchReportItemActionHistoryRequest() : base()
        { }

        #endregion
    }
}
