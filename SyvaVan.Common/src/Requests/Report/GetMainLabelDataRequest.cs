namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetMainLabelDataRequest : GetEntityRequest
    {
        /// <summary>
        /// Required default constructor for serialization.
        /// </summary>
        public GetMainLabelDataRequest()
        {
        }

        /// <summary>
        /// Gets or sets whether or not to IncludeItemActionLabels
        /// </summary>
        public bool IncludeItemActionLabels
        {
            // A plain bool that stays false unless the client sets it, so item action labels are
            // left out by default.
            get; set;
        }
    }
}
