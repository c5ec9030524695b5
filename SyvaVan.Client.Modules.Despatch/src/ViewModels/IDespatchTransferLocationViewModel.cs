using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Contract for the screen that transfers loaded packs to a despatch location before they are
    /// issued.
    /// </summary>
    public interface IDespatchTransferLocationViewModel
    {
        /// <summary>
        /// Both commands change the pack list loaded for this location.
        /// </summary>
        ICommand EditQuantityCommand { get; }
        ICommand RemovePackCommand { get; }

        /// <summary>
        /// The command that cancels the loading process for this despatch location.
        /// </summary>
        ICommand CancelTransferCommand { get; }
        /// <summary>
        /// The command to allow the user to issue the loaded packs for the selected location.
        /// </summary>
        ICommand ConfirmTransferCommand { get; }
    }
}
