namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaStatusRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaStatusFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaStatusRequest" /> class.
        /// </summary>
        public SearchReportWashAreaStatusRequest() : base()
        { }

        #endregion
    }
}
