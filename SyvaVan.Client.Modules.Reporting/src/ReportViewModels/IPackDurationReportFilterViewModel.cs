/*
 * Declares eight get-only selection commands for a duration report filter; implementers provide
 * the instances, and the interface says nothing about the order in which they are used.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Windows.Input;

    public interface IPackDurationReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }

        ICommand SelectSpecialityCommand { get; }

        ICommand SelectProcessingSiteCommand { get; }

        ICommand SelectLevel1Command { get; }

        ICommand SelectLevel2Command { get; }

        ICommand SelectDespatchLocationCommand { get; }

        ICommand SelectPackItemTypeCommand { get; }

        ICommand SelectPriorityCommand { get; }
    }
}
