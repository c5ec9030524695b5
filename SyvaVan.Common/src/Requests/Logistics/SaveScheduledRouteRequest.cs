namespace SyvaVan.Common.Requests.Logistics
{
    using SyvaVan.Common.TransferObjects.Logistics;

    /// <summary>
    /// Request object for Save.
    /// </summary>
    public sealed class SaveScheduledRouteRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the Schedule.
        /// </summary>
        public CreateScheduledRouteDTO Entity
        {
            // Null unless the client assigns it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets IsCollectionOnlyRouteCreation.
        /// </summary>
        public bool IsCollectionOnlyRouteCreation
        {
            // Defaults to false, so route creation is not treated as collection-only unless the
            // client opts in.
            get;
            set;
        }
    }
}
