/*
 * Declares the single OK command a select-issue-location view model exposes.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public interface ISelectIssueLocationViewModel
    {
        ICommand OKCommand { get; }
    }
}
