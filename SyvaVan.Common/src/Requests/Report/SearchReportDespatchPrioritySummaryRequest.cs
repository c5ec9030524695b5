namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDespatchPrioritySummaryRequest : SearchEntityRequest<ReportDespatchPrioritySummaryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDespatchPrioritySummaryRequest" /> class.
        /// </summary>
        public SearchReportDespatchPrioritySummaryRequest() : base()
        { }

        #endregion
    }
}
