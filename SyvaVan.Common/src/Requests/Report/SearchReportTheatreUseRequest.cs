namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatreUseRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatreUseFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatreUseRequest" /> class.
        /// </summary>
        public SearchReportTheatreUseRequest() : base()
        { }

        #endregion
    }
}
