/*
 * Drives a bulk-edit form for item alerts: a message, cycle-based or date-based trigger options,
 * lock-on-read flags and one display flag per process stage, all gathered into an
 * AlertUpdateFullDTO. Almost every setter writes through to Model, raises change notifications and
 * calls CheckForChange. CheckForChange marks the form dirty when any field holds a value, and
 * CanSave uses that flag to enable saving. Save first rejects a mix of cycle and date options in
 * ValidateBeforeSave. DispatchSaveRequest asks the user for versioning details, folds the two lock
 * flags into one Model field and sends a SaveAlertUpdateRequest.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Client.Infrastructure.Interactivity;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism drop this view model from
    /// the region once it is navigated away from.
    /// </summary>
    [Export(typeof(IUpdateAlertViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class UpdateAlertViewModel : AddEditRecordViewModel<AlertUpdateFullDTO>, IUpdateAlertViewModel
    {
        /// <summary>
        /// Backs ResetCommand, which clears every option back to a blank DTO through ResetOptions.
        /// </summary>
        private readonly DelegateCommand _resetCommand;
        /// <summary>
        /// Set only by CheckForChange and cleared on navigation; CanSave requires it, so an
        /// untouched form cannot be saved.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// The two lock flags live here rather than on Model because the DTO has a single
        /// IsLockedWhenMsgRead; DispatchSaveRequest merges them just before sending.
        /// </summary>
        private bool? _isLockWhenMsgReadCycle;
        private bool? _isLockWhenMsgReadDate;

        public ICommand ResetCommand { get { return _resetCommand; } }

        /// <summary>
        /// Upper bound shown by the MessageLength counter.
        /// </summary>
        private const int _messageLength = 255;

        public UpdateAlertViewModel()
        {
            base.Validator = new AlertUpdateValidator();
            _resetCommand = new DelegateCommand(ResetOptions);
            // Created here rather than at its declaration at the end of the class, and it must
            // exist before Save can reach RaiseVersioningRequest.
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        public bool ShowStorageCabinetOptions
        {
            get { return AuthorizationService.IsStorageCabinetModuleLicenced; }
        }
        
        /// <summary>
        /// Remaining characters over the limit: a Message of "Hello" gives "250/255", a null
        /// Message gives "255/255", and a 300-character message gives "-45/255".
        /// </summary>
        public string MessageLength
        {
            get
            {
                if (Message != null)
                    return (_messageLength - Message.Length).ToString() + "/" + _messageLength.ToString();
                return _messageLength.ToString() + "/" + _messageLength.ToString();
            }
        }

        /// <summary>
        /// Changing the text also changes the counter, so both notifications are raised.
        /// </summary>
        public string Message
        {
            get { return Model.Message; }
            set
            {
                if (Model.Message != value)
                {
                    Model.Message = value;
                    RaisePropertyChanged(() => Message);
                    RaisePropertyChanged(() => MessageLength);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Like the setters that follow, it compares with the current Model value first, so
        /// assigning an equal value raises no notification and leaves dirtiness alone.
        /// </summary>
        public int? AlertCycle
        {
            get { return Model.AlertCycle; }
            set
            {
                if (Model.AlertCycle != value)
                {
                    Model.AlertCycle = value;
                    RaisePropertyChanged(() => AlertCycle);
                    CheckForChange();
                }
            }
        }
        public bool? IsRecurringEvent
        {
            get { return Model.IsRecurringEvent; }
            set
            {
                if (Model.IsRecurringEvent != value)
                {
                    Model.IsRecurringEvent = value;
                    RaisePropertyChanged(() => IsRecurringEvent);
                    CheckForChange();
                }
            }
        }
        /// <summary>
        /// Setting false clears FlagMessageExpiry; setting null or true leaves any expiry date in
        /// place.
        /// </summary>
        public bool? IsExpirable
        {
            get { return Model.IsExpirable; }
            set
            {
                if (Model.IsExpirable != value)
                {
                    Model.IsExpirable = value;
                    RaisePropertyChanged(() => IsExpirable);
                    // This cannot loop with the FlagMessageExpiry setter: clearing the date passes
                    // null, which never sets IsExpirable back to true.
                    if (value == false)
                        FlagMessageExpiry = null;
                    CheckForChange();
                }
            }

        }

        /// <summary>
        /// Choosing a date forces IsExpirable to true. That setter only clears the date on false,
        /// so the date just stored survives.
        /// </summary>
        public DateTime? FlagMessageExpiry
        {
            get { return Model.FlagMessageExpiry; }
            set
            {
                if (Model.FlagMessageExpiry != value)
                {
                    Model.FlagMessageExpiry = value;
                    RaisePropertyChanged(() => FlagMessageExpiry);

                    if (value.HasValue)
                        IsExpirable = true;

                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Cycle-side lock choice, counted in ValidateBeforeSave as a cycle option.
        /// </summary>
        public bool? IsLockedWhenMsgReadCycle
        {
            get { return _isLockWhenMsgReadCycle; }
            set
            {
                if (_isLockWhenMsgReadCycle != value)
                {
                    _isLockWhenMsgReadCycle = value;
                    RaisePropertyChanged(() => IsLockedWhenMsgReadCycle);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Date-side trigger. Together with IsLockedWhenMsgReadDate it makes up the date option
        /// group checked in ValidateBeforeSave.
        /// </summary>
        public DateTime? TriggerDate
        {
            get { return Model.TriggerDate; }
            set
            {
                if (Model.TriggerDate != value)
                {
                    Model.TriggerDate = value;
                    RaisePropertyChanged(() => TriggerDate);
                    CheckForChange();
                }
            }
        }
        /// <summary>
        /// Counts toward dirtiness but belongs to neither the cycle nor the date group, so it never
        /// causes the mixed-options error.
        /// </summary>
        public bool? IsActiveEvent
        {
            get { return Model.IsActiveEvent; }
            set
            {
                if (Model.IsActiveEvent != value)
                {
                    Model.IsActiveEvent = value;
                    RaisePropertyChanged(() => IsActiveEvent);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Date-side lock choice; in DispatchSaveRequest it is used only when the cycle-side lock
        /// is null.
        /// </summary>
        public bool? IsLockedWhenMsgReadDate
        {
            get { return _isLockWhenMsgReadDate; }
            set
            {
                if (_isLockWhenMsgReadDate != value)
                {
                    _isLockWhenMsgReadDate = value;
                    RaisePropertyChanged(() => IsLockedWhenMsgReadDate);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Fixed help text for the cycle options, built with the platform newline on each call.
        /// </summary>
        public string CycleNote
        {
            get
            {
                return "If an expiry date is set, the Alert will no longer be triggered after this date." + Environment.NewLine +
                       "If the lock option is selected, a recurring Alert will not lock the Item when triggered, but will lock the Item once it has expired." + Environment.NewLine +
                       "If the lock option is selected, a non-recurring Alert will lock the Item when it is triggered." + Environment.NewLine +
                       "A non-trackable Item can not be locked";
            }
        }

        /// <summary>
        /// Fixed help text for the date options.
        /// </summary>
        public string DateNote
        {
            get
            {
                return "The Alert will trigger the message on or after the date." + Environment.NewLine +
                       "If the lock option is selected, the Item will lock when the Alert is triggered." + Environment.NewLine +
                       "If no date is set and the existing Alert is currently Cycle based, it will remain Cycle based" + Environment.NewLine +
                       "A non-trackable Item can not be locked";
            }
        }
        
        /// <summary>
        /// The display flags from here on are each written straight to the matching Model field. A
        /// null value means untouched for CheckForChange, while false counts as a change.
        /// </summary>
        public bool? IsMsgDisplayedInDirtyArea 
        { 
            get { return Model.IsMsgDisplayedInDirtyArea; }
            set
            {
                if (Model.IsMsgDisplayedInDirtyArea != value)
                {
                    Model.IsMsgDisplayedInDirtyArea = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInDirtyArea);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInWasherLoad 
        {
            get { return Model.IsMsgDisplayedInWasherLoad; }
            set
            {
                if (Model.IsMsgDisplayedInWasherLoad != value)
                {
                    Model.IsMsgDisplayedInWasherLoad = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInWasherLoad);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInWasherUnload 
        {
            get { return Model.IsMsgDisplayedInWasherUnload; }
            set
            {
                if (Model.IsMsgDisplayedInWasherUnload != value)
                {
                    Model.IsMsgDisplayedInWasherUnload = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInWasherUnload);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInManualWash 
        {
            get { return Model.IsMsgDisplayedInManualWash; }
            set
            {
                if (Model.IsMsgDisplayedInManualWash != value)
                {
                    Model.IsMsgDisplayedInManualWash = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInManualWash);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInWashInspection 
        {
            get { return Model.IsMsgDisplayedInWashInspection; }
            set
            {
                if (Model.IsMsgDisplayedInWashInspection != value)
                {
                    Model.IsMsgDisplayedInWashInspection = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInWashInspection);
                    CheckForChange();
                }
            }
        }
        /// <summary>
        /// This flag and the following unload flag are the ones the view can gate on
        /// ShowStorageCabinetOptions.
        /// </summary>
        public bool? IsMsgDisplayedInStorageCabinetLoad 
        {
            get { return Model.IsMsgDisplayedInStorageCabinetLoad; }
            set
            {
                if (Model.IsMsgDisplayedInStorageCabinetLoad != value)
                {
                    Model.IsMsgDisplayedInStorageCabinetLoad = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInStorageCabinetLoad);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInStorageCabinetUnload 
        {
            get { return Model.IsMsgDisplayedInStorageCabinetUnload; }
            set
            {
                if (Model.IsMsgDisplayedInStorageCabinetUnload != value)
                {
                    Model.IsMsgDisplayedInStorageCabinetUnload = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInStorageCabinetUnload);
                    CheckForChange();
                }
            }
        }


        /// <summary>
        /// Same write-through pattern as the flags above.
        /// </summary>
        public bool? IsMsgDisplayedInPacking 
        {
            get { return Model.IsMsgDisplayedInPacking; }
            set
            {
                if (Model.IsMsgDisplayedInPacking != value)
                {
                    Model.IsMsgDisplayedInPacking = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInPacking);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInPackTimer 
        {
            get { return Model.IsMsgDisplayedInPackTimer; }
            set
            {
                if (Model.IsMsgDisplayedInPackTimer != value)
                {
                    Model.IsMsgDisplayedInPackTimer = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInPackTimer);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInIAPInspection 
        {
            get { return Model.IsMsgDisplayedInIAPInspection; }
            set
            {
                if (Model.IsMsgDisplayedInIAPInspection != value)
                {
                    Model.IsMsgDisplayedInIAPInspection = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInIAPInspection);
                    CheckForChange();
                }
            }
        }
        /// <summary>
        /// Same write-through pattern; it is checked by CheckForChange like every other display
        /// flag.
        /// </summary>
        public bool? IsMsgDisplayedInAutoClaveLoad 
        {
            get { return Model.IsMsgDisplayedInAutoClaveLoad; }
            set
            {
                if (Model.IsMsgDisplayedInAutoClaveLoad != value)
                {
                    Model.IsMsgDisplayedInAutoClaveLoad = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInAutoClaveLoad);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInAutoClaveUnload 
        {
            get { return Model.IsMsgDisplayedInAutoClaveUnload; }
            set
            {
                if (Model.IsMsgDisplayedInAutoClaveUnload != value)
                {
                    Model.IsMsgDisplayedInAutoClaveUnload = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInAutoClaveUnload);
                    CheckForChange();
                }
            }
        }
        public bool? IsMsgDisplayedInDespatch 
        {
            get { return Model.IsMsgDisplayedInDespatch; }
            set
            {
                if (Model.IsMsgDisplayedInDespatch != value)
                {
                    Model.IsMsgDisplayedInDespatch = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInDespatch);
                    CheckForChange();
                }
            }
        }
        /// <summary>
        /// The last display flag, and the last entry in the CheckForChange list.
        /// </summary>
        public bool? IsMsgDisplayedInTheatre 
        {
            get { return Model.IsMsgDisplayedInTheatre; }
            set
            {
                if (Model.IsMsgDisplayedInTheatre != value)
                {
                    Model.IsMsgDisplayedInTheatre = value;
                    RaisePropertyChanged(() => IsMsgDisplayedInTheatre);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Shows the versioning dialog with a VersioningViewModel built on an empty PackFullDTO.
        /// Cancelling returns without calling the callback, so no save request is sent. Otherwise
        /// the callback always runs with the Confirmed flag, and a declined version still saves
        /// with IsNewVersionRequired false.
        /// </summary>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            _confirmVersioningRequest.Raise(
                new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService)
                },
                confirmation =>
                {
                    if (confirmation.IsCancelProcess)
                        return;

                    if (confirmation.Confirmed)
                    {
                        // The content read back is the VersioningViewModel placed in the
                        // confirmation above; its change details are copied to Model only on
                        // confirmation.
                        var viewModel = confirmation.Content as VersioningViewModel;
                        Model.ChangeImplementedBy = viewModel.ChangeImplementedBy;
                        Model.ChangeReason = viewModel.ChangeReason;
                        Model.ChangeRequestedBy = viewModel.ChangeRequestedBy;
                    }
                    callback(confirmation.Confirmed);
                });
        }

        /// <summary>
        /// Works out which trigger groups are in use and stores the result on Model. The stored
        /// flags stay even when validation fails. Example: AlertCycle 5 with a TriggerDate set
        /// makes both flags true, so the user is notified and false is returned. With only
        /// IsActiveEvent set, both are false and the check passes.
        /// </summary>
        private bool ValidateBeforeSave()
        {

            Model.IsCycleTrigger = AlertCycle.HasValue || IsRecurringEvent.HasValue || IsExpirable.HasValue ||
                                    FlagMessageExpiry.HasValue || IsLockedWhenMsgReadCycle.HasValue;
            Model.IsDateTrigger = TriggerDate.HasValue || IsLockedWhenMsgReadDate.HasValue;

            if (Model.IsCycleTrigger && Model.IsDateTrigger)
            {
                RaiseNotificationRequest("Data Error", "You cannot set both Cycle and Date Options for Alerts");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces Model with a blank DTO that keeps only AlertIdWithPackDetailId, so the bulk
        /// update still targets the same records.
        /// </summary>
        private void ResetOptions()
        {
            Model = new AlertUpdateFullDTO { AlertIdWithPackDetailId = Model.AlertIdWithPackDetailId };
            // These fields are not on Model, so replacing the DTO does not clear them; their
            // setters do it and notify.
            IsLockedWhenMsgReadCycle = null;
            IsLockedWhenMsgReadDate = null;
            // Model was swapped without going through the setters; an empty property name tells
            // bindings to re-read every property.
            RaisePropertyChanged(string.Empty);
            // Recomputes dirtiness from the new values, which usually disables Save after a reset.
            CheckForChange();
        }

        /// <summary>
        /// Dirty means any option has been touched: a non-empty Message or any field that is not
        /// null. This includes a flag set to false or a zero cycle. Only null and empty text count
        /// as untouched.
        /// </summary>
        private void CheckForChange()
        {
            if (!string.IsNullOrEmpty(Message)
                || AlertCycle != null
                || IsRecurringEvent != null
                || IsExpirable != null
                || FlagMessageExpiry != null
                || IsActiveEvent != null
                || TriggerDate != null
                || IsLockedWhenMsgReadCycle != null
                || IsLockedWhenMsgReadDate != null
                || IsMsgDisplayedInDirtyArea != null
                || IsMsgDisplayedInWasherLoad != null
                || IsMsgDisplayedInWasherUnload != null
                || IsMsgDisplayedInManualWash != null
                || IsMsgDisplayedInWashInspection != null
                || IsMsgDisplayedInStorageCabinetLoad != null
                || IsMsgDisplayedInStorageCabinetUnload != null
                || IsMsgDisplayedInPacking != null
                || IsMsgDisplayedInPackTimer != null
                || IsMsgDisplayedInIAPInspection != null
                || IsMsgDisplayedInAutoClaveLoad != null
                || IsMsgDisplayedInAutoClaveUnload != null
                || IsMsgDisplayedInDespatch != null
                || IsMsgDisplayedInTheatre != null
                )
                _isDirty = true;
            else
                _isDirty = false;

            // Makes the save command re-query CanSave so the button follows the new dirty state.
            SaveCommandCanExecuteChanged();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clears dirtiness before loading so a freshly opened form starts with Save disabled.
            _isDirty = false;
            SaveCommandCanExecuteChanged();

            Title = "Bulk Update to Item Alerts";
            base.OnNavigatedToView(navigationContext, callback);
            // Loads the data handed over by the navigating view. None of this class's setters run
            // here, so loaded values alone do not make the form dirty.
            Model = GetDataFromRegionContext<AlertUpdateFullDTO>();
        }

        /// <summary>
        /// Blank DTO whose options start unset.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new AlertUpdateFullDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        /// <summary>
        /// Saving this bulk alert update needs the preference maintenance permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.PREFERENCEMAINTENANCE;
        }

        /// <summary>
        /// Both this form's dirty flag and the base class's own conditions must hold.
        /// </summary>
        public override bool CanSave()
        {
            return _isDirty && base.CanSave();
        }

        /// <summary>
        /// A failed trigger check has already shown its notification, so the base save is skipped
        /// silently.
        /// </summary>
        public override void Save()
        {
            if (ValidateBeforeSave())
                base.Save();
        }

        /// <summary>
        /// Runs only after the versioning dialog returns without cancelling; newVersionRequired is
        /// the dialog's Confirmed flag.
        /// </summary>
        protected override void DispatchSaveRequest(Action<AlertUpdateFullDTO> onSaved)
        {
            RaiseVersioningRequest(newVersionRequired =>
                {
                    Model.IsNewVersionRequired = newVersionRequired;

                    // The cycle-side lock wins. For example, cycle null with date true sends true,
                    // and cycle false with date true sends false. If both are null, Model keeps
                    // whatever IsLockedWhenMsgRead it already had.
                    if (_isLockWhenMsgReadCycle != null)
                        Model.IsLockedWhenMsgRead = _isLockWhenMsgReadCycle;
                    else if (_isLockWhenMsgReadDate != null)
                        Model.IsLockedWhenMsgRead = _isLockWhenMsgReadDate;

                    DataService.DispatchRequest<SaveAlertUpdateRequest, EmptyResponse>(new SaveAlertUpdateRequest
                    {
                        UpdateAlerts = Model
                    }, response =>
                    {
                        // The response body is empty and is not read; the caller receives a new
                        // blank DTO rather than the saved data.
                        onSaved(new AlertUpdateFullDTO());
                    });
                });

        }

        /// <summary>
        /// Raised by RaiseVersioningRequest; the view listens through ConfirmVersioningRequest to
        /// show the versioning dialog.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        public IInteractionRequest ConfirmVersioningRequest { get { return _confirmVersioningRequest; } }
    }
}
