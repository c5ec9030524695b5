namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Tray Tag's
    /// </summary>
    public sealed class GetAllTrayTagsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists TrayTag templates and the client
            // cannot override it.
            get
            {
                return ReportTypeEnum.TrayTag;
            }
        }
        #endregion
    }
}
