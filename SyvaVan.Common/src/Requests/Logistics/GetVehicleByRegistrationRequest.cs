namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Finds the vehicle that has the given registration; used to keep registrations unique.
    /// </summary>
    public sealed class GetVehicleByRegistrationRequest : CustomRequest
    {
        public string Registration { get; set; }
    }
}
