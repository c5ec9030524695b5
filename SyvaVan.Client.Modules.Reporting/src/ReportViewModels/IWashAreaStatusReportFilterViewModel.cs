/*
 * Declares six get-only selection commands for a wash area status filter view. The washer and
 * washer process selections are separate properties with separate commands.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IWashAreaStatusReportFilterViewModel
    {
        ICommand SelectWasherCommand { get; }

        ICommand SelectExtraProcessCommand { get; }

        ICommand SelectReasonCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }

        ICommand SelectWasherProcessCommand { get; }
    }
}
