namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaReturnsPackRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaReturnsPackFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaReturnsPackRequest" /> class.
        /// </summary>
        public SearchReportWashAreaReturnsPackRequest() : base()
        { }

        #endregion
    }
}
