namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportIAPProcessRequest : SearchEntityRequest<TransferObjects.Report.ReportIAPProcessFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportIAPProcessRequest" /> class.
        /// </summary>
        public SearchReportIAPProcessRequest() : base()
        { }

        #endregion
    }
}
