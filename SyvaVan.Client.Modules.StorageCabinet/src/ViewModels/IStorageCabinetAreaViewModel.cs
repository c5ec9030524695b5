using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// Commands of the storage cabinet area screen, which also takes part in Prism navigation.
    /// </summary>
    public interface IStorageCabinetAreaViewModel : INavigationAware
    {
        ICommand LocateCommand { get; }
        ICommand ExtraProcessCommand { get; }
        ICommand PackExtraProcessCommand { get; }
        ICommand OutOfServiceCommand { get; }
        ICommand ReturnToServiceCommand { get; }
        ICommand ActiveStorageCabinetCommand { get; }
    }
}
