namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportPermissionRoleRequest : SearchEntityRequest<TransferObjects.Report.ReportPermissionRoleFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportPermissionRoleRequest" /> class.
        /// </summary>
        public SearchReportPermissionRoleRequest() : base()
        { }

        #endregion
    }
}
