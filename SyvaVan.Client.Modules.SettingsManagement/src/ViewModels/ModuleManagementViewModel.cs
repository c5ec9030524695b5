using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels {
    /// <summary>
    /// ViewModel that represents an instance of the Module Management data view.
    /// </summary>
    [Export(typeof (IModuleManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ModuleManagementViewModel : SearchResultsViewModel<ModuleFilterDTO, ModuleHeaderDTO>,
        IModuleManagementViewModel {
        #region Constructors & Destructor

        /// <summary>
        /// Constructor with import for required services.
        /// </summary>
        [ImportingConstructor]
        public ModuleManagementViewModel() {
        }

        /// <summary>
        /// This helper is private and is not referenced anywhere in this class.
        /// </summary>
        private bool IsButtonVisible() => AuthorizationService.HasCaldaLiaSysAdminRights;
        #endregion

        #region Overrides

        /// <summary>
        /// Determines if the module currently selected can be activated.
        /// </summary>
        protected override bool CanActivate() => SelectedResult != null && !SelectedResult.IsActive;

        /// <summary>
        /// Gets a message to confirm to activate the selected module.
        /// </summary>
        protected override string ActivateConfirmMessage {
            get {
                string message = "Activating " + SelectedResult.Description;
                // Logistics and Linen bring roles as well as permissions; ReusableModule brings
                // only permissions; other modules add no extra line.
                switch (SelectedResult.ReferenceCode) {
                    case ModuleEnum.Logistics:
                    case ModuleEnum.Linen:
                        message += Environment.NewLine + Environment.NewLine;
                        message += "This will also activate all associated module roles and permissions";
                        break;
                    case ModuleEnum.ReusableModule:
                        message += Environment.NewLine + Environment.NewLine;
                        message += "This will also activate all associated module permissions";
                        break;
                }
                message += Environment.NewLine + Environment.NewLine;
                message += "Are you sure you wish to activate the selected module?";
                message += Environment.NewLine + Environment.NewLine;
                // Role and permission changes apply at once, but the front page menu is built at
                // logon, so showing the new module needs a fresh logon.
                message += "Functions for Module Licence, Login, Role and Operator can be managed" +
                           " after this change without logging on again";
                message += Environment.NewLine;
                message += "To see the module on the front page will need you to log on again.";
                return message;
            }
        }

        /// <summary>
        /// Dispatches the request for activating the selected module.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback) {
            DataService.DispatchRequest<RecoverModuleRequest, EmptyResponse>(new RecoverModuleRequest {EntityId = SelectedResult.Id},
                response => { callback(response); });
        }

        /// <summary>
        /// Determines if the module currently selected can be deactivated.
        /// </summary>
        protected override bool CanDeactivate() => SelectedResult != null && SelectedResult.IsActive &&
                                                   SelectedResult.CurrentLoginCount == 0;

        /// <summary>
        /// Gets a message to confirm the deactivation of the selected module.
        /// </summary>
        protected override string DeactivateConfirmMessage {
            get {
                string message = "Deactivating " + SelectedResult.Description;
                switch (SelectedResult.ReferenceCode) {
                    case ModuleEnum.Logistics:
                    case ModuleEnum.Linen:
                        message += Environment.NewLine + Environment.NewLine;
                        message += "This will also deactivate all associated roles and permissions with this module";
                        break;
                    case ModuleEnum.ReusableModule:
                        message += Environment.NewLine + Environment.NewLine;
                        message += "This will also deactivate all associated permissions with this module";
                        break;
                }
                message += Environment.NewLine + Environment.NewLine;
                message += "Are you sure you wish to remove the selected module?";
                message += Environment.NewLine + Environment.NewLine;
                // As with activation, the front page only changes after a new logon.
                message += "You will need to log on again to no longer see the module.";
                return message;
            }
        }

        /// <summary>
        /// Dispatches the request for deactivating the selected module.
        /// </summary>
        protected override void DispatchDeactivateRequest() {
            DataService.DispatchRequest<RemoveModuleRequest, EmptyResponse>(new RemoveModuleRequest {EntityId = SelectedResult.Id},
                response => { OnDispatchedDeactivateRequest(response); });
        }

        /// <summary>
        /// Gets the view title.
        /// </summary>
        public override string Title => "Module Management";

        /// <summary>
        /// Dispatches the request to perform a search.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ModuleHeaderDTO>> callback) {
            // Inactive modules must always be listed so they can be activated again; this is
            // forced on every search whatever the filter says.
            Filter.IncludeInactive = true;

            // The leading false argument is passed to DispatchRequest here, unlike the other
            // requests in these screens.
            DataService.DispatchRequest<SearchModuleRequest, SearchModuleResponse>(false,
                new SearchModuleRequest {EntityFilter = Filter},
                response => { callback(response); });
        }

        /// <summary>
        /// Actions to perform after the selected result has changed.
        /// </summary>
        protected override void OnSelectedResultChanged() {
            base.OnSelectedResultChanged();
        }

        /// <summary>
        /// Called when the view is navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback) {
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion
    }
}
