namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaReturnsPickListRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaReturnsPickListFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaReturnsPickListRequest" /> class.
        /// </summary>
        public SearchReportWashAreaReturnsPickListRequest() : base()
        { }

        #endregion
    }
}
