namespace SyvaVan.Client.Modules.Transport
{
    /// <summary>
    /// All the region names used by the UI.
    /// </summary>
    public static class TransportRegionNames
    {
        /// <summary>
        /// Name for the main display region in the Transport module
        /// </summary>
        public const string MainDisplayRegion = "TransportMainDisplayRegion";
    }
}
