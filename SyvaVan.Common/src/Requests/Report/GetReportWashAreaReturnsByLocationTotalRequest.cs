namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class GetReportWashAreaReturnsByLocationTotalRequest : SearchEntityRequest<TransferObjects.Report.ReportWashAreaReturnsByLocationTotalFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="GetReportWashAreaReturnsByLocationTotalRequest" /> class.
        /// </summary>
        public GetReportWashAreaReturnsByLocationTotalRequest() : base()
        { }

        #endregion
    }
}
