namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class ExportReportPackPriorityRequest : SearchEntityRequest<ReportPackPriorityFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="ExportReportPackPriorityRequest" /> class.
        /// </summary>
        public ExportReportPackPriorityRequest() : base()
        { }

        #endregion
    }
}
