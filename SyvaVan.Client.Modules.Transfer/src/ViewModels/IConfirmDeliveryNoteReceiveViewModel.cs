using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Contract of the view model the ConfirmDeliveryNoteReceiveView binds to: the packs of a
    /// delivery note to receive.
    /// </summary>
    public interface IConfirmDeliveryNoteReceiveViewModel
    {
        DelegateCommand ReceiveCommand { get; }
        DelegateCommand ReceiveCurrentlocationCommand { get; }
        string Title { get; }
    }
}
