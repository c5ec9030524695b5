using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The board of washer carts in the centre of the wash area; a cart is opened for loading
    /// from it.
    /// </summary>
    public interface IWasherCartsViewModel : INavigationAware
    {
        DelegateCommand<Guid?> LoadUnloadWasherCartCommand { get; }
    }
}
