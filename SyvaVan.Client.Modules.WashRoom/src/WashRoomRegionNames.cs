/*
 * Holds the Prism region name strings that wash room views are placed into; each value must
 * exactly match the region name the views use for the lookup to find it.
 */
namespace SyvaVan.Client.Modules.WashRoom
{
    public static class WashRoomRegionNames
    {
        public const string TopDisplayRegion = "WashRoomTopDisplayRegion";
        public const string CentreDisplayRegion = "WashRoomCentreDisplayRegion";
        public const string ScanDisplayRegion = "WashRoomScanDisplayRegion";
        /// <summary>
        /// These two use a WashArea prefix rather than WashRoom; the names are compared as exact
        /// strings.
        /// </summary>
        public const string PriorityDisplayRegion = "WashAreaPriorityDisplayRegion";
        public const string PrioritySummaryDisplayRegion = "WashAreaPrioritySummaryDisplayRegion";
    }
}
