/*
 * Add/edit popup for an offsite store location that belongs to a transfer point. On navigation it
 * reads the TransferPointId query parameter before handing over to the base, so that
 * CreateDefaultModel can stamp a new model with that id. In edit mode it loads the entity by id,
 * replaces Model, invokes the callback and then notifies every binding. Saving sends Model in a
 * save request and passes the returned entity to onSaved; the permission checked depends on
 * IsEditing.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Validation.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferStoreAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TransferStoreAddEditViewModel : AddEditRecordViewModel<OffsiteStoreLocationDTO>, ITransferStoreAddEditViewModel
    {
        private Guid _transferPointId;

        [ImportingConstructor]
        public TransferStoreAddEditViewModel(IOffsiteStoreLocationUniqueValidator offsiteStoreLocationUniqueValidator)
        {
            // The validator wraps the injected uniqueness checker, so validation of the model
            // includes that check.
            Validator = new OffsiteStoreLocationValidator(offsiteStoreLocationUniqueValidator);
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Reset first so that a missing or blank parameter leaves Guid.Empty rather than an
            // earlier value; a present but malformed value makes Guid.Parse throw a
            // FormatException.
            _transferPointId = Guid.Empty;
            if (!string.IsNullOrWhiteSpace(navigationContext.Parameters["TransferPointId"]))
            {
                _transferPointId = Guid.Parse(navigationContext.Parameters["TransferPointId"]);
            }
            // The id is captured before the base call, so CreateDefaultModel, which reads it, sees
            // the current value if it runs during this call.
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Store Location";
        }

        protected override void CreateDefaultModel()
        {
            Model = new OffsiteStoreLocationDTO { TransferPointId = _transferPointId };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Store Location";
            DataService
                .DispatchRequest<GetOffsiteStoreLocationRequest, OffsiteStoreLocationResponse>(
                    new GetOffsiteStoreLocationRequest { EntityId = id },
                    response =>
                    {
                        Model = response.Entity;
                        callback.Invoke();

                        // An empty property name signals that all properties changed, so
                        // Description and every other binding re-read from the newly loaded Model.
                        RaisePropertyChanged(string.Empty);
                    });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // For example, saving an existing location checks TransferStoreLocationEdit, while
            // saving a new one checks TransferStoreLocationAdd.
            return IsEditing ? PermissionEnum.TransferStoreLocationEdit : PermissionEnum.TransferStoreLocationAdd;
        }

        protected override void DispatchSaveRequest(Action<OffsiteStoreLocationDTO> onSaved)
        {
            DataService
                .DispatchRequest<SaveOffsiteStoreLocationRequest, OffsiteStoreLocationResponse>(
                    new SaveOffsiteStoreLocationRequest { Entity = Model },
                    response => onSaved.Invoke(response.Entity));
        }
    }
}
