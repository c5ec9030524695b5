using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Adds or edits an off-site store location.
    /// </summary>
    public interface ITransferStoreAddEditViewModel : IAddEditViewModel<OffsiteStoreLocationDTO>
    {
    }
}
