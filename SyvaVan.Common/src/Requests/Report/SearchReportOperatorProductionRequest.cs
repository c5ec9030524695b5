namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportOperatorProductionRequest : SearchEntityRequest<TransferObjects.Report.ReportOperatorProductionFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportOperatorProductionRequest" /> class.
        /// </summary>
        public SearchReportOperatorProductionRequest() : base()
        { }

        #endregion
    }
}
