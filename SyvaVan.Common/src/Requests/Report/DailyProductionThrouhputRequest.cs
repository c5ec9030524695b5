namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class DailyProductionThrouhputRequest : SearchEntityRequest<ReportPackPoductionThroughputFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="DailyProductionThrouhputRequest" /> class.
        /// </summary>
        public DailyProductionThrouhputRequest() : base()
        { }

        #endregion
    }
}
