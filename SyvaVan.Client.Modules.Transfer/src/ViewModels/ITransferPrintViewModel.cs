using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Prints the transfer note of a saved transfer.
    /// </summary>
    public interface ITransferPrintViewModel : IAddEditViewModel<TransferDTO>
    {
    }
}
