using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The non-conformance action filter screen, as its view imports it.
    /// </summary>
    public interface INonConformanceActionFilterViewModel : IEditFilterSearchViewModel<NonConformancePackFilterDTO>
    {
    }
}
