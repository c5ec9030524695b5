namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportStockBarcodeRequest : SearchEntityRequest<TransferObjects.Report.ReportStockBarcodeFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportStockBarcodeRequest" /> class.
        /// </summary>
        public SearchReportStockBarcodeRequest() : base()
        { }

        #endregion
    }
}
