namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaScopeCheckRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaScopeCheckFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaScopeCheckRequest" /> class.
        /// </summary>
        public SearchReportWashAreaScopeCheckRequest() : base()
        { }

        #endregion
    }
}
