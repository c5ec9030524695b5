namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportOperatorProductionHoursRequest : SearchEntityRequest<ReportOperatorProductionHoursFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportOperatorProductionHoursRequest" /> class.
        /// </summary>
        public SearchReportOperatorProductionHoursRequest() : base()
        { }

        #endregion
    }
}
