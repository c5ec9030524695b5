/*
 * Lets a user reset a washer's cycle counter through an edit form. Opening an existing washer
 * fetches it and records its current cycle as the original value. It then sets the cycle to 1,
 * zeroes the previous cycle and flags the record as a cycle reset. Saving validates the model with
 * a washer validator, tags the request as a cycle-reset save and sends it. It then publishes the
 * entity the server returned as a washer-changed event so that other subscribers see the new
 * state.
 */
namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using Common;
    using Common.Enums;
    using Common.Requests.Washer;
    using Common.Responses.Washer;
    using Common.TransferObjects.Washer;
    using Common.Validation;
    using Common.Validation.Washer;
    using Common.Validation.Washer.CustomValidation;
    using FluentValidation;
    using FluentValidation.Results;
    using Infrastructure.Events;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism.Regions;
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Represents the view model for the washer cycle reset edit form.
    /// </summary>
    [Export(typeof(IWasherCycleResetEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherCycleResetEditViewModel :
        AddEditRecordViewModel<WasherFullDTO>,
        IWasherCycleResetEditViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WasherCycleResetEditViewModel"/> class.
        /// </summary>
        /// <param name="washerNameValidator">The washer name validator, represented by an instance of
        /// <see cref="IWasherNameValidator"/>.</param>
        /// <param name="washerExternalNameValidator">The washer external name validator, represented by an instance of
        /// <see cref="IWasherExternalNameValidator"/>.</param>
        [ImportingConstructor]
        public WasherCycleResetEditViewModel(
            IWasherNameValidator washerNameValidator,
            IWasherExternalNameValidator washerExternalNameValidator)
        {
            // One validator is built here and reused by every Validate call; it combines the
            // general washer rules with the injected name and external-name uniqueness checks.
            this.Validator = new WasherValidator(this.SettingService, washerNameValidator, washerExternalNameValidator);
        }

        #region AddEditRecordViewModel Overrides

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.WasherCycleReset;
        }

        protected override void DispatchSaveRequest(Action<WasherFullDTO> onSaved)
        {
            // The save request carries this marker on every save from this form, so the request
            // identifies the save as a cycle reset.
            this.Model.SaveProcess = "CycleReset";

            // The callback receives the entity from the server response, not the local Model, so
            // OnSaved works with whatever state the server sent back.
            this.DataService.DispatchRequest<SaveWasherRequest, WasherResponse>(
                new SaveWasherRequest { Entity = this.Model },
                response => onSaved(response.Entity));
        }

        protected override void OnSaved(WasherFullDTO entity)
        {
            // The base handling runs before the event is published, and the event carries the
            // entity the server returned.
            base.OnSaved(entity);

            this.EventAggregator.GetEvent<WasherChangedEvent>().Publish(entity);
        }

        #endregion AddEditRecordViewModel Overrides

        #region Properties

        /// <summary>
        /// Gets or sets the name of the washer.
        /// </summary>
        /// <value>
        /// The name of the washer.
        /// </value>
        public string Name
        {
            get => Model.Name;
            set
            {
                // Comparing first means PropertyChanged is raised only on a real change, so
                // rebinding the same text does not notify again.
                if (Model.Name != value)
                {
                    Model.Name = value;

                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Gets the maximum cycle number.
        /// </summary>
        public int MaxCycleNumber => Constants.MaxCycleNumber;

        /// <summary>
        /// Gets or sets the cycle.
        /// </summary>
        /// <value>
        /// The cycle.
        /// </value>
        public int Cycle
        {
            get => Model.Cycle;
            set
            {
                // As with Name, the property notifies only when the value differs, so setting 1
                // when the cycle is already 1 raises nothing.
                if (Model.Cycle != value)
                {
                    Model.Cycle = value;

                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        #endregion Properties

        #region AddEditRecordViewModel Overrides

        protected override void CreateDefaultModel()
        {
            // The create-mode default starts a new washer at cycle 1 and already flags it as
            // reset, with the site taken from the current user's default site location.
            Model = new WasherFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = string.Empty,
                IsTunnel = false,
                OutOfService = false,
                NoOfProcessingChambers = 0,
                QueueLength = 0,
                UniqueCode = string.Empty,
                IsCycleNumberReset = true,
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId,
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Reset Washer Cycle";

            this.DataService.DispatchRequest<GetWasherRequest, WasherResponse>(
                new GetWasherRequest { EntityId = id },
                response =>
                {
                    // The fetched entity replaces Model before the changes below, because each of
                    // them writes to this new instance.
                    this.Model = response.Entity;
                    // This must run before Cycle is overwritten. For example, a washer loaded at
                    // cycle 57 keeps 57 as OriginalCycleNumber while Cycle becomes 1.
                    this.Model.OriginalCycleNumber = this.Model.Cycle;
                    // The value is set through the property rather than the model so that the
                    // bound view is notified of the new cycle.
                    this.Cycle = 1;
                    this.Model.PreviousCycle = 0;
                    this.Model.IsCycleNumberReset = true;
                    // The callback is invoked only after the model has been fully prepared, so the
                    // form never shows the unadjusted cycle.
                    callback();
                });
        }

        protected override ValidationResult Validate()
        {
            // Passing a null selector with a rule-set name runs the rules in the set named by
            // ValidationLevel.All against the whole model.
            return this.Validator.Validate(this.Model, (FluentValidation.Internal.IValidatorSelector)null, ValidationLevel.All.ToString());
        }

        #endregion AddEditRecordViewModel Overrides
    }
}
