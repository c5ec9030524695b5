/*
 * Drives the site selection step for print settings. Results come from a site location search
 * built from the inherited Filter. Each selection change refreshes the edit command, and the
 * command opens PrintSettingsEditView in the popup region for the selected site's id.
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
    
    [Export(typeof(IPrintSettingsManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PrintSettingsManagementViewModel : SearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>, IPrintSettingsManagementViewModel
    {
        #region Fields

        private DelegateCommand _editCommand;
        
        #endregion

        #region Constructors

        [ImportingConstructor]
        public PrintSettingsManagementViewModel()
        {
            // Edit runs only while CanEdit allows it; the UI learns of changes through
            // RaiseCanExecuteChanged.
            this._editCommand = new DelegateCommand(Edit, CanEdit);
        }
        #endregion

        #region IViewModel Members

        public override string Title
        {
            get { return "Print Settings Site Selection"; }
        }

        #endregion
        
        #region Commands
        public ICommand EditCommand
        {
            get { return _editCommand; }
        }
        
        private bool CanEdit()
        {
            // Requires a selected row that is active and the PrintingEdit permission; a null
            // selection short-circuits before IsActive is read.
            return this.SelectedResult != null
                && this.SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.PrintingEdit);
        }

        private void Edit()
        {
            // Throws InvalidOperationException if Edit is reached while the guard is false, so
            // navigation never uses a missing or inactive row.
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            UriQuery query = new UriQuery();
            // The id is passed as text, so a site with Id 7 yields id=7 in the navigation query.
            query.Add("id", this.SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "PrintSettingsEditView", query);    
        }
        #endregion

        #region OnSelectedResultChanged

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without this call, the edit button would keep the enabled state it had for the
            // previous selection.
            this._editCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region DispatchSearchRequest

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SiteLocationHeaderDTO>> callback)
        {
            // Sends the live Filter object, not a copy made here, and forwards the response to the
            // callback as is.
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
