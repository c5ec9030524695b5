/*
 * Declares three get-only selection commands for a scope check filter; implementers supply each
 * instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaScopeCheckReportFilterViewModel
    {
        ICommand SelectOperatorCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}
