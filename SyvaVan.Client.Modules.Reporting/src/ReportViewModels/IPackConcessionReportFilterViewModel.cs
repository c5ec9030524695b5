/*
 * Declares two get-only selection commands that an implementing filter view model must expose.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackConcessionReportFilterViewModel
    {
        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
