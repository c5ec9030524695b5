namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackPriorityRequest : SearchEntityRequest<ReportPackPriorityFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackPriorityRequest" /> class.
        /// </summary>
        public SearchReportPackPriorityRequest() : base()
        { }

        #endregion
    }
}
