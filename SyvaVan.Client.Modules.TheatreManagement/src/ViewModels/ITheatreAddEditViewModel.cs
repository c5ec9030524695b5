using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// The theatre add edit screen, as its view imports it.
    /// </summary>
    public interface ITheatreAddEditViewModel : IAddEditViewModel<TheatreFullDTO>
    {
    }
}
