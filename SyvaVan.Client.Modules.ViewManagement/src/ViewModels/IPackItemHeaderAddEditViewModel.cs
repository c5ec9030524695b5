using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The pack item header add edit screen, as its view imports it.
    /// </summary>
    public interface IPackItemHeaderAddEditViewModel : IAddEditViewModel<LookupFullDTO>
    {
    }
}
