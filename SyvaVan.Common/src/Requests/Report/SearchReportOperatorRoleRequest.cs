namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportOperatorRoleRequest : SearchEntityRequest<TransferObjects.Report.ReportOperatorRoleFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportOperatorRoleRequest" /> class.
        /// </summary>
        public SearchReportOperatorRoleRequest() : base()
        { }

        #endregion
    }
}
