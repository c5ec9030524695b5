using System.Windows.Input;

namespace SyvaVan.Client.Modules.Washer.ViewModels
{
    /// <summary>
    /// Confirms the packs loaded into a washer.
    /// </summary>
    public interface IWasherLoadConfirmPacksViewModel
    {
    }
}
