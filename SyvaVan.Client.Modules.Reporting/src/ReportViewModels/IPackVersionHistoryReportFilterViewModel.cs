/*
 * Declares three get-only selection commands for a version history filter; implementers supply
 * each instance.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackVersionHistoryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
