using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// View model for entering information about a store location
    /// </summary>
    [Export(typeof (IDespatchStoreAddEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class DespatchStoreAddEditViewModel : AddEditRecordViewModel<DespatchStoreLocationDTO>,
                                                 IDespatchStoreAddEditViewModel
    {
        [ImportingConstructor]
        public DespatchStoreAddEditViewModel(IDespatchStoreLocationDescriptionValidator 
            despatchStoreLocationDescriptionValidator)
        {
            // The description rule is supplied through the import so that the validator can look
            // beyond the single record, for example to check the value against other store
            // locations.
            Validator = new DespatchStoreLocationValidator(despatchStoreLocationDescriptionValidator);
        }

        #region View model properties

        /// <summary>
        /// Gets or sets the description of the store location
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                // The equality check stops a change notification from being raised when the value
                // has not actually changed, so bindings that write back the same text cause no
                // extra validation pass.
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        #endregion

        #region INavigationAware members

        /// <summary>
        /// Called when navigation to this view model occurs
        /// </summary>
        /// <param name="navigationContext">Contextual informaiton</param>
        /// <param name="callback">Function to call when complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }
        #endregion

        #region AddEditRecordViewModel members

        /// <summary>
        /// Called when loaded for adding
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Store Location";
        }

        /// <summary>
        /// Create a default model instance
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // New records start at the user's default site, so a location added here belongs to
            // that site unless the form changes it.
            Model = new DespatchStoreLocationDTO
                        {
                            SiteLocationId = AuthorizationService.DefaultSiteLocationId
                        };
        }

        /// <summary>
        /// Called when loaded for editing
        /// </summary>
        /// <param name="id">Unique identifier of the record</param>
        /// <param name="callback">Function to call when complete</param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Store Location";

            DataService.DispatchRequest<GetDespatchStoreLocationRequest, DespatchStoreLocationResponse>(
                new GetDespatchStoreLocationRequest { EntityId = id }, response =>
                    {
                        // The whole model is replaced when the record arrives, so per-property
                        // notifications would not reach the bindings that already read the old
                        // instance.
                        Model = response.Entity;
                        callback();
                        // An empty property name tells WPF that every property changed, so all
                        // bound fields re-read the newly loaded model, and this happens after the
                        // callback has run.
                        RaisePropertyChanged(string.Empty);
                    });
        }

        /// <summary>
        /// Returns permisison required to save data
        /// </summary>
        /// <returns>Permission required to save</returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Editing and adding are guarded by separate permissions, so a user may be allowed to
            // create locations but not change them, or the reverse.
            return IsEditing ? PermissionEnum.Despatch_EditDespatchStoreLocation : PermissionEnum.Despatch_AddDespatchStoreLocation;
        }

        /// <summary>
        /// Dispatch the request to save the data
        /// </summary>
        /// <param name="onSaved">Function to call when complete</param>
        protected override void DispatchSaveRequest(Action<DespatchStoreLocationDTO> onSaved)
        {
            DataService.DispatchRequest<SaveDespatchStoreLocationRequest, DespatchStoreLocationResponse>(
                new SaveDespatchStoreLocationRequest { Entity = Model }, response => onSaved(response.Entity));
        }
        #endregion
    }
}
