using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request to get a vehicle check history
    /// </summary>
    public sealed class GetVehicleCheckHistoryRequest : GetEntityRequest
    {

    }
}
