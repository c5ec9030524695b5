namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatrePatientUseRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatrePatientUseFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatrePatientUseRequest" /> class.
        /// </summary>
        public SearchReportTheatrePatientUseRequest() : base()
        { }

        #endregion
    }
}
