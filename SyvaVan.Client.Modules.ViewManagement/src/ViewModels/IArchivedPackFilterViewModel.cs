using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The archived pack filter screen, as its view imports it.
    /// </summary>
    public interface IArchivedPackFilterViewModel : IEditFilterSearchViewModel<PackFilterDTO>
    {
    }
}
