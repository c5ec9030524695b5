namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for recovering a VehicleCheckSetting
    /// </summary>
    public sealed class RecoverVehicleCheckSettingRequest : RecoverEntityRequest  
    {        
    }
}
