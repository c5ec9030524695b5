/*
 * Declares twelve get-only selection commands for a non-conformance report filter. The member list
 * matches the comment report filter interface one for one.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackNonConformanceReportFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectModuleCommand { get; }

        ICommand SelectTheatreCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// Creation and sign-off operators are separate properties, so each binds to its own
        /// command.
        /// </summary>
        ICommand SelectCreationOperatorCommand { get; }

        ICommand SelectSignOffOperatorCommand { get; }

        ICommand SelectTransferPointCommand { get; }

        ICommand SelectNonConformanceReasonCommand { get; }

        ICommand SelectProcessTreeCommand { get; }

        ICommand SelectNewProcessTreeCommand { get; }
    }
}
