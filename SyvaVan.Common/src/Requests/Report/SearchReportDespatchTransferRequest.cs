namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDespatchTransferRequest : SearchEntityRequest<ReportDespatchTransferFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDespatchTransferRequest" /> class.
        /// </summary>
        public SearchReportDespatchTransferRequest() : base()
        { }

        #endregion
    }
}
