/*
 * Highest item order for start-of-route and end-of-route checks.
 */
namespace SyvaVan.Common.TransferObjects.Logistics
{
    public class VehicleCheckMaxOrderDTO : TransferObject
    {
        public int StartOfRouteMaxOrder { get; set; }

        public int EndOfRouteMaxOrder { get; set; }
    }
}
