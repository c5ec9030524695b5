namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Main Label's
    /// </summary>
    public sealed class GetAllMainLabelsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists MainLabel templates and the client
            // cannot override it.
            get
            {
                return ReportTypeEnum.MainLabel;
            }
        }
        #endregion
    }
}
