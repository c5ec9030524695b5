/*
 * Holds the string names of three display regions for the storage cabinet module.
 */
namespace SyvaVan.Client.Modules.StorageCabinet
{
  public static class StorageCabinetRegionNames
  {
    public const string TopDisplayRegion = "StorageCabinetTopDisplayRegion";
    public const string ScanDisplayRegion = "StorageCabinetScanDisplayRegion";
    public const string PriorityDisplayRegion = "StorageCabinetPriorityDisplayRegion";
  }
}
