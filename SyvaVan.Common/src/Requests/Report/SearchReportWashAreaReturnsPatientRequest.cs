namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportWashAreaReturnsPatientRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaReturnsPatientFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportWashAreaReturnsPatientRequest" /> class.
        /// </summary>
        public SearchReportWashAreaReturnsPatientRequest() : base()
        { }

        #endregion
    }
}
