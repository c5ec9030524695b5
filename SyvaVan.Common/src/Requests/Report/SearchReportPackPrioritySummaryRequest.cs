namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackPrioritySummaryRequest : SearchEntityRequest<ReportPackPriorityFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackPrioritySummaryRequest" /> class.
        /// </summary>
        public SearchReportPackPrioritySummaryRequest() : base()
        { }

        #endregion
    }
}
