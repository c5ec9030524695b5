namespace SyvaVan.Common.Requests.Requests
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportProductionHoursRequest : SearchEntityRequest<ProductionHoursSettingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportProductionHoursRequest" /> class.
        /// </summary>
        public SearchReportProductionHoursRequest() : base()
        { }

        #endregion
    }
}
