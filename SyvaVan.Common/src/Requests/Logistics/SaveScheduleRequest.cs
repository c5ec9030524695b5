namespace SyvaVan.Common.Requests.Logistics
{
    using SyvaVan.Common.TransferObjects.Logistics;

    /// <summary>
    /// Request object for Save.
    /// </summary>
    public sealed class SaveScheduleRequest : SaveEntityRequest<ScheduleDTO>
    {
        /// <summary>
        /// Gets or sets EditAllFutureRoutes
        /// </summary>
        public bool EditAllFutureRoutes
        {
            // Defaults to false, so a save touches only the given schedule unless the client opts
            // in.
            get; set;
        }
    }
}
