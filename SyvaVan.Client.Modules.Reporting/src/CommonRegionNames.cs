namespace SyvaVan.Client.Modules.Reporting
{
    /// <summary>
    /// Names of the shell regions the reporting screens are navigated into.
    /// </summary>
    public static class CommonRegionNames
    {
        public const string PopupRegion = "PopupRegion";
    }
}
