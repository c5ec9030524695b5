using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Confirms the washer cart scanned for a load.
    /// </summary>
    public interface IConfirmWasherCartViewModel
    {
    }
}
