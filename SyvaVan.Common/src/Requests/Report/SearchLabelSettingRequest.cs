namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Search
    /// </summary>
    public sealed class SearchLabelSettingRequest : SearchEntityRequest<TransferObjects.Report.LabelSettingFilterDTO>
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="SearchLabelSettingRequest" /> class.
        /// </summary>
        public SearchLabelSettingRequest() : base()
        { }
    }
}
