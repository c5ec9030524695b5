namespace SyvaVan.Client.Modules.ViewManagement.Services
{
    /// <summary>
    /// The module's own contract for the pack item type checks, as the filter screens import it
    /// and PackItemTypeService exports it.
    /// </summary>
    public interface IPackItemTypeService : SyvaVan.Common.Validation.Inventory.Services.IPackItemTypeService
    {
    }
}
