/*
 * Declares three get-only selection commands for theatre group, theatre and operator filters.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface ITheatreImplantReportFilterViewModel
    {
        ICommand SelectTheatreGroupCommand { get; }

        ICommand SelectTheatreCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
