namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Tray Flyer Sheet's
    /// </summary>
    public sealed class GetAllTrayFlyerSheetsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists TrayFlyerSheet templates and the
            // client cannot override it.
            get
            {
                return ReportTypeEnum.TrayFlyerSheet;
            }
        }
        #endregion
    }
}
