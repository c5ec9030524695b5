namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for recovering a Vehicle
    /// </summary>
    public sealed class RecoverVehicleRequest : RecoverEntityRequest  
    {        
    }
}
