namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportIAPTyphoonPackingViewRequest : SearchEntityRequest<ReportIAPTyphoonPackingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportIAPTyphoonPackingViewRequest" /> class.
        /// </summary>
        public SearchReportIAPTyphoonPackingViewRequest() : base()
        { }

        #endregion
    }
}
