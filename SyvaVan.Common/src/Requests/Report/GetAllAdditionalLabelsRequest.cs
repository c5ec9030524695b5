namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Additional Label's
    /// </summary>
    public sealed class GetAllAdditionalLabelsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass. This request always sends the Report value, whatever its class
            // name suggests.
            get
            {
                return ReportTypeEnum.Report;
            }
        }
        #endregion
    }
}
