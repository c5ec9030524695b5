namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackAlertHistoryRequest : SearchEntityRequest<TransferObjects.Report.ReportPackAlertHistoryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackAlertHistoryRequest" /> class.
        /// </summary>
        public SearchReportPackAlertHistoryRequest() : base()
        { }

        #endregion
    }
}
