namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackWeeklyProductionRequest : SearchEntityRequest<ReportPackWeeklyProductionFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackWeeklyProductionRequest" /> class.
        /// </summary>
        public SearchReportPackWeeklyProductionRequest() : base()
        { }

        #endregion
    }
}
