namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackAlertRequest : SearchEntityRequest<TransferObjects.Report.ReportPackAlertFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackAlertRequest" /> class.
        /// </summary>
        public SearchReportPackAlertRequest() : base()
        { }

        #endregion
    }
}
