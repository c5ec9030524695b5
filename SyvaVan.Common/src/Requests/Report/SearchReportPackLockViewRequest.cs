namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackLockViewRequest : SearchEntityRequest<TransferObjects.Report.ReportPackLockFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackLockViewRequest" /> class.
        /// </summary>
        public SearchReportPackLockViewRequest() : base()
        { }

        #endregion
    }
}
