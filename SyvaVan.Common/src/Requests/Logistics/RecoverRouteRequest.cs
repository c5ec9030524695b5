namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for recovering a route
    /// </summary>
    public sealed class RecoverRouteRequest : RecoverEntityRequest  
    {        
    }
}
