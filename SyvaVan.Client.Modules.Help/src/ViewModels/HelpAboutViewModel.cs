using System.ComponentModel.Composition;
using System.Configuration;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Help.ViewModels
{
    /// <summary>
    /// Opened from the Help menu and the Administration ribbon as "HelpAboutView". The support
    /// contact comes from the same appSettings the shell shows.
    /// </summary>
    [Export(typeof(IHelpAboutViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class HelpAboutViewModel : NavigationAwareViewModel, IHelpAboutViewModel
    {
        public string Title => "About";

        public string ClientVersion { get { return AuthorizationService.ClientVersion.ToString(); } }

        public string SupportContactName { get { return ConfigurationManager.AppSettings["supportContactName"]; } }

        public string SupportContactPhone { get { return ConfigurationManager.AppSettings["supportContactPhone"]; } }

        public string SupportContactEmail { get { return ConfigurationManager.AppSettings["supportContactEmail"]; } }
    }
}
