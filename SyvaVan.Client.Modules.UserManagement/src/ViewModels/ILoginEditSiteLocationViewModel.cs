/*
 * Defines what the site-switch screen binds to: a fixed title, the sites on offer, the site picked
 * from them and a command that saves that pick.
 */
using System.Collections.Generic;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Chooses the site the logged-in user works at.
    /// </summary>
    public interface ILoginEditSiteLocationViewModel : INavigationAwareViewModel
    {
        string Title { get; }
        IList<ForeignKeyItem> SiteLocations { get; }
        ForeignKeyItem SelectedSiteLocation { get; set; }
        ICommand SaveCommand { get; }
    }
}
