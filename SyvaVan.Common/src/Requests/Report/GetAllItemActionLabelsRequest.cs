namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Request object for Get all Item Action Label's
    /// </summary>
    public sealed class GetAllItemActionLabelsRequest : GetReportListRequest
    {
        #region Protected Overrides

        /// <summary>
        /// Gets the ReportType
        /// </summary>
        public override ReportTypeEnum ReportType
        {
            // Fixed per subclass, so this request always lists ItemActionLabel templates and the
            // client cannot override it.
            get
            {
                return ReportTypeEnum.ItemActionLabel;
            }
        }
        #endregion
    }
}
