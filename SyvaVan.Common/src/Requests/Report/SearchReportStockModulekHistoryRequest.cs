namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportStockModulekHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportStockModuleHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportStockModulekHistoryRequest" /> class.
        /// </summary>
        public SearchReportStockModulekHistoryRequest() : base()
        { }

        #endregion
    }
}
