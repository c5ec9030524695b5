namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportReturnOffsiteDurationRequest : SearchEntityRequest<TransferObjects.Report.ReportReturnOffsiteDurationFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportReturnOffsiteDurationRequest" /> class.
        /// </summary>
        public SearchReportReturnOffsiteDurationRequest() : base()
        { }

        #endregion
    }
}
