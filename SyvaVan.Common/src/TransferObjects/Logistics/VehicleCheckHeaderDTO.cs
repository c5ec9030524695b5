/*
 * Vehicle check list row that adds nothing to the shared base fields.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class VehicleCheckHeaderDTO : VehicleCheckDTO
    {
    }
}
