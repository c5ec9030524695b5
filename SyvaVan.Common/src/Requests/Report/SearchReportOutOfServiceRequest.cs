namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportOutOfServiceRequest : SearchEntityRequest<TransferObjects.Report.ReportOutOfServiceFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportOutOfServiceRequest" /> class.
        /// </summary>
        public SearchReportOutOfServiceRequest() : base()
        { }

        #endregion
    }
}
