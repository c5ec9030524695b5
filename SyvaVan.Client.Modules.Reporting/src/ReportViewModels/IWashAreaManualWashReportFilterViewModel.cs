/*
 * Declares four get-only selection commands for a manual wash filter view; implementers provide
 * each instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaManualWashReportFilterViewModel
    {
        ICommand SelectOperatorCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}
