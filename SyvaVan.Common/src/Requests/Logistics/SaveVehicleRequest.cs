using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for saving a Vehicle
    /// </summary>
    public sealed class SaveVehicleRequest : SaveEntityRequest<VehicleFullDTO>
    {
    }
}
