using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The pack item header filter screen, as its view imports it.
    /// </summary>
    public interface IPackItemHeaderManagementFilterViewModel : IEditFilterSearchViewModel<PackItemHeaderFilterDTO>
    {
    }
}
