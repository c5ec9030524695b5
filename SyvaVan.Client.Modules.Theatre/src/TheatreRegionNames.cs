/*
 * String keys for the theatre module's display regions, so that views and navigation share one
 * spelling.
 */
namespace SyvaVan.Client.Modules.Theatre
{
    public static class TheatreRegionNames
    {
        public const string MainDisplayRegion = "DespatchMainDisplayRegion";
        public const string TopDisplayRegion = "TheatreTopDisplayRegion";
        public const string CentreDisplayRegion = "TheatreCentreDisplayRegion";
    }
}
