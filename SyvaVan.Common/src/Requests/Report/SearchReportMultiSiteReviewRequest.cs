namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportMultiSiteReviewRequest : SearchEntityRequest<TransferObjects.Report.ReportMultiSiteReviewFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportMultiSiteReviewRequest" /> class.
        /// </summary>
        public SearchReportMultiSiteReviewRequest() : base()
        { }

        #endregion
    }
}
