namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatreItemUseRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatreItemUseFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatreItemUseRequest" /> class.
        /// </summary>
        public SearchReportTheatreItemUseRequest() : base()
        { }

        #endregion
    }
}
