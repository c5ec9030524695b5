namespace SyvaVan.Common.Requests.Logistics
{
    using SyvaVan.Common.TransferObjects.Logistics;

    /// <summary>
    /// Request object for Save.
    /// </summary>
    public sealed class SaveScheduledJobRequest : CustomRequest
    {
        /// <summary>
        /// Required default constructor for serialization.
        /// </summary>
        public SaveScheduledJobRequest()
        {
        }

        /// <summary>
        /// Gets or sets the Entity.
        /// </summary>
        public CreateScheduledRouteDTO Entity
        {
            // Uses the same route DTO as SaveScheduledRouteRequest. It is null unless the client
            // assigns it.
            get;
            set;
        }
    }
}
