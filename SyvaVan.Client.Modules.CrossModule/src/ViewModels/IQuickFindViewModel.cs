using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the QuickFindView binds to.
    /// </summary>
    public interface IQuickFindViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        string QuickFind { get; set; }
        ICommand FindCommand { get; }
    }
}
