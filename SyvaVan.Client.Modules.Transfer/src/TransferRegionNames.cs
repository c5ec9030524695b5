/*
 * Names of the transfer module's display regions, kept as constants so that region registration
 * and navigation use matching strings.
 */
namespace SyvaVan.Client.Modules.Transfer
{
    public static class TransferRegionNames
    {
        public const string MainDisplayRegion = "TransferMainDisplayRegion";
        public const string TopDisplayRegion = "TransferTopDisplayRegion";
        public const string CentreDisplayRegion = "TransferCentreDisplayRegion";
    }
}
