namespace SyvaVan.Client.Modules.Administration
{
    /// <summary>
    /// Contains the names for all of the <see cref="Microsoft.Practices.Prism.Regions.IRegion">Regions</see> that are registered by this module.
    /// </summary>
    public static class AdministrationRegionNames
    {
        /// <summary>
        /// A <see cref="Microsoft.Practices.Prism.Regions.IRegion"/> named "AdministrationMainDisplayRegion". 
        /// This region is intended for the "Main Content" area of the Administration module.
        /// </summary>
        public const string MainDisplayRegion = "AdministrationMainDisplayRegion";
    }
}
