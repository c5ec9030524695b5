namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all DR Checklist's
    /// </summary>
    public sealed class GetAllDRChecklistsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists DRChecklist templates and the
            // client cannot override it.
            get
            {
                return ReportTypeEnum.DRChecklist;
            }
        }
        #endregion
    }
}
