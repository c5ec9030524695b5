namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPackDeconCertRequest : SearchEntityRequest<TransferObjects.Report.ReportPackDeconCertFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPackDeconCertRequest" /> class.
        /// </summary>
        public SearchReportPackDeconCertRequest() : base()
        { }

        #endregion
    }
}
