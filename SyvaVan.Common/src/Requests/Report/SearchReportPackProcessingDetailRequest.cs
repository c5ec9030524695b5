namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackProcessingDetailRequest : SearchEntityRequest<TransferObjects.Report.ReportPackProcessingDetailFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackProcessingDetailRequest" /> class.
        /// </summary>
        public SearchReportPackProcessingDetailRequest() : base()
        { }

        #endregion
    }
}
