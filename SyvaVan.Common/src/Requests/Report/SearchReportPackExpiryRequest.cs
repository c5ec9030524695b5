namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackExpiryRequest : SearchEntityRequest<TransferObjects.Report.ReportPackExpiryFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackExpiryRequest" /> class.
        /// </summary>
        public SearchReportPackExpiryRequest() : base()
        { }

        #endregion
    }
}
