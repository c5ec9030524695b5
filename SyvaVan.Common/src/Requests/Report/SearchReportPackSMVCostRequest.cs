namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackSMVCostRequest : SearchEntityRequest<TransferObjects.Report.ReportPackSMVCostFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackSMVCostRequest" /> class.
        /// </summary>
        public SearchReportPackSMVCostRequest() : base()
        { }

        #endregion
    }
}
