using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The washer cycle reset edit screen, as its view imports it.
    /// </summary>
    public interface IWasherCycleResetEditViewModel : IAddEditViewModel<WasherFullDTO>
    {
    }
}
