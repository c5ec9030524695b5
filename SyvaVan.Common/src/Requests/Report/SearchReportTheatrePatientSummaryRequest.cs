namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatrePatientSummaryRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatrePatientSummaryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatrePatientSummaryRequest" /> class.
        /// </summary>
        public SearchReportTheatrePatientSummaryRequest() : base()
        { }

        #endregion
    }
}
