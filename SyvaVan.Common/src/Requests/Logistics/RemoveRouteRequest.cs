namespace SyvaVan.Common.Requests.Logistics
{
    /// <summary>
    /// Request for removing a route
    /// </summary>
    public sealed class RemoveRouteRequest : RemoveEntityRequest  
    {        
    }
}
