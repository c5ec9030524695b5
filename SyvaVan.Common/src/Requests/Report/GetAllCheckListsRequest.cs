namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Check List's
    /// </summary>
    public sealed class GetAllCheckListsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass. The shared base list request only ever asks for CheckList
            // templates through this type.
            get
            {
                return ReportTypeEnum.CheckList;
            }
        }
        #endregion
    }
}
