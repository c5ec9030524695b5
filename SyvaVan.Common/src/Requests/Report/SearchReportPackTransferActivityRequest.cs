namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackTransferActivityRequest : SearchEntityRequest<TransferObjects.Report.ReportPackTransferActivityFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackTransferActivityRequest" /> class.
        /// </summary>
        public SearchReportPackTransferActivityRequest() : base()
        { }

        #endregion
    }
}
