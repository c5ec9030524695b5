namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackTransferDurationRequest : SearchEntityRequest<TransferObjects.Report.ReportPackDurationFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackTransferDurationRequest" /> class.
        /// </summary>
        public SearchReportPackTransferDurationRequest() : base()
        { }

        #endregion
    }
}
