/*
 * Backs a searchable list of site locations and exposes commands that act on the row currently
 * held in SelectedResult. Each command pairs an action with a check on that row's flags (IsActive,
 * HasLogo, HasDeconLogo, IsLoanSite) and, for licences, the user's admin rights.
 * OnSelectedResultChanged re-runs those checks whenever the selection moves. Add and edit actions
 * open popups in "PopupRegion" and pass the site id in a UriQuery. Remove actions ask the user to
 * confirm, dispatch a request, then run Search again so the list and command states reflect the
 * change. Search and deactivation plug into the base class through its override points.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under the interface; KeepAlive = false lets Prism drop the instance from the
    /// region when it is deactivated, so a later navigation gets a fresh view model.
    /// </summary>
    [Export(typeof(ISiteLocationManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationManagementViewModel : SearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>, ISiteLocationManagementViewModel
    {
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _addLogoCommand;
        private DelegateCommand _editLogoCommand;
        private DelegateCommand _removeLogoCommand;
        private DelegateCommand _editLicencesCommand;
        private DelegateCommand _addDeconLogoCommand;
        private DelegateCommand _editDeconLogoCommand;
        private DelegateCommand _removeDeconLogoCommand;
        private DelegateCommand _settingsCommand;
        /// <summary>
        /// Passed as the first argument of the search request; it is set back to false on
        /// navigation to this view and after every search response.
        /// </summary>
        private bool _isBackgroundSearch;

        [ImportingConstructor]
        public SiteLocationManagementViewModel()
        {
            // AddSite has no can-execute predicate, so the add command is enabled regardless of
            // selection.
            _addCommand = new DelegateCommand(AddSite);
            _editCommand = new DelegateCommand(EditSite, CanEditSite);
            _addLogoCommand = new DelegateCommand(AddLogo, CanAddLogo);
            _editLogoCommand = new DelegateCommand(EditLogo, CanEditLogo);
            _removeLogoCommand = new DelegateCommand(RemoveLogo, CanRemoveLogo);
            _editLicencesCommand = new DelegateCommand(EditLicences, CanEditLicences);
            _addDeconLogoCommand = new DelegateCommand(AddDeconLogo, CanAddDeconLogo);
            _editDeconLogoCommand = new DelegateCommand(EditDeconLogo, CanEditDeconLogo);
            _removeDeconLogoCommand = new DelegateCommand(RemoveDeconLogo, CanRemoveDeconLogo);
            _settingsCommand = new DelegateCommand(Settings, CanSettings);
        }

        public override string Title => "Site Location Management";

        public ICommand AddSiteCommand => _addCommand;
        public ICommand EditSiteCommand => _editCommand;
        public ICommand AddLogoCommand => _addLogoCommand;
        public ICommand EditLogoCommand => _editLogoCommand;
        public ICommand RemoveLogoCommand => _removeLogoCommand;
        public ICommand EditLicencesCommand => _editLicencesCommand;
        public ICommand AddDeconLogoCommand => _addDeconLogoCommand;
        public ICommand EditDeconLogoCommand => _editDeconLogoCommand;
        public ICommand RemoveDeconLogoCommand => _removeDeconLogoCommand;
        public ICommand SettingsCommand => _settingsCommand;
        /// <summary>
        /// Two separate rights checks: system-admin rights for the general buttons, admin rights
        /// for the licence button, which match the rights test inside CanEditLicences.
        /// </summary>
        public bool IsButtonVisible
        {
            get { return this.AuthorizationService.HasCaldaLiaSysAdminRights; }
        }
        public bool IsSetLicenceButtonVisible
        {
            get { return this.AuthorizationService.HasCaldaLiaAdminRights; }
        }

        public bool DecontaminationCertificateEnabled { get { return true; } }

        private void AddSite()
        {
            this.NavigateToView("PopupRegion", "SiteLocationAddEditView");
        }

        /// <summary>
        /// Both a selection and an active site are required, so an inactive row cannot be opened
        /// for editing.
        /// </summary>
        public bool CanEditSite()
        {
            return this.SelectedResult != null && this.SelectedResult.IsActive;
        }

        private void EditSite()
        {
            // Guard for calls made while the command is disabled, for example a direct Execute;
            // the view cannot open without a valid id.
            if (!this.CanEditSite())
                throw new InvalidOperationException();

            // The id parameter is the only difference from AddSite, which opens the same view with
            // no parameters.
            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };

            this.NavigateToView("PopupRegion", "SiteLocationAddEditView", parameters);
        }

        public bool CanAddLogo()
        {
            // Loan sites never get a logo. For example, HasLogo false with IsLoanSite true returns
            // false and the add button stays disabled.
            return this.SelectedResult != null && this.SelectedResult.HasLogo == false && this.SelectedResult.IsLoanSite == false;
        }

        private void AddLogo()
        {
            if (this.CanAddLogo() == false)
                throw new InvalidOperationException();
           
            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };
            // bool.ToString gives "False" here, since CanAddLogo has already required HasLogo to
            // be false; EditLogo sends "True" to the same view.
            parameters.Add("HasLogo", this.SelectedResult.HasLogo.ToString());
           
            this.NavigateToView("PopupRegion", "LogoAddEditView",parameters);
        }

        private bool CanEditLogo()
        {
            // Unlike CanAddLogo there is no loan-site check, so an existing logo on a loan site
            // can still be edited or removed.
            return this.SelectedResult != null && this.SelectedResult.HasLogo;
        }

        private void EditLogo()
        {
            if (!this.CanEditLogo())
                throw new InvalidOperationException();

            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };
            parameters.Add("HasLogo", this.SelectedResult.HasLogo.ToString());

            this.NavigateToView("PopupRegion", "LogoAddEditView", parameters);
        }

        private bool CanRemoveLogo()
        {
            return this.SelectedResult != null && this.SelectedResult.HasLogo;
        }

        private void RemoveLogo()
        {
            if (!this.CanRemoveLogo())
                throw new InvalidOperationException();

            var strMessage = "Are you sure you want to delete the logo from the selected Site?";
            // The callback receives true only when the user confirms; on false nothing is sent.
            this.RaiseConfirmInteractionRequest("Confirm Logo Deletion ", strMessage, x =>
            {

                if (x)
                {
                    // SelectedResult is read when the user answers, not when the dialog opened;
                    // Search runs once the server responds so the HasLogo flag is reloaded.
                    this.DataService.DispatchRequest<RemoveLogoFromSiteRequest, EmptyResponse>(new RemoveLogoFromSiteRequest { SiteLocationId = this.SelectedResult.Id }, response =>
                    {
                        this.Search();
                    });
                }
            });

        }

        public bool CanAddDeconLogo()
        {
            // Unlike the site logo, the decontamination logo is not blocked for loan sites.
            return this.SelectedResult != null && this.SelectedResult.HasDeconLogo == false;
        }

        private void AddDeconLogo()
        {
            if (this.CanAddDeconLogo() == false)
                throw new InvalidOperationException();

            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };
            // The decontamination flow reuses the site logo popup: HasLogo carries HasDeconLogo
            // and the extra IsDeconRequest parameter is what distinguishes it.
            parameters.Add("HasLogo", this.SelectedResult.HasDeconLogo.ToString());
            parameters.Add("IsDeconRequest", "True");


            this.NavigateToView("PopupRegion", "LogoAddEditView", parameters);
        }

        private bool CanEditDeconLogo()
        {
            return this.SelectedResult != null && this.SelectedResult.HasDeconLogo;
        }

        private void EditDeconLogo()
        {
            if (!this.CanEditDeconLogo())
                throw new InvalidOperationException();

            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };
            parameters.Add("HasLogo", this.SelectedResult.HasDeconLogo.ToString());
            parameters.Add("IsDeconRequest", "True");

            this.NavigateToView("PopupRegion", "LogoAddEditView", parameters);
        }

        private bool CanRemoveDeconLogo()
        {
            return this.SelectedResult != null && this.SelectedResult.HasDeconLogo;
        }

        private void RemoveDeconLogo()
        {
            if (!this.CanRemoveDeconLogo())
                throw new InvalidOperationException();

            var strMessage = "Are you sure you want to delete the decontamination logo from the selected Site?";
            // Same confirm-then-dispatch-then-Search sequence as RemoveLogo, but with the
            // decontamination removal request.
            this.RaiseConfirmInteractionRequest("Confirm Logo Deletion ", strMessage, x =>
            {

                if (x)
                {
                    this.DataService.DispatchRequest<RemoveDeconLogoFromSiteRequest, EmptyResponse>(new RemoveDeconLogoFromSiteRequest { SiteLocationId = this.SelectedResult.Id }, response =>
                    {
                        this.Search();
                    });
                }
            });

        }

        private bool CanEditLicences()
        {
            // Three conditions must hold: a selection, a non-loan site, and admin rights.
            return this.SelectedResult != null &&
                   this.SelectedResult.IsLoanSite==false &&
                   this.AuthorizationService.HasCaldaLiaAdminRights;
        }

        private void EditLicences()
        {
            if (!this.CanEditLicences())
                throw new InvalidOperationException();

            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };
            // Sends the site's Description under the LabelName key alongside the id.
            parameters.Add("LabelName", this.SelectedResult.Description);

            this.NavigateToView("PopupRegion", "SiteLocationModuleManagementView", parameters);
        }

        private bool CanSettings()
        {
            // Loan sites have no settings action; the same non-loan rule applies to adding a logo
            // and to licences.
            return this.SelectedResult != null && this.SelectedResult.IsLoanSite == false;
        }

        private void Settings()
        {
            var parameters = new UriQuery { { "id", this.SelectedResult.Id.ToString() } };

            this.NavigateToView("PopupRegion", "SiteLocationSettingsView", parameters);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Cleared before the base class handles navigation, so any search started as part of
            // arriving on this view goes out with the flag false.
            this._isBackgroundSearch = false;
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Reports true to the base class on every call, asking for the list to be refreshed when
        /// navigation returns here, such as after one of the popups closes.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView => true;

        protected override void OnSelectedResultChanged()
        {
            // Base handling runs first, then every command that has a predicate is told to
            // re-query it so button states follow the new row; the add command is skipped because
            // it has no predicate.
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
            _addLogoCommand.RaiseCanExecuteChanged();
            _editLogoCommand.RaiseCanExecuteChanged();
            _removeLogoCommand.RaiseCanExecuteChanged();
            _editLicencesCommand.RaiseCanExecuteChanged();
            _addDeconLogoCommand.RaiseCanExecuteChanged();
            _editDeconLogoCommand.RaiseCanExecuteChanged();
            _removeDeconLogoCommand.RaiseCanExecuteChanged();
            _settingsCommand.RaiseCanExecuteChanged();

        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<SiteLocationHeaderDTO>> callback)
        {
            // The filter comes from the base class's Filter property and the flag decides how the
            // request is dispatched.
            this.DataService.DispatchRequest<SearchSiteLocationRequest, SiteLocationSearchResponse>(this._isBackgroundSearch,
            new SearchSiteLocationRequest { EntityFilter = this.Filter },
            response =>
            {
                // The flag is reset before the callback runs, so a search triggered from within
                // the callback is sent as a normal one.
                this._isBackgroundSearch = false;
                callback(response);
            });
        }

        protected override bool CanDeactivate()
        {
            // Blocks deactivating an inactive site and the user's default site. For example, a
            // selected active row whose Id equals DefaultSiteLocationId returns false.
            return this.SelectedResult != null && this.SelectedResult.IsActive && this.SelectedResult.Id != this.AuthorizationService.DefaultSiteLocationId;
        }

        protected override void DispatchDeactivateRequest()
        {
            this.DataService.DispatchRequest<RemoveSiteLocationRequest, EmptyResponse>(new RemoveSiteLocationRequest { EntityId = this.SelectedResult.Id }, response =>
            {
                // The response is handed back to the base class, which finishes the deactivation
                // flow.
                this.OnDispatchedDeactivateRequest(response);
            });
        }

    }
}
