namespace SyvaVan.Client.Infrastructure
{
    /// <summary>
    /// Names of the shell regions views are navigated into.
    /// </summary>
    public static class RegionNames
    {
        public const string PopupRegion = "PopupRegion";
        public const string NavigationContentRegion = "NavigationContentRegion";
    }
}
