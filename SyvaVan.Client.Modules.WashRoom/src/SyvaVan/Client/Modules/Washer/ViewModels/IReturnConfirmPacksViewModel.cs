using System.Windows.Input;

namespace SyvaVan.Client.Modules.Washer.ViewModels
{
    /// <summary>
    /// Confirms the packs of a return.
    /// </summary>
    public interface IReturnConfirmPacksViewModel
    {
    }
}
