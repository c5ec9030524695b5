using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Contract of the view model the ConfirmDeliveryNoteForwardView binds to: the packs of a
    /// delivery note to forward.
    /// </summary>
    public interface IConfirmDeliveryNoteForwardViewModel
    {
        DelegateCommand ReceiveCommand { get; }
        string Title { get; }
    }
}
