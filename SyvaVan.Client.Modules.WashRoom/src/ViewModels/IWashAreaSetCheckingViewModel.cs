/*
 * Commands the set-checking view binds to, covering scanning, marking items missing, finishing,
 * cancelling or pending the check, and showing images and codes; each is get-only.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Set-checks a pack in the wash area.
    /// </summary>
    public interface IWashAreaSetCheckingViewModel
    {
        ICommand DoScan { get; }
        ICommand SetItemMissingCommand { get; }
        ICommand FinishSetCheckingCommand { get; }
        ICommand CancelSetCheckingCommand { get; }
        ICommand PendingSetCheckingCommand { get; }
        ICommand ViewSetImageCommand { get; }
        ICommand ShowHideCodeCommand { get; }
        ICommand ShowPackImagesCommand { get; }
    }
}
