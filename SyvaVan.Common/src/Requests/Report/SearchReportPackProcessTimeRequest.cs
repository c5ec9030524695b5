namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackProcessTimeRequest : SearchEntityRequest<TransferObjects.Report.ReportPackProcessTimeFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackProcessTimeRequest" /> class.
        /// </summary>
        public SearchReportPackProcessTimeRequest() : base()
        { }

        #endregion
    }
}
