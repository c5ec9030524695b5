namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackDurationRequest : SearchEntityRequest<TransferObjects.Report.ReportPackDurationFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackDurationRequest" /> class.
        /// </summary>
        public SearchReportPackDurationRequest() : base()
        { }

        #endregion
    }
}
