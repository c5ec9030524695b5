/*
 * The contract for the item action history filter. It has seven selection commands, with separate
 * commands for the sent operator and the return operator, plus location and action type.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    public interface IItemActionHistoryReportFilterViewModel
    {
        ICommand SelectTransferPointCommand { get; }
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectOwnerSiteCommand { get; }
        ICommand SelectSentOperatorCommand { get; }
        ICommand SelectReturnOperatorCommand { get; }
        ICommand SelectLocationCommand { get; }
        ICommand SelectActionTypeCommand { get; }
        
    }
}
