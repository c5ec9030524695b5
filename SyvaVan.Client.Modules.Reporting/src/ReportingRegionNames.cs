using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Reporting
{
    /// <summary>
    /// RegionName's used are defined here
    /// </summary>
    public static class ReportingRegionNames
    {
        /// <summary>
        /// MainDisplayRegion
        /// </summary>
        public const string MainDisplayRegion = "ReportingMainDisplayRegion";

        /// <summary>
        /// AltMainDisplayRegion
        /// </summary>
        public const string AltMainDisplayRegion = "AltReportingMainDisplayRegion";
    }
}
