using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The packs in department screen, as its view imports it.
    /// </summary>
    public interface IPacksInDepartmentViewModel : IEditFilterSearchViewModel<PackFilterDTO>
    {
    }
}
