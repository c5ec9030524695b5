using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// The theatre supplier add edit screen, as its view imports it.
    /// </summary>
    public interface ITheatreSupplierAddEditViewModel : IAddEditViewModel<SupplierFullDTO>
    {
    }
}
