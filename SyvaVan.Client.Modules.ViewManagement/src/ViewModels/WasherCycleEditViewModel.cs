/*
 * Edits the name and cycle count of an existing washer in a popup titled "Verify Cycle". The
 * washer is fetched by id into the Model, and the Name and Cycle properties write through to it.
 * Saving sends the whole Model tagged "CycleEdit" under the CRUD_WASHER permission. When OnSaved
 * is called with the saved entity, a WasherChangedEvent is published. Validation runs only the
 * "Global" rule set of a WasherValidator.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;
using FluentValidation;
using FluentValidation.Results;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IWasherCycleEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public class WasherCycleEditViewModel : AddEditRecordViewModel<WasherFullDTO>, IWasherCycleEditViewModel
    {
        [ImportingConstructor]
        public WasherCycleEditViewModel(IWasherNameValidator washerNameValidator, IWasherExternalNameValidator washerExternalNameValidator)
        {
            // Besides the two name validators, the validator receives the base view model's
            // SettingService, which is read at construction time.
            Validator = new WasherValidator(SettingService, washerNameValidator, washerExternalNameValidator);
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CRUD_WASHER;
        }

        protected override void DispatchSaveRequest(Action<WasherFullDTO> onSaved)
        {
            // Tagging the Model before dispatch sends the save process to the server together with
            // the entity.
            Model.SaveProcess = "CycleEdit"; 
            DataService.DispatchRequest<SaveWasherRequest, WasherResponse>(new SaveWasherRequest { Entity = Model }, response =>
            {
                    // The changed event is not raised in this callback but in OnSaved.
                    onSaved(response.Entity);
            });
        }

        protected override void OnSaved(WasherFullDTO entity)
        {
            base.OnSaved(entity);

            // The event is published after base.OnSaved, carrying the entity that the save
            // response returned.
            EventAggregator.GetEvent<WasherChangedEvent>().Publish(entity);
        }

        #region Public Properties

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


        public int MaxCycleNumber
        {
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

        #region AddEditRecordViewModel<WasherFullDTO> overrides

        protected override void CreateDefaultModel()
        {
            // A new washer starts active and in service, not a tunnel, on cycle 1, with zero
            // processing chambers and queue length, at the user's default site location.
            Model = new WasherFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = String.Empty,
                IsTunnel = false,
                OutOfService = false,
                NoOfProcessingChambers = 0,
                QueueLength = 0,
                UniqueCode = string.Empty,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Verify Cycle";

            DataService.DispatchRequest<GetWasherRequest, WasherResponse>(new GetWasherRequest { EntityId = id }, response =>
            {
                // The callback runs only after the fetched washer has replaced the Model.
                Model = response.Entity;

                callback();
            });
        }

        protected override ValidationResult Validate()
        {
            // Only rules in the rule set named "Global" (the enum member's name) are checked.
            // Rules outside any named set are not run by this call.
            return Validator.Validate(Model, ruleSet: ValidationLevel.Global.ToString()); ;
        }

        #endregion
    }
}
