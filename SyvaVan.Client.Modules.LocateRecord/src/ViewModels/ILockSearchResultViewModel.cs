using System.Collections.Generic;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// Finds packs to lock, unlock or view the lock of.
    /// </summary>
    public interface ILockSearchResultViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string QuickFind { get; set; }
        IList<LocatePackResultDTO> Results { get; }
        LocatePackResultDTO SelectedResult { get; set; }
        ICommand SearchCommand { get; }
        ICommand SelectCommand { get; }
    }
}
