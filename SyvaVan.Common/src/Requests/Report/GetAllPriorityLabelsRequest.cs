namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Priority Label's
    /// </summary>
    public sealed class GetAllPriorityLabelsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists PriorityLabel templates and the
            // client cannot override it.
            get
            {
                return ReportTypeEnum.PriorityLabel;
            }
        }
        #endregion
    }
}
