/*
 * View model for the main reporting view. It holds no state and is not kept alive after
 * navigation. Its only member raises an "Under Construction" notification for reports that are not
 * yet available.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportingMainViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReportingMainViewModel : NavigationAwareViewModel, IReportingMainViewModel
    {
        [ImportingConstructor]
        public ReportingMainViewModel()
        {
            
        }

        private void UnderConstructionMessage()
        {
            string message = "This report is still under development.";
            this.RaiseNotificationRequest("Under Construction", message);
        }
    }
}
