namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDailyMachineRequest : SearchEntityRequest<TransferObjects.Report.ReportDailyMachineFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDailyMachineRequest" /> class.
        /// </summary>
        public SearchReportDailyMachineRequest() : base()
        { }

        #endregion
    }
}
