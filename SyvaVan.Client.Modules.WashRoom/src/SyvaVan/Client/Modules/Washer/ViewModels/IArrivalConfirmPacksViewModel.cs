using System.Windows.Input;

namespace SyvaVan.Client.Modules.Washer.ViewModels
{
    /// <summary>
    /// Confirms the packs scanned at wash-area arrival.
    /// </summary>
    public interface IArrivalConfirmPacksViewModel
    {
    }
}
