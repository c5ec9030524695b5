namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportReturnOffsiteDurationLegacyRequest : SearchEntityRequest<ReportReturnOffsiteDurationFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportReturnOffsiteDurationLegacyRequest" /> class.
        /// </summary>
        public SearchReportReturnOffsiteDurationLegacyRequest() : base()
        { }

        #endregion
    }
}
