using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// The theatre supplier filter screen, as its view imports it.
    /// </summary>
    public interface ITheatreSupplierFilterViewModel : IEditFilterSearchViewModel<SupplierFilterDTO>
    {
    }
}
