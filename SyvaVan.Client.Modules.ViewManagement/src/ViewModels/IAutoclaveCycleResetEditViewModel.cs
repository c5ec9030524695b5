using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The autoclave cycle reset edit screen, as its view imports it.
    /// </summary>
    public interface IAutoclaveCycleResetEditViewModel : IAddEditViewModel<AutoclaveFullDTO>
    {
    }
}
