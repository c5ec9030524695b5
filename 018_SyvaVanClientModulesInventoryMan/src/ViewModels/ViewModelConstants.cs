namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Navigation parameter names the inventory screen passes to the non-conformance screen when
    /// items with an active non-conformance are archived.
    /// </summary>
    public static class ViewModelConstants
    {
        public const string Summary = "Summary";
        public const string SavePack = "SavePack";
        public const string InspectionRoute = "InspectionRoute";
        public const string ArchiveReason = "ArchiveReason";
        public const string NcActiveIdParam = "NcActiveId";
    }
}
