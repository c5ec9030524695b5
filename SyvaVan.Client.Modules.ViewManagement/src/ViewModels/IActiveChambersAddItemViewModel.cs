using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The screen that adds packs to an active chamber, as its view imports it.
    /// </summary>
    public interface IActiveChambersAddItemViewModel : IAddEditViewModel<WasherLoadDTO>
    {
    }
}
