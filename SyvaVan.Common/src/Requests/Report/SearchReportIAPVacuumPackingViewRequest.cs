namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportIAPVacuumPackingViewRequest : SearchEntityRequest<TransferObjects.Report.ReportIAPVacuumPackingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportIAPVacuumPackingViewRequest" /> class.
        /// </summary>
        public SearchReportIAPVacuumPackingViewRequest() : base()
        { }

        #endregion
    }
}
