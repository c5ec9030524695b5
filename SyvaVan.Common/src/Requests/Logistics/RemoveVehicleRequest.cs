namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for removing a Vehicle
    /// </summary>
    public sealed class RemoveVehicleRequest : RemoveEntityRequest  
    {
        /// <summary>
        /// Reason recorded when the vehicle is deactivated rather than deleted.
        /// </summary>
        public string DeactivationReason { get; set; }
    }
}
