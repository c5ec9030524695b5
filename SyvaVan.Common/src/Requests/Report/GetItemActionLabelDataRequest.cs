namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetItemActionLabelDataRequest : GetEntityRequest
    {
        /// <summary>
        /// Required default constructor for serialization.
        /// </summary>
        public GetItemActionLabelDataRequest()
        {
        }
    }
}
