/*
 * Fetch request inheriting GetEntityRequest unchanged; only its type distinguishes it.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Common.Requests.Logistics
{
    public sealed class GetVehicleCheckSettingRequest : GetEntityRequest 
    { 
    
    }
}
