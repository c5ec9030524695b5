using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Contract of the view model the TransferReceivePackTrolleyView binds to: the packs of a
    /// trolley to receive.
    /// </summary>
    public interface ITransferReceivePackTrolleyViewModel
    {
        DelegateCommand ReceiveCommand { get; }
        DelegateCommand ReceiveCurrentlocationCommand { get; }
        string Title { get; }
    }
}
