/*
 * Region name constant for the module's main display area.
 */
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.LoanKit
{
    public static class LoanKtRegionNames
    {
        public const string MainDisplayRegion = "LoanKitMainDisplayRegion";
    }
}
