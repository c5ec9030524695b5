using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Responses.Logistics
{
    /// <summary>
    /// Paged list of active vehicles.
    /// </summary>
    public sealed class ActiveVehiclesResponse : SearchEntityResponse<ActiveVehicleDTO>
    {
    }
}
