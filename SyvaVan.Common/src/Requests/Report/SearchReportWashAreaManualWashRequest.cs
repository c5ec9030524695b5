namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaManualWashRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaManualWashFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaManualWashRequest" /> class.
        /// </summary>
        public SearchReportWashAreaManualWashRequest() : base()
        { }

        #endregion
    }
}
