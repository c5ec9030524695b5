namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportScanResultHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportScanResultHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportScanResultHistoryRequest" /> class.
        /// </summary>
        public SearchReportScanResultHistoryRequest() : base()
        { }

        #endregion
    }
}
