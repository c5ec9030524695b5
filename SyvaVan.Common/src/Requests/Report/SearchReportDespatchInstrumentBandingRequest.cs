namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportDespatchInstrumentBandingRequest : SearchEntityRequest<TransferObjects.Report.ReportDespatchInstrumentBandingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportDespatchInstrumentBandingRequest" /> class.
        /// </summary>
        public SearchReportDespatchInstrumentBandingRequest() : base()
        { }

        #endregion
    }
}
