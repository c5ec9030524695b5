/*
 * Exposes one command, for picking item types in the despatch pack type summary filter.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IDespatchPackTypeSummaryReportFilterViewModel
    {
        ICommand SelectItemTypeCommand { get; }
    }
}
