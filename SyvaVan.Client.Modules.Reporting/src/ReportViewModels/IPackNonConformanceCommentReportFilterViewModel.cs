/*
 * Declares twelve get-only selection commands, the same names as
 * IPackNonConformanceReportFilterViewModel, with no shared base interface between the two.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackNonConformanceCommentReportFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectModuleCommand { get; }

        ICommand SelectTheatreCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        /// <summary>
        /// Creation and sign-off operators are separate properties, so a view can bind a distinct
        /// command to each.
        /// </summary>
        ICommand SelectCreationOperatorCommand { get; }

        ICommand SelectSignOffOperatorCommand { get; }

        ICommand SelectTransferPointCommand { get; }

        ICommand SelectNonConformanceReasonCommand { get; }

        ICommand SelectProcessTreeCommand { get; }

        /// <summary>
        /// ProcessTree and NewProcessTree likewise each need their own command.
        /// </summary>
        ICommand SelectNewProcessTreeCommand { get; }
    }
}
