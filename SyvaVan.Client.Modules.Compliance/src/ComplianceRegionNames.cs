/*
 * Constant keys for the compliance module's five display regions, kept in one place so every use
 * of a key shares one spelling.
 */
namespace SyvaVan.Client.Modules.Compliance
{
    public static class ComplianceRegionNames
    {
        public const string MainDisplayRegion = "ComplianceMainDisplayRegion";
        public const string TopDisplayRegion = "ComplianceTopDisplayRegion";
        public const string CentreDisplayRegion = "ComplianceCentreDisplayRegion";
        public const string PriorityDisplayRegion = "CompliancePriorityDisplayRegion";
        public const string PrioritySummaryDisplayRegion = "CompliancePrioritySummaryDisplayRegion";
    }
}
