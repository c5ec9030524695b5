/*
 * Declares a navigation-aware multi-edit contract with get-only commands for preferred and
 * alternative entries, and confirm and cancel for the edit.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    public interface IProcedureExtraMultiEditViewModel : INavigationAwareViewModel
    {
        ICommand AddPreferredCommand { get; }
        ICommand EditPreferredCommand { get; }
        ICommand RemovePreferredCommand { get; }
        ICommand RemovePreferredFromGridCommand { get; }

        /// <summary>
        /// Unlike the preferred group, the alternative group has no edit command, only add and two
        /// separate removal commands.
        /// </summary>
        ICommand AddAlternativeCommand { get; }
        ICommand RemoveAlternativeCommand { get; }
        ICommand RemoveAlternativeFromGridCommand { get; }

        ICommand ConfirmCommand { get; }
        ICommand CancelCommand { get; }
    }
}
