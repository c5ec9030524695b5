namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportNonConformanceRequest : SearchEntityRequest<TransferObjects.Report.ReportNonConformanceFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportNonConformanceRequest" /> class.
        /// </summary>
        public SearchReportNonConformanceRequest() : base()
        { }

        #endregion
    }
}
