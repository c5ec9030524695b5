/*
 * Backs the popup that adds or edits one hospital. Its ReferenceNumber, Name and ShortName
 * properties read and write a HospitalFullDTO Model. The protected overrides are hooks for the
 * AddEditRecordViewModel base. When adding, an empty model is built. When editing, the hospital is
 * loaded with a GetHospitalRequest and all bindings are refreshed once the response arrives.
 * Saving sends the current Model in a SaveHospitalRequest, clears the "SiteSettingsClient" cache
 * and passes the server's returned entity to the caller.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects.Admin;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// MEF exports this under its interface. KeepAlive = false makes Prism remove the view from its
    /// region when navigated away, so each visit gets a fresh instance.
    /// </summary>
    [Export(typeof(IHospitalAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class HospitalAddEditViewModel : AddEditRecordViewModel<HospitalFullDTO>, IHospitalAddEditViewModel
    {
        #region Fields

        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly IAuthorizationService _authorizationService;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public HospitalAddEditViewModel(ISettingsManagementDataService settingsManDataService,
                                             IAuthorizationService authorizationService,
                                             ISettingsService _settingsService,
                                             IHospitalReferenceNumberValidator hospitalReferenceNumberValidator) : base()
        {
            _settingsManDataService = settingsManDataService;
            _authorizationService = authorizationService;
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            // Wraps the injected reference-number validator in a HospitalValidator and assigns it
            // to the base Validator property.
            Validator = new HospitalValidator(hospitalReferenceNumberValidator);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property passes straight through to Model, so Model must already be set by
        /// CreateDefaultModel or the edit load. Notification fires only when the value actually
        /// differs.
        /// </summary>
        public string ReferenceNumber
        {
            get { return Model.ReferenceNumber; }

            set
            {
                if (Model.ReferenceNumber != value)
                {
                    Model.ReferenceNumber = value;
                    RaisePropertyChanged(() => ReferenceNumber);
                }
            }
        }

        public string Name
        {
            get { return Model.Name; }

            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string ShortName
        {
            get { return Model.ShortName; }

            set
            {
                if (Model.ShortName != value)
                {
                    Model.ShortName = value;
                    RaisePropertyChanged(() => ShortName);
                }
            }
        }

        #endregion

        #region Methods

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Hospital";
            // An empty property name tells WPF bindings that every property changed, so the view
            // re-reads all fields from the new Model.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// The load is asynchronous. The Title changes at once, but Model is replaced only when the
        /// GetHospitalRequest response returns.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Hospital";
            DataService.DispatchRequest(new GetHospitalRequest() { EntityId = id }, (HospitalResponse response) =>
            {
                // Model is swapped first, then the caller's callback runs, then every binding
                // refreshes. The callback therefore already sees the loaded entity.
                Model = response.Entity;
                callback();
                this.RaisePropertyChanged(string.Empty);
                return;
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// IsEditing chooses the permission checked for saving: GM_HOSPITAL_EDIT for an existing
        /// hospital, GM_HOSPITAL_ADD otherwise.
        /// </summary>
        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            if (IsEditing)
            {
                return Common.Enums.PermissionEnum.GM_HOSPITAL_EDIT;
            }

            return Common.Enums.PermissionEnum.GM_HOSPITAL_ADD;
        }
        
        protected override void DispatchSaveRequest(Action<HospitalFullDTO> onSaved)
        {            
            // onSaved receives response.Entity, the server's copy, rather than the local Model.
            DataService.DispatchRequest(new SaveHospitalRequest() { Entity = Model }, (HospitalResponse response) =>
            {
                // Invalidate the cache, because we just made a write operation
                DataService.Invalidate("SiteSettingsClient");
                
                //if we are successful, we can notify the caller
                onSaved(response.Entity);                
            });
        }

        /// <summary>
        /// Each text field starts as an empty string, so the property getters return empty text
        /// rather than null on a new hospital.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            HospitalFullDTO model = new HospitalFullDTO();
            model.ReferenceNumber = string.Empty;
            model.Name = string.Empty;
            model.ShortName = string.Empty;
            Model = model;
        }

        #endregion
    }
}
