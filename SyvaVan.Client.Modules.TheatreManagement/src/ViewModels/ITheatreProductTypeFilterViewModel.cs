using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// The theatre product type filter screen, as its view imports it.
    /// </summary>
    public interface ITheatreProductTypeFilterViewModel : IEditFilterSearchViewModel<TheatreProductTypeFilterDTO>
    {
    }
}
