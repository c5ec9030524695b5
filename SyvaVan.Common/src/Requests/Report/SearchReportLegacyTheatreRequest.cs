namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportLegacyTheatreRequest : SearchEntityRequest<TransferObjects.Report.ReportLegacyTheatreFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportLegacyTheatreRequest" /> class.
        /// </summary>
        public SearchReportLegacyTheatreRequest() : base()
        { }

        #endregion
    }
}
