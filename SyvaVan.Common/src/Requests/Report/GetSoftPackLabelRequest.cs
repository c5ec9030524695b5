namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Request object for Get
    /// </summary>
    public sealed class GetSoftPackLabelRequest : GetEntityRequest
    {
        /// <summary>
        /// Required default constructor for serialization.
        /// </summary>
        public GetSoftPackLabelRequest()
        {
        }
    }
}
