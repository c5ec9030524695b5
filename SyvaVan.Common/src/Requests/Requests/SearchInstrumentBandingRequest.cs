namespace SyvaVan.Common.Requests.Requests
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchInstrumentBandingRequest : SearchEntityRequest<InstrumentBandingSettingFilterDTO>
    {
        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="SearchInstrumentBandingRequest" /> class.
        /// </summary>
        public SearchInstrumentBandingRequest() : base()
        { }

        #endregion
    }
}
