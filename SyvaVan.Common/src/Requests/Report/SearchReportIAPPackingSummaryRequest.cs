namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportIAPPackingSummaryRequest : SearchEntityRequest<TransferObjects.Report.ReportIAPPackingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportIAPPackingSummaryRequest" /> class.
        /// </summary>
        public SearchReportIAPPackingSummaryRequest() : base()
        { }

        #endregion
    }
}
