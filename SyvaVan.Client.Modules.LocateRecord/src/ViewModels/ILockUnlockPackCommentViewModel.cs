using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.LocateRecord.ViewModels
{
    /// <summary>
    /// The lock or unlock comment for the packs given, or their lock details read-only.
    /// </summary>
    public interface ILockUnlockPackCommentViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        bool IsEditing { get; }
        string Comment { get; set; }
        IList<PackLockUnlockDTO> Packs { get; }
        Microsoft.Practices.Prism.Commands.DelegateCommand SaveCommand { get; }
    }
}
