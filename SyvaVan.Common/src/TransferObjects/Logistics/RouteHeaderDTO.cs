/*
 * List view of a route, with stops and duration held as text.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public sealed class RouteHeaderDTO : RouteDTO
    {
        public string Stops { get; set; }

        public string Duration { get; set; }
    }
}
