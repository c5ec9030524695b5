namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for removing a VehicleCheckSetting
    /// </summary>
    public sealed class RemoveVehicleCheckSettingRequest : RemoveEntityRequest  
    {
        
    }
}
