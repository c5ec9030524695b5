namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportSLAProcessRequest : SearchEntityRequest<TransferObjects.Report.ReportSLAProcessFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportSLAProcessRequest" /> class.
        /// </summary>
        public SearchReportSLAProcessRequest() : base()
        { }

        #endregion
    }
}
