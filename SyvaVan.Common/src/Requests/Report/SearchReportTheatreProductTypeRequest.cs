namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatreProductTypeRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatreProductTypeFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatreProductTypeRequest" /> class.
        /// </summary>
        public SearchReportTheatreProductTypeRequest() : base()
        { }

        #endregion
    }
}
