/*
 * Abstract base that gives the route header and full views a shared Description.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public abstract class RouteDTO : VersionedObject
    {
        public string Description { get; set; }
    }
}
