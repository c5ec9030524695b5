/*
 * Lists the module licences of one site location. It offers commands that open popups to edit a
 * licence, generate a licence request file, apply a licence file or validate one. The site
 * location id and label arrive as navigation parameters, the id filters every search, and the id
 * is cleared when the view is deactivated. Each command's CanExecute checks the selection and the
 * user's site-admin or sys-admin rights. Each execute method repeats that check and throws
 * InvalidOperationException if it fails. All four commands are re-evaluated whenever the selected
 * row changes.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ISiteLocationModuleManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationModuleManagementViewModel : SearchResultsViewModel<ModuleLicenceFilterDTO, ModuleLicenceDTO>, ISiteLocationModuleManagementViewModel
    {
        #region Fields

        private string _siteLocationName;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _generateLicenceFileCommand;
        private readonly DelegateCommand _applyLicenceFileCommand;
        private readonly DelegateCommand _validateLicenceFileCommand;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public SiteLocationModuleManagementViewModel() : base()
        {
            _editCommand = new DelegateCommand(EditModuleLicence, CanEditModuleLicence);
            _generateLicenceFileCommand = new DelegateCommand(GenerateLicenceFile, CanGenerateLicenceFile);
            _applyLicenceFileCommand = new DelegateCommand(ApplyLicenceFile, CanApplyLicenceFile);
            _validateLicenceFileCommand = new DelegateCommand(ValidateLicenceFile, CanValidateLicenceFile);
        }

        #endregion Constructors

        #region Properties

        public ICommand EditModuleLicenceCommand => _editCommand;
        public ICommand GenerateLicenceFileCommand => _generateLicenceFileCommand;
        public ICommand ApplyLicenceFileCommand => _applyLicenceFileCommand;
        public ICommand ValidateLicenceFileCommand => _validateLicenceFileCommand;

        /// <summary>
        /// Both rights flags are computed and raise no events of their own, so OnNavigatedToView
        /// raises change notifications for them to refresh bindings.
        /// </summary>
        public bool IsSiteAdmin => AuthorizationService.HasCaldaLiaSiteAdminRights;

        public bool IsSysAdmin => AuthorizationService.HasCaldaLiaSysAdminRights;

        public string SiteLocationName
        {
            get { return _siteLocationName; }
            set
            {
                _siteLocationName = value;
                RaisePropertyChanged(() => SiteLocationName);
            }
        }

        /// <summary>
        /// Set from the navigation context and reset to null on deactivation. While it is null,
        /// searches send no request.
        /// </summary>
        private Guid? _siteLocationId { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Needs both a selected licence and site-admin rights.
        /// </summary>
        public bool CanEditModuleLicence()
        {
            return SelectedResult != null && AuthorizationService.HasCaldaLiaSiteAdminRights;
        }

        private void EditModuleLicence()
        {
            if (!CanEditModuleLicence())
            {
                throw new InvalidOperationException();
            }

            // The selected licence's id goes to the popup as the "id" query parameter.
            var parameters = new UriQuery
            {
                { "id", SelectedResult.Id.ToString()}
            };
            NavigateToView("PopupRegion","SiteLocationModuleAddEditView", parameters);
        }


        public bool CanGenerateLicenceFile()
        {
            return SelectedResult != null && AuthorizationService.HasCaldaLiaSysAdminRights;
        }

        private void GenerateLicenceFile()
        {
            if (!CanGenerateLicenceFile())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery
            {
                { "id", SelectedResult.Id.ToString()}
            };
            NavigateToView("PopupRegion","SiteLocationModuleLicenceRequestView",parameters);
        }

        /// <summary>
        /// Unlike edit and generate, this does not depend on a selected row, only on sys-admin
        /// rights.
        /// </summary>
        public bool CanApplyLicenceFile()
        {
            return AuthorizationService.HasCaldaLiaSysAdminRights;
        }

        private void ApplyLicenceFile()
        {
            if (!CanApplyLicenceFile())
            {
                throw new InvalidOperationException();
            }

            // Passes the current site location id rather than the selected licence's id.
            var parameters = new UriQuery
            {
                { "id", _siteLocationId.ToString()}
            };
            NavigateToView("PopupRegion", "SiteLocationModuleLicenceApplyView",parameters);
        }

        public bool CanValidateLicenceFile()
        {
            return AuthorizationService.HasCaldaLiaSiteAdminRights;
        }

        private void ValidateLicenceFile()
        {
            if (!CanValidateLicenceFile())
            {
                throw new InvalidOperationException();
            }

            // Opens the validate popup without any query parameters.
            NavigateToView("PopupRegion","SiteLocationModuleLicenceValidateView");
        }

        public override string Title => "Site Module Licences";

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ModuleLicenceDTO>> callback)
        {
            // Without a site location id, no request is sent and callback is never invoked.
            if (_siteLocationId.HasValue)
            {
                // Overwrites whatever site the filter held, so results are restricted to the site
                // this view was navigated to.
                Filter.SiteLocationId = _siteLocationId.Value;

                DataService.DispatchRequest<SearchModuleLicencesRequest, SearchModuleLicencesResponse>(false, new SearchModuleLicencesRequest { EntityFilter = Filter },
                    response => { callback(response); });
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Edit and generate depend on SelectedResult. Apply and validate do not, but they are
            // refreshed here as well.
            _editCommand.RaiseCanExecuteChanged();
            _generateLicenceFileCommand.RaiseCanExecuteChanged();
            _applyLicenceFileCommand.RaiseCanExecuteChanged();
            _validateLicenceFileCommand.RaiseCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // This is the id that DispatchSearchRequest copies into Filter.SiteLocationId.
            _siteLocationId = GetIdFromContext(navigationContext);
            SiteLocationName = GetValueFromContext("LabelName");
            base.OnNavigatedToView(navigationContext, callback);
            RaisePropertyChanged(() => IsSiteAdmin);
            RaisePropertyChanged(() => IsSysAdmin);

        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // With the id cleared, any search run after deactivation and before the next
            // navigation sends nothing.
            _siteLocationId = null;
        }
        #endregion Methods
    }
}
