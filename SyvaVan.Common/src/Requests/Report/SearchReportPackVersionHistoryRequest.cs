namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackVersionHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportPackVersionHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackVersionHistoryRequest" /> class.
        /// </summary>
        public SearchReportPackVersionHistoryRequest() : base()
        { }

        #endregion
    }
}
