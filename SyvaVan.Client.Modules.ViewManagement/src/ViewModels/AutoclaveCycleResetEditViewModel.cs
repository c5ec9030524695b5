/*
 * Edits an autoclave record in order to reset its cycle counter. Opening the view for editing
 * fetches the autoclave by id, stores its current cycle in OriginalCycleNumber, and then forces
 * the cycle back to 1. Saving sends the whole model as a SaveAutoclaveRequest marked "CycleReset".
 * When the saved entity comes back, the base OnSaved runs and then an AutoclaveChangedEvent is
 * published with that entity. Validation uses an AutoclaveValidator built from the two injected
 * name validators.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Regions;

using FluentValidation;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false has Prism drop the view from its region on navigation away, so each reset
    /// works on a fresh instance and model.
    /// </summary>
    [Export(typeof (IAutoclaveCycleResetEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveCycleResetEditViewModel
        : AddEditRecordViewModel<AutoclaveFullDTO>, IAutoclaveCycleResetEditViewModel
    {
        [ImportingConstructor]
        public AutoclaveCycleResetEditViewModel( IAutoclaveNameValidator autoclaveNameValidator
            , IAutoclaveExternalNameValidator autoclaveExternalNameValidator)
        {
            Validator = new AutoclaveValidator(autoclaveNameValidator, autoclaveExternalNameValidator);
        }

        /// <summary>
        /// This is the same permission that the management list checks before it enables its reset
        /// command.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.UpdateAutoclaveCycleAutoclaveSettings;
        }

        protected override void DispatchSaveRequest(Action<AutoclaveFullDTO> onSaved)
        {
            // The reset marker is written on every save, just before dispatch, so the request
            // always carries it whatever was edited.
            Model.SaveProcess = "CycleReset";
            // onSaved receives the entity returned in the response, not the local Model.
            DataService.DispatchRequest<SaveAutoclaveRequest, AutoclaveResponse>
                ( new SaveAutoclaveRequest { Entity = Model }
                , response => onSaved(response.Entity));
        }
        protected override void OnSaved(AutoclaveFullDTO entity)
        {
            base.OnSaved(entity);

            // The event is published after the base save handling, carrying the entity from the
            // server response.
            EventAggregator.GetEvent<AutoclaveChangedEvent>().Publish(entity);
        }

        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                // The equality guard stops PropertyChanged from firing when the bound value is
                // unchanged.
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// This is read-only and comes from the shared Constants, so the view can bind a cycle
        /// upper bound without touching the model.
        /// </summary>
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

        /// <summary>
        /// This is the model for a new record. It is already flagged as reset at cycle 1 and is
        /// placed at the user's default site.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new AutoclaveFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = string.Empty,
                OutOfService = false,
                UniqueCode = string.Empty,
                IsCycleNumberReset = true,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
            };
        }


        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Reset Autoclave Cycle";

            DataService.DispatchRequest<GetAutoclaveRequest, AutoclaveResponse>
                (new GetAutoclaveRequest { EntityId = id },
                response =>
                {
                    // The steps must run in this order. OriginalCycleNumber has to be captured
                    // before Cycle = 1 overwrites it. For example, an autoclave at cycle 250 ends
                    // with OriginalCycleNumber 250 and Cycle 1.
                    Model = response.Entity;
                    Model.OriginalCycleNumber = Model.Cycle;
                    // Cycle is set through the property rather than on Model, so the view is
                    // notified of the new value.
                    Cycle = 1;
                    
                    Model.PreviousCycle = 0;
                    Model.IsCycleNumberReset = true;

                    // The caller's callback runs only after the model has been loaded and reset.
                    callback();
                });
        }
    }
}
