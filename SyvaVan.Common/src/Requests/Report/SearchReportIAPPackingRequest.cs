namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportIAPPackingRequest : SearchEntityRequest<TransferObjects.Report.ReportIAPPackingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportIAPPackingRequest" /> class.
        /// </summary>
        public SearchReportIAPPackingRequest() : base()
        { }

        #endregion
    }
}
