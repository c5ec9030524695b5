/*
 * Declares the get-only ICommand set that a consultant-preferences multi-edit view binds to, plus
 * the navigation hooks from INavigationAwareViewModel. The commands fall into preferred,
 * alternative, procedure-extra and procedure-extra-children groups, with confirm and cancel for
 * the whole edit.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    public interface IConsultantPreferencesMultiEditViewModel : INavigationAwareViewModel
    {
        ICommand AddPreferredCommand { get; }
        ICommand EditPreferredCommand { get; }
        ICommand RemovePreferredCommand { get; }
        ICommand RemovePreferredFromGridCommand { get; }

        ICommand AddAlternativeCommand { get; }
        ICommand RemoveAlternativeCommand { get; }
        ICommand RemoveAlternativeFromGridCommand { get; }

        ICommand AddProcedureExtraCommand { get; }
        ICommand EditProcedureExtraCommand { get; }
        ICommand RemoveProcedureExtraCommand { get; }

        /// <summary>
        /// This group mirrors the procedure-extra group's add, edit and remove commands, but for
        /// child entries.
        /// </summary>
        ICommand AddProcedureExtraChildrenCommand { get; }
        ICommand EditProcedureExtraChildrenCommand { get; }
        ICommand RemoveProcedureExtraChildrenCommand { get; }

        ICommand ConfirmCommand { get; }
        ICommand CancelCommand { get; }
    }
}
