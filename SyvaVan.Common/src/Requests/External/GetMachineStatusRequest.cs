namespace SyvaVan.Common.Requests.External
{
    /// <summary>
    /// Gets the status of a machine by its physical id string, which is not a Guid.
    /// </summary>
    public sealed class GetMachineStatusRequest : CustomRequest
    {
        /// <summary>
        /// Physical id for the machine
        /// </summary>
        public string MachineId { get; set; }
    }
}
