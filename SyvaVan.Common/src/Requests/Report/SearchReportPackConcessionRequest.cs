namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackConcessionRequest : SearchEntityRequest<TransferObjects.Report.ReportPackConcessionFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackConcessionRequest" /> class.
        /// </summary>
        public SearchReportPackConcessionRequest() : base()
        { }

        #endregion
    }
}
