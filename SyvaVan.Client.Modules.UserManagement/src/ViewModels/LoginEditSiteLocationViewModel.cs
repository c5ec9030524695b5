/*
 * Loads every site, keeps the active ones and preselects the user's current default site, then
 * lets the user pick another one and save it. Each pick re-checks SaveCommand, and CanSave refuses
 * both an empty pick and the current site. A successful save sends the login id with the new site
 * id, closes the view and then calls AuthorizationService.OnSwitchUser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Opened as "LoginEditSiteLocationView" by the shell's SwitchSiteCommand. The sites come from
    /// GetAllSiteLocationRequest; the chosen one is sent as the login's default site
    /// (UpdateLoginDefaultSiteLocationRequest), and the user then logs in again, so the new site's
    /// settings are loaded by the login as they are at every sign-in.
    /// </summary>
    [Export(typeof(ILoginEditSiteLocationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoginEditSiteLocationViewModel : NavigationAwareViewModel, ILoginEditSiteLocationViewModel
    {
        private readonly DelegateCommand _saveCommand;
        /// <summary>
        /// Starts as an empty list, so bindings never see null before the site request answers.
        /// </summary>
        private IList<ForeignKeyItem> _siteLocations = new List<ForeignKeyItem>();
        private ForeignKeyItem _selectedSiteLocation;

        [ImportingConstructor]
        public LoginEditSiteLocationViewModel()
        {
            _saveCommand = new DelegateCommand(Save, CanSave);
        }

        public string Title => "Switch Site";

        public IList<ForeignKeyItem> SiteLocations
        {
            get { return _siteLocations; }
            private set
            {
                _siteLocations = value;
                RaisePropertyChanged(() => SiteLocations);
            }
        }

        public ForeignKeyItem SelectedSiteLocation
        {
            get { return _selectedSiteLocation; }
            set
            {
                _selectedSiteLocation = value;
                RaisePropertyChanged(() => SelectedSiteLocation);
                // CanSave reads this property, so the command is re-checked on every change,
                // including the preselection made after loading.
                _saveCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand SaveCommand { get { return _saveCommand; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            DataService.DispatchRequest<GetAllSiteLocationRequest, SiteLocationListResponse>(
                new GetAllSiteLocationRequest(),
                response =>
                {
                    // On a failed response or no entities, the list stays as it was (empty on
                    // first load) and nothing is preselected.
                    if (response.IsSuccess && response.Entities != null)
                    {
                        // Inactive sites are dropped before the current site is looked up in the
                        // list.
                        SiteLocations = response.Entities.Where(s => s.IsActive).ToList();
                        // If the current default site is not among the active ones, the pick stays
                        // null and saving stays disabled until the user chooses a site.
                        SelectedSiteLocation = SiteLocations.FirstOrDefault(s => s.Id == AuthorizationService.DefaultSiteLocationId);
                    }
                });
        }

        /// <summary>
        /// Only a site other than the current one can be switched to.
        /// </summary>
        private bool CanSave()
        {
            return SelectedSiteLocation != null && SelectedSiteLocation.Id != AuthorizationService.DefaultSiteLocationId;
        }

        private void Save()
        {
            if (!CanSave())
            {
                // A direct call with nothing picked, or with the current site picked, sends
                // nothing.
                return;
            }

            DataService.DispatchRequest<UpdateLoginDefaultSiteLocationRequest, LoginResponse>(
                new UpdateLoginDefaultSiteLocationRequest
                {
                    LoginSiteLocation = new LoginSiteLocationDTO
                    {
                        Id = AuthorizationService.LoginId,
                        SiteLocationId = SelectedSiteLocation.Id
                    }
                },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        // Only a successful update closes the view and switches the user. On
                        // failure, the view stays open and the pick is kept.
                        GoBack();
                        AuthorizationService.OnSwitchUser();
                    }
                });
        }
    }
}
