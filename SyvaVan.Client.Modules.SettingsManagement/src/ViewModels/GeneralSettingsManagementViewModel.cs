/*
 * Lets the user choose a site location from search results and open its general settings editor in
 * a popup. Searches go through DispatchSearchRequest with the inherited Filter. A new selection
 * re-queries the edit command so its enabled state follows the chosen row, and running the command
 * navigates with that row's id.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.Commands;

    using Common.Enums;
    
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Client.Infrastructure.ViewModels;
    
    [Export(typeof(IGeneralSettingsManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class GeneralSettingsManagementViewModel : SearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>, IGeneralSettingsManagementViewModel
    {
        #region Fields

        private DelegateCommand _editGeneralSettingsCommand;
        
        #endregion

        #region Constructors

        [ImportingConstructor]
        public GeneralSettingsManagementViewModel()
        {
            // The command's enabled state is only re-checked when RaiseCanExecuteChanged is
            // called, which OnSelectedResultChanged does.
            this._editGeneralSettingsCommand = new DelegateCommand(EditGeneralSettings, CanEditGeneralSettings);
        }
        #endregion

        #region IViewModel Members

        public override string Title
        {
            get { return "General Settings Site Selection"; }
        }

        #endregion
        
        #region Commands
        public ICommand EditGeneralSettingsCommand
        {
            get { return _editGeneralSettingsCommand; }
        }
        
        private bool CanEditGeneralSettings()
        {
            // True only for a selected, active row when the user also holds the PrintingEdit
            // permission; the null check must come first so IsActive is never read on a null row.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.PrintingEdit);
        }

        private void EditGeneralSettings()
        {
            // The guard is repeated so that running the command without a valid selection throws
            // instead of navigating.
            if (!CanEditGeneralSettings())
            {
                throw new InvalidOperationException();
            }

            UriQuery query = new UriQuery();
            // For a site whose Id is 42, the popup receives one parameter, id, with the value
            // "42".
            query.Add("id", this.SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "GeneralSettingsEditView", query);    
        }
        #endregion

        #region OnSelectedResultChanged

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Base handling runs first, then bound controls re-evaluate CanEditGeneralSettings
            // against the new selection.
            this._editGeneralSettingsCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region DispatchSearchRequest

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SiteLocationHeaderDTO>> callback)
        {
            // The current Filter instance becomes the request's EntityFilter, and the lambda
            // passes the typed response to the inherited callback unchanged.
            DataService.DispatchRequest<SearchSiteLocationRequest, SiteLocationSearchResponse>(
                new SearchSiteLocationRequest()
                {
                    EntityFilter = this.Filter
                },
                response => callback(response)
                );
        }

        #endregion
    }
}
