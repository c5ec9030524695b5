namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information to get a single BookingWorkstation
    /// </summary>
    public sealed class GetBookingWorkstationRequest : GetEntityRequest { }
}
