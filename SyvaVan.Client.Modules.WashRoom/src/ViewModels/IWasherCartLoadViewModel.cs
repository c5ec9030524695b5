/*
 * Commands bound by the cart load view: locating or scanning packs, editing quantities and
 * removing items.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Loads a washer cart.
    /// </summary>
    public interface IWasherCartLoadViewModel
    {
        ICommand LocatePack { get; }
        ICommand DoScan { get; }
        ICommand EditQuantityCommand { get; }
        ICommand RemoveItemCommand { get; }
    }
}
