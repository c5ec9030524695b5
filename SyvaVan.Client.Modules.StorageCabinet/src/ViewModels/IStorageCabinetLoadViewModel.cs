using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// Load screen of a storage cabinet; the view model takes part in Prism navigation.
    /// </summary>
    public interface IStorageCabinetLoadViewModel : INavigationAware
    {
        ICommand DoScan { get; }
        ICommand RemoveItemCommand { get; }
        ICommand LeaveLoadCommand { get; }
        ICommand LocatePack { get; }
        ICommand ActiveStorageCabinetsCommand { get; }
    }
}
