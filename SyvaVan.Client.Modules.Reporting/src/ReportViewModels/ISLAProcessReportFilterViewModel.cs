/*
 * Declares four get-only selection commands; the member list is identical to
 * ISLAComplianceReportFilterViewModel, which is a separate interface.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface ISLAProcessReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }
    }
}
