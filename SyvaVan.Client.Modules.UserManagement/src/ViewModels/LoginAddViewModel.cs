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
    /// as SiteLocationId, and by Login Management, to add a login (at the user's own site) or, with
    /// an id, to edit one loaded through GetLoginRequest. The login is sent as SaveLoginRequest.
    /// </summary>
    [Export(typeof(ILoginAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoginAddViewModel : AddEditRecordViewModel<LoginFullDTO>, ILoginAddViewModel
    {
        protected override void OnNavigateToViewForAdding()
        {
            Title = "Add Login";
            var siteLocationId = GetIdFromContextParameter("SiteLocationId");
            Model = new LoginFullDTO
            {
                IsActive = true,
                DefaultSiteLocationId = siteLocationId != Guid.Empty ? siteLocationId : AuthorizationService.DefaultSiteLocationId
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Login";
            DataService.DispatchRequest(new GetLoginRequest { EntityId = id }, (LoginResponse response) =>
            {
                Model = response.Entity;
                callback();
            });
        }

        /// <summary>
        /// A username and a password, typed the same twice, are needed; an edited login keeps its
        /// password when none is typed.
        /// </summary>
        protected override bool IsItemAllowedToSave()
        {
            if (string.IsNullOrWhiteSpace(Model.Username) || (!IsEditing && string.IsNullOrWhiteSpace(Model.LoginPassword)))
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
