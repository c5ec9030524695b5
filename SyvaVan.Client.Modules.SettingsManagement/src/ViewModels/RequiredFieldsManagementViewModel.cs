/*
 * Lets the user pick a site location and open its required fields editor in a popup. The inherited
 * search runs through DispatchSearchRequest using the current Filter. Changing the selection
 * re-queries the edit command, and running it navigates to RequiredFieldsEditView with the
 * selected site's id.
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
    
    [Export(typeof(IRequiredFieldsManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RequiredFieldsManagementViewModel : SearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>, IRequiredFieldsManagementViewModel
    {
        #region Fields

        private DelegateCommand _editRequiredFieldsCommand;
        
        #endregion

        #region Constructors

        [ImportingConstructor]
        public RequiredFieldsManagementViewModel()
        {
            // The guard passed here decides whether EditRequiredFieldsCommand can run; it is
            // re-evaluated only on RaiseCanExecuteChanged.
            this._editRequiredFieldsCommand = new DelegateCommand(EditRequiredFields, CanEditRequiredFields);
        }
        #endregion

        #region IViewModel Members

        public override string Title
        {
            get { return "Required Fields Site Selection"; }
        }

        #endregion
        
        #region Commands
        public ICommand EditRequiredFieldsCommand
        {
            get { return _editRequiredFieldsCommand; }
        }
        
        private bool CanEditRequiredFields()
        {
            // Needs a selected, active row and the RequiredFieldsEdit permission; a null selection
            // stops evaluation before IsActive is touched.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.RequiredFieldsEdit);
        }

        private void EditRequiredFields()
        {
            // Re-checks the guard so that a call while disabled throws InvalidOperationException
            // rather than navigating.
            if (!CanEditRequiredFields())
            {
                throw new InvalidOperationException();
            }

            UriQuery query = new UriQuery();
            // A site with Id 15 is passed to the popup as id=15.
            query.Add("id", this.SelectedResult.Id.ToString());

            // The editor opens in PopupRegion, with the selected site's id as its only query
            // parameter.
            NavigateToView("PopupRegion", "RequiredFieldsEditView", query);    
        }
        #endregion

        #region OnSelectedResultChanged

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Runs after the base handling so the command's enabled state matches the newly
            // selected row.
            this._editRequiredFieldsCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region DispatchSearchRequest

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SiteLocationHeaderDTO>> callback)
        {
            // The request carries the current Filter as EntityFilter, and the lambda relays the
            // typed search response to the callback unchanged.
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
