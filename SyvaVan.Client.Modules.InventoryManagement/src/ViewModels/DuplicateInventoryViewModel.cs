/*
 * View model for the dialog that duplicates an inventory pack record, exported through MEF and
 * bound to a Prism view. Navigating for editing loads the source pack's duplication options from
 * the server into Model, and the bindable properties read and write through to that DTO with
 * change notification. Several setters also keep related options consistent: they clamp the copy
 * count and keep deleting the source and suffixing the source from both being on. The duplicate
 * command validates, then either opens a popup to collect patient numbers or GIAI codes, or
 * confirms directly. Popup results arrive through DuplicatePackReferenceListChangedEvent, and the
 * save sends DuplicatePackRequest and publishes the new pack ids.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive set to false, Prism removes the view from its region when it is navigated
    /// away from, so this instance is not reused for later navigations.
    /// </summary>
    [Export(typeof(IDuplicateInventoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DuplicateInventoryViewModel : AddEditRecordViewModel<PackDuplicateOptionsDTO>, IDuplicateInventoryViewModel
    {
        #region Fields

        /// <summary>
        /// Read both when loading, to pick visibility and defaults for GIAI auto-assignment, and in
        /// Duplicate, to choose which popup to open.
        /// </summary>
        private readonly ISettingsService _settingsService;

        private readonly DelegateCommand _duplicateCommand;

        private bool _isOriginalRecordOptionVisible;
        /// <summary>
        /// Assigned directly in OnNavigateToViewForEditing without notification, before the load
        /// callback reads it through IsAutoAssignGIAICodeVisible.
        /// </summary>
        private bool _isAutoAssignGIAICodeVisible;

        #endregion

        #region Validation Properties

        /// <summary>
        ///     Gets or sets the value for the description. View binds to this value to validate.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                // Every setter returns early on an unchanged value, so property changes raised by
                // the view are not echoed back to it.
                if (Model.Description == value)
                {
                    return;
                }

                Model.Description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public string NewUserCode
        {
            get { return Model.NewUserCode; }
            set
            {
                if (Model.NewUserCode == value)
                {
                    return;
                }

                Model.NewUserCode = value;
                RaisePropertyChanged(() => NewUserCode);
            }
        }

        /// <summary>
        /// Computed by the DTO and read-only here, so SuffixLength and AddSuffixToSource raise its
        /// notification themselves whenever they change.
        /// </summary>
        public int MaxCopies
        {
            get { return Model.MaxCopies; }
        }

        public int Copies
        {
            get { return Model.Copies; }
            set
            {
                if (Model.Copies == value)
                {
                    return;
                }

                Model.Copies = value;
                RaisePropertyChanged(() => Copies);
            }
        }

        public int SuffixLength
        {
            get { return Model.SuffixLength; }
            set
            {
                if (Model.SuffixLength == value)
                {
                    return;
                }

                Model.SuffixLength = value;
                RaisePropertyChanged(() => SuffixLength);
                RaisePropertyChanged(() => MaxCopies);

                // Keeps Copies within the new limit: if MaxCopies drops to 9 while Copies is 20,
                // Copies is set to 9 through its setter, which also notifies the view.
                Copies = Math.Min(Model.Copies, Model.MaxCopies);
            }
        }

        public bool IncludeSuffix
        {
            get { return Model.IncludeSuffix; }
            set
            {
                if (Model.IncludeSuffix == value)
                {
                    return;
                }

                Model.IncludeSuffix = value;
                RaisePropertyChanged(() => IncludeSuffix);
            }
        }

        public int SuffixStartNumber
        {
            get { return Model.SuffixStartNumber; }
            set
            {
                if (Model.SuffixStartNumber == value)
                {
                    return;
                }

                Model.SuffixStartNumber = value;
                RaisePropertyChanged(() => SuffixStartNumber);
            }
        }

        public bool AutoAssignGIAICode
        {
            get { return Model.AutoAssignGIAICode; }
            set
            {
                if (Model.AutoAssignGIAICode == value)
                {
                    return;
                }

                Model.AutoAssignGIAICode = value;
                RaisePropertyChanged(() => AutoAssignGIAICode);
            }
        }

        public bool DeleteSource
        {
            get { return Model.DeleteSource; }
            set
            {
                if (Model.DeleteSource == value)
                {
                    return;
                }

                Model.DeleteSource = value;
                RaisePropertyChanged(() => DeleteSource);

                // Deleting the source and suffixing the source exclude each other. Clearing the
                // other flag cannot loop, because each setter only clears its partner when its own
                // value becomes true.
                if (Model.DeleteSource)
                {
                    AddSuffixToSource = false;
                }
            }
        }

        public bool AddSuffixToSource
        {
            get { return Model.AddSuffixToSource; }
            set
            {
                if (Model.AddSuffixToSource == value)
                {
                    return;
                }

                // Once the source is confirmed to carry a suffix, the flag is forced false
                // whatever was requested. The notification below is still raised so that a bound
                // checkbox reverts.
                if (ConfirmedSourceHasSuffix)
                {
                    // Do not allow the user to add a suffix if already confirmed the existing source has a suffix
                    Model.AddSuffixToSource = false;
                }
                else
                {
                    Model.AddSuffixToSource = value;
                }

                RaisePropertyChanged(() => AddSuffixToSource);
                RaisePropertyChanged(() => MaxCopies);

                // Same clamp as in SuffixLength, since MaxCopies also depends on whether the
                // source takes a suffix.
                Copies = Math.Min(Model.Copies, Model.MaxCopies);

                if (Model.AddSuffixToSource)
                {
                    DeleteSource = false;
                }
            }
        }

        public bool IsOriginalRecordOptionVisible
        {
            get { return _isOriginalRecordOptionVisible; }
            set
            {
                if (_isOriginalRecordOptionVisible == value)
                {
                    return;
                }

                _isOriginalRecordOptionVisible = value;
                RaisePropertyChanged(() => IsOriginalRecordOptionVisible);
            }
        }

        public bool ConfirmedSourceHasSuffix
        {
            get { return Model.ConfirmedSourceHasSuffix; }
            set
            {
                if (Model.ConfirmedSourceHasSuffix == value)
                {
                    return;
                }

                Model.ConfirmedSourceHasSuffix = value;
                RaisePropertyChanged(() => ConfirmedSourceHasSuffix);

                // Confirming an existing suffix rules out adding another one, so the dependent
                // option is cleared through its setter.
                if (Model.ConfirmedSourceHasSuffix)
                {
                    AddSuffixToSource = false;
                }
            }
        }

        public string SourceSuffix
        {
            get
            {
                // Display text only; it is empty unless the DTO reports that a suffix was detected
                // on the source.
                if (Model.IsSourceSuffixDetected)
                {
                    return "(Suffix assumed to be " + Model.SourceSuffix + ")";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public bool IsSourceSuffixDetected
        {
            get { return Model.IsSourceSuffixDetected; }
        }

        public bool IsAutoAssignGIAICodeVisible
        {
            get { return _isAutoAssignGIAICodeVisible; }
            set
            {
                if (_isAutoAssignGIAICodeVisible == value)
                {
                    return;
                }

                _isAutoAssignGIAICodeVisible = value;
                RaisePropertyChanged(() => IsAutoAssignGIAICodeVisible);
            }
        }

        #endregion

        #region Duplication Mode Properties

        public bool IsPatientNumberDuplication
        {
            // Null-checked because bindings can read it before the load callback assigns Model.
            // Until then it is false, and IsStandardDuplication is true.
            get { return Model != null && Model.IsPatientNumberRequired; }
        }

        public bool IsStandardDuplication
        {
            get
            {
                return !IsPatientNumberDuplication;
            }
        }

        #endregion

        #region Command Properties

        public System.Windows.Input.ICommand DuplicateCommand
        {
            get { return _duplicateCommand; }
        }

        #endregion

        #region Constructor

        [ImportingConstructor]
        public DuplicateInventoryViewModel(ISettingsService settingsService, IDuplicatePackDescriptionLengthValidator descriptionLengthValidator)
        {
            _settingsService = settingsService;
            // The command has no can-execute predicate, so it is always enabled, and validation
            // happens inside Duplicate.
            _duplicateCommand = new DelegateCommand(Duplicate);
            // The validator combines the settings service with the injected description-length
            // check, and Validate below runs it against Model.
            Validator = new DuplicatePackValidator(settingsService, descriptionLengthValidator);
        }

        #endregion

        #region IDuplicateInventoryViewModel Members

        private void Duplicate()
        {
            // Builds a notification that starts with a header line and then lists each validation
            // error message on its own line.
            if (!IsValid)
            {
                var errors = Validate();
                var message = "Duplication request failed validation for the following reason(s):" + Environment.NewLine;
                foreach (var error in errors.Errors)
                {
                    message += error.ErrorMessage;
                    message += Environment.NewLine;
                }

                RaiseNotificationRequest("Error", message, () => { });
            }

            // Patient-number packs always go to the patient list popup. Trackable packs go to the
            // GIAI popup when either tracking setting is on and codes are not auto-assigned. Every
            // other pack is confirmed straight away. Both popups receive Model as the navigation
            // parameter.
            if (Model.IsPatientNumberRequired)
            {
                NavigateToView("PopupRegion", "DuplicateInventoryPatientListView", query: null, parameter: Model);
            }
            else
            {
                if (Model.IsTrackable && (_settingsService.GetBooleanSetting(SettingEnum.TrackAllGIAndItemLifecycles) || _settingsService.GetBooleanSetting(SettingEnum.RecordGIAndItemMovement)) && !Model.AutoAssignGIAICode)
                {
                    NavigateToView("PopupRegion", "DuplicateInventoryGIAIListView", query: null, parameter: Model);
                }
                else
                {
                    OnOptionsConfirmed(Model);
                }
            }
        }

        /// <summary>
        /// Reached directly from Duplicate or through the reference-list event raised by the
        /// popups. It replaces Model with the returned options and saves only if they pass
        /// validation; otherwise nothing happens.
        /// </summary>
        private void OnOptionsConfirmed(PackDuplicateOptionsDTO options)
        {
            Model = options;

            if (IsValid)
            {
                Save();
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Duplication always starts from an existing pack id, so the add-navigation path of
            // the base class is rejected.
            throw new InvalidOperationException();
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackDuplicateOptionsDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Duplicate Tray Set";
            _isAutoAssignGIAICodeVisible = _settingsService.GetBooleanSetting(SettingEnum.TrackAllGIAndItemLifecycles);

            var fromFunction = GetValueFromContext("FromFunction");
            var additionalInfo = GetValueFromContext("AdditionalInfo");
            // TryParse leaves 0 on failure, so SuffixStartNumber becomes the parsed value plus
            // one: "4" gives 5, while a missing value or "abc" gives 1.
            var suffixStartNumber = 0;
            if (!string.IsNullOrWhiteSpace(additionalInfo))
            {
                int.TryParse(additionalInfo, out suffixStartNumber);
            }

            DataService.DispatchRequest<GetPackForDuplicateRequest, PackForDuplicateResponse>(new GetPackForDuplicateRequest { EntityId = id }, response =>
            {
                // Model is replaced inside the asynchronous response, so every Model-backed
                // property set below applies to the loaded pack.
                Model = response.Entity;
                SuffixStartNumber = suffixStartNumber + 1;

                // Loan kit approval duplicates exactly one copy, flags the request as such, and
                // attaches the transfer point from the navigation context when one is given.
                // Guid.Parse throws if that value is not a valid Guid.
                if (fromFunction == "ApproveLoanKit")
                {
                    Model.Copies = 1;
                    Model.ApproveLoanKitDuplication = true;

                    var transferPointId = GetValueFromContext("TransferPointId");
                    if (!string.IsNullOrWhiteSpace(transferPointId))
                    {
                        Model.TransferPointId = Guid.Parse(transferPointId);
                    }

                    IsOriginalRecordOptionVisible = false;
                }
                else
                {
                    IsOriginalRecordOptionVisible = true;

                    if (!Model.IsPatientNumberRequired)
                    {
                        if (Model.IsTemplate)
                        {
                            Title = "Create Tray Sets From Template";
                        }

                        // Auto-assignment defaults on only when both GI tracking settings are
                        // enabled; IsAutoAssignGIAICodeVisible mirrors
                        // TrackAllGIAndItemLifecycles.
                        if (IsAutoAssignGIAICodeVisible && _settingsService.GetBooleanSetting(SettingEnum.RecordGIAndItemMovement))
                        {
                            AutoAssignGIAICode = true;
                        }
                        else
                        {
                            AutoAssignGIAICode = false;
                        }
                    }
                    else
                    {
                        // Patient-number packs are treated as implant sets, and their copies
                        // default to having no suffix.
                        Title = "Create Implant Sets From Template";
                        IncludeSuffix = false;
                    }
                }

                // Both mode properties derive from the newly assigned Model, so they are
                // re-announced before callback signals that loading has finished.
                RaisePropertyChanged(() => IsStandardDuplication);
                RaisePropertyChanged(() => IsPatientNumberDuplication);
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanDuplicateInventory;
        }

        protected override void DispatchSaveRequest(Action<PackDuplicateOptionsDTO> onSaved)
        {
            // The saved entity is passed to the base class callback first. The ids of the created
            // packs are then published so that other views can react.
            DataService.DispatchRequest<DuplicatePackRequest, DuplicatePackResponse>(new DuplicatePackRequest { Entity = Model }, response =>
            {
                onSaved(response.Entity);
                EventAggregator.GetEvent<PackDuplicateEvent>().Publish(response.PackIds.ToList());
            });
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // Passes no validator selector and names the rule set after ValidationLevel.System, so
            // only the rules in that set run.
            return Validator.Validate(Model, null, ValidationLevel.System.ToString());
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The subscription lasts only while the view is active and is removed on deactivation,
            // so popup results are not delivered to an inactive instance.
            EventAggregator.GetEvent<DuplicatePackReferenceListChangedEvent>().Subscribe(OnOptionsConfirmed);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<DuplicatePackReferenceListChangedEvent>().Unsubscribe(OnOptionsConfirmed);
        }

        #endregion
    }
}
