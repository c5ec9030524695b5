namespace SyvaVan.Common.Requests.Report
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchReportTheatreImplantRequest : SearchEntityRequest<ReportTheatreImplantFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchReportTheatreImplantRequest" /> class.
        /// </summary>
        public SearchReportTheatreImplantRequest() : base()
        { }

        #endregion
    }
}
