namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportAutoclaveStatusRequest : SearchEntityRequest<TransferObjects.Report.ReportAutoclaveStatusFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportAutoclaveStatusRequest" /> class.
        /// </summary>
        public SearchReportAutoclaveStatusRequest() : base()
        { }

        #endregion
    }
}
