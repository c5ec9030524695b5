using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Locked login search screen offering the unlock command.
    /// </summary>
    public interface ILoginAdminViewModel : ISearchResultsViewModel<LoginFilterDTO, LoginHeaderDTO>
    {
        ICommand UnlockCommand { get; }
    }
}
