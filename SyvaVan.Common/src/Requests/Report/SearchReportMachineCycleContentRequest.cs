namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportMachineCycleContentRequest : SearchEntityRequest<TransferObjects.Report.ReportMachineCycleContentFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportMachineCycleContentRequest" /> class.
        /// </summary>
        public SearchReportMachineCycleContentRequest() : base()
        { }

        #endregion
    }
}
