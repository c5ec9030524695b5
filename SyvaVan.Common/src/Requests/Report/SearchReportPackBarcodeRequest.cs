namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackBarcodeRequest : SearchEntityRequest<TransferObjects.Report.ReportPackBarcodeFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackBarcodeRequest" /> class.
        /// </summary>
        public SearchReportPackBarcodeRequest() : base()
        { }

        #endregion
    }
}
