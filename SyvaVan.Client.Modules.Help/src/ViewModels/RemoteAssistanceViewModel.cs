/*
 * Gives the Remote Assistance popup its title and the support contact's name and phone. Both are
 * read from appSettings on every get. KeepAlive = false lets Prism drop the view once it is
 * navigated away from.
 */
using System.ComponentModel.Composition;
using System.Configuration;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Help.ViewModels
{
    /// <summary>
    /// Opened from the Help menu and the Administration ribbon as "RemoteAssistanceView".
    /// </summary>
    [Export(typeof(IRemoteAssistanceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RemoteAssistanceViewModel : NavigationAwareViewModel, IRemoteAssistanceViewModel
    {
        public string Title => "Remote Assistance";

        /// <summary>
        /// This is null when the supportContactName key is absent. The About screen uses the same
        /// key.
        /// </summary>
        public string SupportContactName { get { return ConfigurationManager.AppSettings["supportContactName"]; } }

        /// <summary>
        /// This is null when the key is absent, and the screen then shows no phone.
        /// </summary>
        public string SupportContactPhone { get { return ConfigurationManager.AppSettings["supportContactPhone"]; } }
    }
}
