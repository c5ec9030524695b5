/*
 * Edits the name and cycle count of an existing autoclave in a popup titled "Verify Cycle". On
 * navigation the autoclave is fetched by id and becomes the Model. The Name and Cycle properties
 * read and write that Model directly. Saving sends the whole Model tagged with a "CycleEdit" save
 * process and requires the CRUD_AUTOCLAVE permission. Validation goes through an
 * AutoclaveValidator built from the two injected name validators.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IAutoclaveCycleEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveCycleEditViewModel : AddEditRecordViewModel<AutoclaveFullDTO>, IAutoclaveCycleEditViewModel
    {
        [ImportingConstructor]
        public AutoclaveCycleEditViewModel(IAutoclaveNameValidator autoclaveNameValidator, IAutoclaveExternalNameValidator autoclaveExternalNameValidator)
        {
            // The validator is built once per instance, and both injected name validators are
            // handed to it rather than kept as fields.
            Validator = new AutoclaveValidator(autoclaveNameValidator, autoclaveExternalNameValidator);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CRUD_AUTOCLAVE;
        }

        /// <summary>
        /// The changed event is published once the save response arrives, so subscribers receive
        /// the saved entity.
        /// </summary>
        protected override void DispatchSaveRequest(Action<AutoclaveFullDTO> onSaved)
        {
            // The save process tag is written onto the Model itself before dispatch, so it travels
            // to the server with the entity on every save from this view.
            Model.SaveProcess = "CycleEdit";

            DataService.DispatchRequest<SaveAutoclaveRequest, AutoclaveResponse>(new SaveAutoclaveRequest { Entity = Model }, response =>
            {
                    EventAggregator.GetEvent<AutoclaveChangedEvent>().Publish(response.Entity);
                    // The event is published before onSaved is invoked, so subscribers receive the
                    // saved entity ahead of the handling passed in by the caller.
                    onSaved(response.Entity);
            });
        }

        #region Public Properties

        public string Name
        {
            get { return Model.Name; }
            set
            {
                // Assigning an unchanged value raises no PropertyChanged, and Cycle uses the same
                // guard.
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }


        public int MaxCycleNumber
        {
            // This read-only value comes from the shared constant, so it never changes and raises
            // no notification.
            get { return Constants.MaxCycleNumber; }
        }

        public int Cycle
        {
            get { return Model.Cycle; }
            set
            {
                if (Model.Cycle != value)
                {
                    Model.Cycle = value;
                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        #endregion

        #region AddEditRecordViewModel<AutoclaveFullDTO> overrides

        protected override void CreateDefaultModel()
        {
            // A new record starts active and in service, on cycle 1, with empty name and code, at
            // the user's default site location.
            Model = new AutoclaveFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = String.Empty,
                OutOfService = false,
                UniqueCode = string.Empty,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Verify Cycle";

            DataService.DispatchRequest<GetAutoclaveRequest, AutoclaveResponse>(new GetAutoclaveRequest { EntityId = id }, response =>
            {
                // The fetched entity replaces the Model as a whole, and callback runs only after
                // that, so whatever it triggers sees the loaded autoclave.
                Model = response.Entity;

                callback();
            });
        }

        #endregion
    }
}
