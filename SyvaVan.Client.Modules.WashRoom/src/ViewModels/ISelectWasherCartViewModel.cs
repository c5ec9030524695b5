using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Chooses a washer cart to load from.
    /// </summary>
    public interface ISelectWasherCartViewModel
    {
        ICommand DoScan { get; }
    }
}
