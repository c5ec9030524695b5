namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaContentRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaContentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaContentRequest" /> class.
        /// </summary>
        public SearchReportWashAreaContentRequest() : base()
        { }

        #endregion
    }
}
