/*
 * Declares three get-only selection commands; an implementing view model must provide a property
 * for each of them.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackDeconCertReportFilterViewModel
    {
        ICommand SelectOwnerSiteCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectOperatorCommand { get; }
    }
}
