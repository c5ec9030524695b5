/*
 * Navigation-aware view-model contract adding commands for a version report, viewing a version and
 * printing a checklist.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IVersionManagementViewModel : INavigationAwareViewModel
    {
        ICommand VersionReportCommand { get; }

        ICommand ViewVersionCommand { get; }

        ICommand PrintChecklistCommand { get; }
    }
}
