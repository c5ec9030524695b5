/*
 * Shared names for two display regions; each constant's value equals its field name.
 */
namespace SyvaVan.Client.Modules.TheatreManagement
{
    public static class TheatreSettingsRegionNames
    {
        public const string TheatresDisplayRegion = "TheatresDisplayRegion";
        public const string TheatreProductsDisplayRegion = "TheatreProductsDisplayRegion";
    }
}
