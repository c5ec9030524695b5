/*
 * Region name strings for the despatch module; each must match exactly where a region is declared
 * and where views are placed into it.
 */
namespace SyvaVan.Client.Modules.Despatch
{
    public static class DespatchRegionNames
    {
        public const string MainDisplayRegion = "DespatchMainDisplayRegion";

        public const string PriorityDisplayRegion = "DespatchPriorityDisplayRegion";

        public const string PrioritySummaryDisplayRegion = "DespatchPrioritySummaryDisplayRegion";
    }
}
