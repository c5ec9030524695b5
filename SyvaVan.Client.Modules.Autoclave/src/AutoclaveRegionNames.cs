/*
 * Groups five string constants that name display regions, each value being its constant's name
 * with "Autoclave" in front, so every caller shares one spelling.
 */
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.Autoclave
{
	public static class AutoclaveRegionNames
	{
		public const string TopDisplayRegion = "AutoclaveTopDisplayRegion";
		public const string CentreDisplayRegion = "AutoclaveCentreDisplayRegion";
		public const string ScanDisplayRegion = "AutoclaveScanDisplayRegion";
		public const string PriorityDisplayRegion = "AutoclavePriorityDisplayRegion";
		public const string PrioritySummaryDisplayRegion = "AutoclavePrioritySummaryDisplayRegion";
	}
}
