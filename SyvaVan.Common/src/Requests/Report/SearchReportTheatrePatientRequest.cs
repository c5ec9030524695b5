namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatrePatientRequest : SearchEntityRequest<TransferObjects.Report.ReportTheatrePatientFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatrePatientRequest" /> class.
        /// </summary>
        public SearchReportTheatrePatientRequest() : base()
        { }

        #endregion
    }
}
