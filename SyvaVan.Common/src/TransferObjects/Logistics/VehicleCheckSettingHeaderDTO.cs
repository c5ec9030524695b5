/*
 * Check setting list row with only the shared base fields.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class VehicleCheckSettingHeaderDTO : VehicleCheckSettingDTO
    {
    }
}
