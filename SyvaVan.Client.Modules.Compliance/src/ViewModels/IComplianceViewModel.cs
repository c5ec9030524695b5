/*
 * Adds module-setting, filter and stop/start commands to the shared search-results contract over
 * compliance pack filters and packs.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    public interface IComplianceViewModel : ISearchResultsViewModel<CompliancePackFilterDTO, CompliancePackDTO>
    {
        ICommand ModuleSettingCommand { get; }
        ICommand FilterCommand { get; }
        ICommand StopStartCommand { get; }
    }
}
