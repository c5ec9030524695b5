/*
 * View model behind the add/edit screen for a scan value modifier record, a prefix and suffix with
 * an auto-enter flag. Each bound property reads and writes the current Model directly. Changing
 * Prefix or Suffix rebuilds ExampleScanValue, a preview built by wrapping a fixed sample between
 * them. Adding starts from CreateDefaultModel. Editing loads the record through DataService,
 * rebuilds the preview, then signals the caller. Saving validates with the injected duplicate
 * validator and hands the returned entity to the caller.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;
using SyvaVan.Common.Validation.Core;
using FluentValidation.Results;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; with KeepAlive false, Prism drops the instance
    /// from the region when the user navigates away, so each visit gets a fresh view model.
    /// </summary>
    [Export(typeof(IScanValueModifierAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ScanValueModifierAddEditViewModel : AddEditRecordViewModel<ScanValueModifierFullDTO>, IScanValueModifierAddEditViewModel
    {
        #region Fields

        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Fixed sample that the preview wraps; new records also start with it as their preview.
        /// </summary>
        private const string _exampleScanValue = "1099999";

        #endregion

        #region Constructors

        [ImportingConstructor]
        public ScanValueModifierAddEditViewModel(IScanValueModifierDuplicateValidator duplicateValidator,
                ISettingsService settingsService)
        {
            _settingsService = settingsService;
            
            // Validate(), which IsValid uses, runs this validator, so it must be set before any
            // save is attempted.
            this.Validator = new ScanValueModifierValidator(duplicateValidator);
        }

        #endregion

        #region Properties

        public string Prefix
        {
            get
            {
                return this.Model.Prefix;
            }
            set
            {
                // Skipping equal values avoids needless change notifications and preview rebuilds
                // when the binding writes back the same text.
                if (this.Model.Prefix != value)
                {
                    this.Model.Prefix = value;
                    this.RaisePropertyChanged(() => this.Prefix);

                    // Example: Prefix "A" with Suffix "Z" gives the preview "A" +
                    // _exampleScanValue + "Z".
                    SetExampleScanValue();
                }
            }
        }

        public string Suffix
        {
            get
            {
                return this.Model.Suffix;
            }
            set
            {
                if (this.Model.Suffix != value)
                {
                    this.Model.Suffix = value;
                    this.RaisePropertyChanged(() => this.Suffix);

                    // Same rebuild as for Prefix, so the preview always reflects both ends after
                    // either one changes.
                    SetExampleScanValue();
                }
            }
        }

        public bool IsAutoEnter
        {
            get
            {
                return this.Model.IsAutoEnter;
            }
            set
            {
                if (this.Model.IsAutoEnter != value)
                {
                    this.Model.IsAutoEnter = value;
                    this.RaisePropertyChanged(() => this.IsAutoEnter);
                }
            }
        }

        /// <summary>
        /// Kept on Model as well as shown, so the preview travels with the entity on save.
        /// </summary>
        public string ExampleScanValue
        {
            get
            {
                return this.Model.ExampleScanValue;
            }
            set
            {
                if (this.Model.ExampleScanValue != value)
                {
                    this.Model.ExampleScanValue = value;
                    this.RaisePropertyChanged(() => this.ExampleScanValue);
                }
            }
        }

        #endregion

        #region Functions

        private void SetExampleScanValue()
        {
            // C# concatenation treats a null prefix or suffix as empty, so with neither set the
            // preview is just the sample.
            this.ExampleScanValue = this.Model.Prefix + _exampleScanValue + this.Model.Suffix;
        }
        #region Events
        protected override void OnNavigateToViewForAdding()
        {
            // The base runs first so this title replaces whatever the base sets.
            base.OnNavigateToViewForAdding();
            this.Title = "Assign Scan Value Modifier";
        }

        /// <summary>
        /// New records start active, at the user's default site, with a preview that holds only the
        /// sample.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            ScanValueModifierFullDTO model = new ScanValueModifierFullDTO()
            {
                IsActive = true,
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId,
                ExampleScanValue = _exampleScanValue
            };
            
            this.Model = model;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Item Group";

            var request = new GetScanValueModifierRequest() { EntityId = id };

            // The load is asynchronous: Model is replaced, and callback runs, only once the
            // response arrives.
            this.DataService.DispatchRequest<GetScanValueModifierRequest, ScanValueModifierResponse>(request, response =>
            {
                this.Model = response.Entity;
                // Assigning Model bypasses the Prefix and Suffix setters, so the preview has to be
                // rebuilt here from the loaded values.
                SetExampleScanValue();

                callback.Invoke();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AdminScanValueModifierEdit;
        }

        public override bool IsValid
        {
            get
            {
                ValidationResult results = this.Validate();

                // A null result is treated the same as a passing one.
                if (results == null || results.IsValid)
                    return true;
                // Each ExampleScanValue failure raises its own notification; other failures still
                // make this return false but show no message here.
                foreach (ValidationFailure failure in results.Errors)
                {
                    switch (failure.PropertyName)
                    {
                        case "ExampleScanValue":
                            {
                                this.RaiseNotificationRequest("Error", failure.ErrorMessage);
                                break;
                            }
                    }
                }
                return false;
            }
        }

        protected override void DispatchSaveRequest(Action<ScanValueModifierFullDTO> onSaved)
        {
            // Model is sent as it stands; onSaved receives the entity from the response, not the
            // local copy.
            var request = new SaveScanValueModifierRequest() { Entity = this.Model };

            this.DataService.DispatchRequest<SaveScanValueModifierRequest, ScanValueModifierResponse>(request, response =>
            {
                onSaved.Invoke(response.Entity);
            });
        }
        #endregion

        #endregion
    }
}
