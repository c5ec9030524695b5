using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Opened as "LoginAddView" by SettingsManagement after a new site is saved, with the site's id
    /// as SiteLocationId. The new login defaults to that site and is sent as SaveLoginRequest.
    /// </summary>
    [Export(typeof(ILoginAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoginAddViewModel : AddEditViewModel<LoginFullDTO>, ILoginAddViewModel
    {
        public string Title => "Add Login";

        protected override void OnNavigateToViewForAdding()
        {
            Model = new LoginFullDTO
            {
                DefaultSiteLocationId = GetIdFromContextParameter("SiteLocationId")
            };
        }

        /// <summary>
        /// A username and a password, typed the same twice, are needed.
        /// </summary>
        protected override bool IsItemAllowedToSave()
        {
            if (string.IsNullOrWhiteSpace(Model.Username) || string.IsNullOrWhiteSpace(Model.LoginPassword))
            {
                RaiseNotificationRequest("Add Login", "Enter a username and a password.");
                return false;
            }

            if (Model.LoginPassword != Model.ConfirmPassword)
            {
                RaiseNotificationRequest("Add Login", "The passwords do not match.");
                return false;
            }

            return true;
        }

        protected override void DispatchSaveRequest(Action<LoginFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveLoginRequest, LoginResponse>(
                new SaveLoginRequest { Entity = Model },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        onSaved(response.Entity);
                    }
                });
        }
    }
}
