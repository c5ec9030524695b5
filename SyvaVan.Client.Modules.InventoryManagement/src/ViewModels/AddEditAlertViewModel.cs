/*
 * Backs the add and edit screen for a pack alert (PackAlertDTO). Most bindable properties read and
 * write straight through to Model and raise change notifications. Cycle versus date triggering is
 * one Model flag seen through two opposite properties, and changing it recomputes the lock label
 * and note and either defaults or zeroes the cycle fields. On navigation, values from the context
 * (owner site, multi-update mode, pack lot number) decide whether saving is allowed, whether next
 * cycles are shown and where the first alert lot starts. Editing works on the object returned by
 * child.Clone(), and selecting any display location sets IsAlertChecked.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, and the region does not keep this instance alive once
    /// navigation moves away from it.
    /// </summary>
    [Export(typeof(IAddEditAlertViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddEditAlertViewModel : AddEditChildViewModel<PackAlertDTO>, IAddEditAlertViewModel
    {
        #region Fields

        /// <summary>
        /// Used as the occurrence of a new model, and when switching to cycle triggering finds an
        /// occurrence of 0.
        /// </summary>
        private const int _defaultFlagOccurence = 1;
        /// <summary>
        /// Combined with the base result in CanSave; it is cleared during navigation when the owner
        /// site text is "False" or the alert is a system alert.
        /// </summary>
        private bool _isSaveAllowed;
        /// <summary>
        /// Assigned directly in OnNavigatedToView and in the IsRecurringEvent setter, and through
        /// the IsNextCycleVisible property elsewhere.
        /// </summary>
        private bool _isNextCycleVisible;
        /// <summary>
        /// Holds the pack's current lot number, parsed from the "PackLotNumber" navigation value.
        /// </summary>
        private int _packCurrentLot;
        /// <summary>
        /// Lower bound for the first alert lot. It is the current lot, or the model's existing
        /// first cycle when that is lower.
        /// </summary>
        private int _firstFlagMinimumValue;
        private bool _isAlertChecked;
        /// <summary>
        /// Either "Lock When Read" or "Lock When Expired", as chosen by SetLockLabel.
        /// </summary>
        private string _isLockedLabel;
        /// <summary>
        /// Maximum message length shown in the remaining-characters counter.
        /// </summary>
        private const int _messageLength = 255;
        /// <summary>
        /// Parsed from the "MultiUpdateMode" navigation value; when true, LockNote adds an extra
        /// sentence about lot numbers.
        /// </summary>
        private bool _isMultiUpdateMode;

        #endregion

        #region Commands

        /// <summary>
        /// Opens the next-cycles popup for the current model.
        /// </summary>
        private readonly DelegateCommand _viewNextCyclesCommand;

        /// <summary>
        /// Command
        /// </summary>
        public System.Windows.Input.ICommand ViewNextCyclesCommand { get { return _viewNextCyclesCommand; } }

        #endregion

        public AddEditAlertViewModel()
        {
            // Validation rules for the alert come from PackAlertValidator.
            Validator = new PackAlertValidator();

            _viewNextCyclesCommand = new DelegateCommand(ViewNextCycles);
        }

        #region Properties

        /// <summary>
        /// The storage cabinet display options are shown only when that module is licensed.
        /// </summary>
        public bool ShowStorageCabinetOptions { get { return AuthorizationService.IsStorageCabinetModuleLicenced; } }

        public string FlagMessageLength
        {
            // Counts down from the limit: a 55-character message gives "Remaining characters:
            // 200/255", and a null message gives "255/255".
            get { return FlagMessage != null ? "Remaining characters: " + (_messageLength - FlagMessage.Length) + "/" + _messageLength : "Remaining characters: " + _messageLength + "/" + _messageLength; }
        }

        /// <summary>
        /// IsCycleTrigger and IsDateTrigger are two opposite views of Model.IsCycleTrigger. Each
        /// setter raises both notifications so a bound pair of options stays consistent.
        /// </summary>
        public bool IsCycleTrigger
        {
            get { return Model.IsCycleTrigger; }
            set
            {
                if (Model.IsCycleTrigger != value)
                {
                    Model.IsCycleTrigger = value;
                    RaisePropertyChanged(() => IsCycleTrigger);
                    RaisePropertyChanged(() => IsDateTrigger);
                    // The label and note are recomputed before the cycle fields are defaulted or
                    // cleared for the new mode.
                    SetLockLabel();
                    SetFlagCycle();
                }
            }
        }

        public bool IsDateTrigger
        {
            get { return !Model.IsCycleTrigger; }
            set
            {
                // Date triggering means the cycle flag is false. For example, setting
                // IsDateTrigger to true while Model.IsCycleTrigger is already false changes
                // nothing.
                if (Model.IsCycleTrigger != !value)
                {
                    Model.IsCycleTrigger = !value;
                    RaisePropertyChanged(() => IsCycleTrigger);
                    RaisePropertyChanged(() => IsDateTrigger);
                    SetLockLabel();
                    SetFlagCycle();
                }
            }
        }

        public string FlagMessage
        {
            get { return Model.FlagMessage; }
            set
            {
                if (Model.FlagMessage != value)
                {
                    Model.FlagMessage = value;
                    RaisePropertyChanged(() => FlagMessage);
                    // The counter text is derived from the message, so it must be refreshed
                    // together with it.
                    RaisePropertyChanged(() => FlagMessageLength);
                }
            }
        }

        public int? FlagFirstCycle
        {
            get { return Model.FlagFirstCycle; }
            set
            {
                if (Model.FlagFirstCycle != value)
                {
                    Model.FlagFirstCycle = value;

                    RaisePropertyChanged(() => FlagFirstCycle);
                }
            }
        }

        public int? FlagNextCycle
        {
            get { return Model.FlagNextCycle; }
            set
            {
                if (Model.FlagNextCycle != value)
                {
                    Model.FlagNextCycle = value;

                    RaisePropertyChanged(() => FlagNextCycle);
                }
            }
        }

        public int? FlagOccurence
        {
            get { return Model.FlagOccurence; }
            set
            {
                if (Model.FlagOccurence != value)
                {
                    Model.FlagOccurence = value;

                    RaisePropertyChanged(() => FlagOccurence);
                }
            }
        }

        public bool IsRecurringEvent
        {
            get { return Model.IsRecurringEvent; }
            set
            {
                if (Model.IsRecurringEvent != value)
                {
                    Model.IsRecurringEvent = value;
                    // Next cycles are shown only for a recurring alert whose first cycle is below
                    // the current lot. For example, lot 12 with first cycle 10 gives true, while a
                    // null first cycle makes the comparison false.
                    _isNextCycleVisible = Model != null && _packCurrentLot > Model.FlagFirstCycle && Model.IsRecurringEvent ? true : false;
                    RaisePropertyChanged(() => IsRecurringEvent);
                    // The lock label changes between read and expired depending on whether the
                    // alert recurs.
                    SetLockLabel();
                }
            }
        }

        public bool IsExpirable
        {
            get { return Model.IsExpirable; }
            set
            {
                if (Model.IsExpirable != value)
                {
                    Model.IsExpirable = value;
                    RaisePropertyChanged(() => IsExpirable);

                    // Clearing the expiry through the property, not through Model, also raises its
                    // change notification.
                    if (!Model.IsExpirable)
                    {
                        FlagMessageExpiry = null;
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one display location is selected. It is recomputed by CheckOneChecked
        /// and is not stored on Model.
        /// </summary>
        public bool IsAlertChecked
        {
            get {return _isAlertChecked; }
            set
            {
                if (_isAlertChecked != value)
                {
                    _isAlertChecked = value;
                    RaisePropertyChanged(() => IsAlertChecked);
                }
            }
        }

        public DateTime? FlagMessageExpiry
        {
            get { return Model.FlagMessageExpiry; }
            set
            {
                if (Model.FlagMessageExpiry != value)
                {
                    Model.FlagMessageExpiry = value;

                    RaisePropertyChanged(() => FlagMessageExpiry);
                }
            }
        }

        public DateTime? TriggerDate
        {
            get { return Model.TriggerDate; }
            set
            {
                if (Model.TriggerDate != value)
                {
                    Model.TriggerDate = value;

                    RaisePropertyChanged(() => TriggerDate);
                }
            }
        }

        public bool IsActiveEvent
        {
            get { return Model.IsActiveEvent; }
            set
            {
                if (Model.IsActiveEvent != value)
                {
                    Model.IsActiveEvent = value;
                    RaisePropertyChanged(() => IsActiveEvent);
                }
            }
        }

        public bool IsLockedWhenMsgRead
        {
            get { return Model.IsLockedWhenMsgRead; }
            set
            {
                if (Model.IsLockedWhenMsgRead != value)
                {
                    Model.IsLockedWhenMsgRead = value;
                    RaisePropertyChanged(() => IsLockedWhenMsgRead);
                }
            }
        }

        public string IsLockedLabel
        {
            get { return _isLockedLabel; }
            set
            {
                if (_isLockedLabel != value)
                {
                    _isLockedLabel = value;
                    RaisePropertyChanged(() => IsLockedLabel);
                    // LockNote depends on the same state as the label, so it is refreshed with it.
                    RaisePropertyChanged(() => LockNote);
                }
            }
        }

        /// <summary>
        /// Builds the explanatory text. A cycle trigger gets a recurring or non-recurring sentence,
        /// plus a lot-number sentence in multi-update mode, and a date trigger gets one fixed text.
        /// </summary>
        public string LockNote
        {
            get
            {
                if (IsCycleTrigger)
                {
                    string lockNote = string.Empty;

                    if (IsRecurringEvent)
                    {
                        lockNote = "If an expiry date is set, the Alert will no longer be triggered after this date. If the lock option is selected, a recurring Alert will not lock the Item when triggered, but will lock the Item once it has expired.";
                    }
                    else
                    {
                        lockNote = "If an expiry date is set, the Alert will no longer be triggered after this date. If the lock option is selected, a non-recurring Alert will lock the Item when it is triggered.";
                    }

                    // In multi-update mode the lot-number rule is appended after the base note.
                    if (_isMultiUpdateMode)
                        lockNote = string.Format("{0} If any Item's current lot number is higher than the first alert lot number, the first alert will be set to the Items current lot number", lockNote);
                    return lockNote;
                }
                else
                {
                    return "The Alert will trigger the message on or after the date.  If the lock option is selected, the Item will lock when the Alert is triggered.";
                }                
            }
        }

        public bool IsMsgDisplayedInDirtyArea
        {
            get { return Model.IsMsgDisplayedInDirtyArea; }
            set
            {
                if (Model.IsMsgDisplayedInDirtyArea != value)
                {
                    Model.IsMsgDisplayedInDirtyArea = value;
                    // Each display-location setter updates IsAlertChecked before raising its own
                    // notification.
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInDirtyArea);
                }
            }
        }

        public bool IsMsgDisplayedInWasherLoad
        {
            get { return Model.IsMsgDisplayedInWasherLoad; }
            set
            {
                if (Model.IsMsgDisplayedInWasherLoad != value)
                {
                    Model.IsMsgDisplayedInWasherLoad = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInWasherLoad);
                }
            }
        }

        public bool IsMsgDisplayedInWasherUnload
        {
            get { return Model.IsMsgDisplayedInWasherUnload; }
            set
            {
                if (Model.IsMsgDisplayedInWasherUnload != value)
                {
                    Model.IsMsgDisplayedInWasherUnload = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInWasherUnload);
                }
            }
        }

        public bool IsMsgDisplayedInManualWash
        {
            get { return Model.IsMsgDisplayedInManualWash; }
            set
            {
                if (Model.IsMsgDisplayedInManualWash != value)
                {
                    Model.IsMsgDisplayedInManualWash = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInManualWash);
                }
            }
        }

        public bool IsMsgDisplayedInWashInspection
        {
            get { return Model.IsMsgDisplayedInWashInspection; }
            set
            {
                if (Model.IsMsgDisplayedInWashInspection != value)
                {
                    Model.IsMsgDisplayedInWashInspection = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInWashInspection);
                }
            }
        }

        public bool IsMsgDisplayedInStorageCabinetLoad
        {
            get { return Model.IsMsgDisplayedInStorageCabinetLoad; }
            set
            {
                if (Model.IsMsgDisplayedInStorageCabinetLoad != value)
                {
                    Model.IsMsgDisplayedInStorageCabinetLoad = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInStorageCabinetLoad);
                }
            }
        }

        public bool IsMsgDisplayedInStorageCabinetUnload
        {
            get { return Model.IsMsgDisplayedInStorageCabinetUnload; }
            set
            {
                if (Model.IsMsgDisplayedInStorageCabinetUnload != value)
                {
                    Model.IsMsgDisplayedInStorageCabinetUnload = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInStorageCabinetUnload);
                }
            }
        }

        public bool IsMsgDisplayedInPacking
        {
            get { return Model.IsMsgDisplayedInPacking; }
            set
            {
                if (Model.IsMsgDisplayedInPacking != value)
                {
                    Model.IsMsgDisplayedInPacking = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInPacking);
                }
            }
        }

        public bool IsMsgDisplayedInPackTimer
        {
            get { return Model.IsMsgDisplayedInPackTimer; }
            set
            {
                if (Model.IsMsgDisplayedInPackTimer != value)
                {
                    Model.IsMsgDisplayedInPackTimer = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInPackTimer);
                }
            }
        }

        public bool IsMsgDisplayedInIAPInspection
        {
            get { return Model.IsMsgDisplayedInIAPInspection; }
            set
            {
                if (Model.IsMsgDisplayedInIAPInspection != value)
                {
                    Model.IsMsgDisplayedInIAPInspection = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInIAPInspection);
                }
            }
        }

        public bool IsMsgDisplayedInAutoClaveLoad
        {
            get { return Model.IsMsgDisplayedInAutoClaveLoad; }
            set
            {
                if (Model.IsMsgDisplayedInAutoClaveLoad != value)
                {
                    Model.IsMsgDisplayedInAutoClaveLoad = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInAutoClaveLoad);
                }
            }
        }

        public bool IsMsgDisplayedInAutoClaveUnload
        {
            get { return Model.IsMsgDisplayedInAutoClaveUnload; }
            set
            {
                if (Model.IsMsgDisplayedInAutoClaveUnload != value)
                {
                    Model.IsMsgDisplayedInAutoClaveUnload = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInAutoClaveUnload);
                }
            }
        }

        public bool IsMsgDisplayedInDespatch
        {
            get { return Model.IsMsgDisplayedInDespatch; }
            set
            {
                if (Model.IsMsgDisplayedInDespatch != value)
                {
                    Model.IsMsgDisplayedInDespatch = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInDespatch);
                }
            }
        }

        public bool IsMsgDisplayedInTheatre
        {
            get { return Model.IsMsgDisplayedInTheatre; }
            set
            {
                if (Model.IsMsgDisplayedInTheatre != value)
                {
                    Model.IsMsgDisplayedInTheatre = value;
                    CheckOneChecked();
                    RaisePropertyChanged(() => IsMsgDisplayedInTheatre);
                }
            }
        }

        /// <summary>
        /// Controls whether the next-cycles option is visible.
        /// </summary>
        public bool IsNextCycleVisible { get { return _isNextCycleVisible; } set { if (_isNextCycleVisible != value) { _isNextCycleVisible = value; RaisePropertyChanged(() => IsNextCycleVisible); } } }

        /// <summary>
        /// Current lot of the pack, taken from navigation.
        /// </summary>
        public int PackCurrentLot { get { return _packCurrentLot; } set { if (_packCurrentLot != value) { _packCurrentLot = value; RaisePropertyChanged(() => PackCurrentLot); } } }

        /// <summary>
        /// Minimum allowed value for the first alert lot, set during navigation.
        /// </summary>
        public int FirstFlagMinimumValue { get { return _firstFlagMinimumValue; } set { if (_firstFlagMinimumValue != value) { _firstFlagMinimumValue = value; RaisePropertyChanged(() => FirstFlagMinimumValue); } } }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the label field directly and then raises both the label and note notifications,
        /// even when the text is unchanged. It does nothing while Model is null.
        /// </summary>
        private void SetLockLabel()
        {
            if (Model != null)
            {
                _isLockedLabel = "Lock When Read";
                // For example, a recurring cycle alert gets "Lock When Expired". A non-recurring
                // cycle alert and any date alert keep "Lock When Read".
                if (IsCycleTrigger && IsRecurringEvent)
                {
                    _isLockedLabel = "Lock When Expired";
                }
                RaisePropertyChanged(() => IsLockedLabel);
                RaisePropertyChanged(() => LockNote);
            }
        }        

        /// <summary>
        /// Switching to cycle triggering turns an occurrence of 0 into 1, while a null occurrence
        /// is left as it is. Switching to date triggering sets the first cycle, next cycle and
        /// occurrence to 0.
        /// </summary>
        private void SetFlagCycle()
        {
            if (Model.IsCycleTrigger)
            {
                if (Model.FlagOccurence == 0)
                {
                    Model.FlagOccurence = _defaultFlagOccurence;
                }
            }
            else
            {
                Model.FlagFirstCycle = 0;
                Model.FlagNextCycle = 0;
                Model.FlagOccurence = 0;
            }
        }        

        private void ViewNextCycles()
        {
            // Shows the next-cycles view in the popup region and passes the current Model along.
            NavigateToView("PopupRegion", "AlertViewNextCylesView", null, Model);

        }

        /// <summary>
        /// ORs all fourteen display-location flags. Because the result goes through the
        /// IsAlertChecked setter, a notification is raised only when the result changes.
        /// </summary>
        private void CheckOneChecked()
        {
            IsAlertChecked = Model.IsMsgDisplayedInAutoClaveLoad
                                || Model.IsMsgDisplayedInAutoClaveUnload
                                || Model.IsMsgDisplayedInDespatch
                                || Model.IsMsgDisplayedInDirtyArea
                                || Model.IsMsgDisplayedInIAPInspection
                                || Model.IsMsgDisplayedInManualWash
                                || Model.IsMsgDisplayedInPacking
                                || Model.IsMsgDisplayedInPackTimer
                                || Model.IsMsgDisplayedInTheatre
                                || Model.IsMsgDisplayedInWasherLoad
                                || Model.IsMsgDisplayedInWasherUnload
                                || Model.IsMsgDisplayedInStorageCabinetLoad
                                || Model.IsMsgDisplayedInStorageCabinetUnload
                                || Model.IsMsgDisplayedInWashInspection;
        }
        
        #endregion

        #region Navigation

        /// <summary>
        /// Ons the navigated to view.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <param name="callback">The callback.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Model is used by the steps below, so it must be set once the base navigation
            // returns.
            base.OnNavigatedToView(navigationContext, callback);          
            // Save permission and next-cycle visibility are reset on every navigation before the
            // context is read.
            _isSaveAllowed = true;
            _isNextCycleVisible = false;

            var ownerSiteText = GetValueFromContext("OwnerSite");
            var multiUpdateMode = GetValueFromContext("MultiUpdateMode");
            var packCurrentLotAsString = GetValueFromContext("PackLotNumber");

            // A missing or non-boolean value leaves multi-update mode off.
            Boolean.TryParse(multiUpdateMode,out _isMultiUpdateMode);

            _packCurrentLot = 1;
            Int32.TryParse(packCurrentLotAsString, out _packCurrentLot);
            // The parsed current lot becomes the starting minimum for the first alert lot.
            _firstFlagMinimumValue = _packCurrentLot;

            // The comparison is exact, so only the text "False" blocks saving by site, and system
            // alerts can never be saved from here.
            if (ownerSiteText == "False" || Model.IsSystemAlert)
            {
                _isSaveAllowed = false;
            }

            // When the existing first cycle is already behind the pack, next cycles become
            // visible. For example, lot 12 with first cycle 10 sets visibility to true and lowers
            // the minimum to 10.
            if (Model != null && _packCurrentLot > Model.FlagFirstCycle)
            {
                _isNextCycleVisible = true;
                // The minimum drops to the existing first cycle so that the earlier lot stays
                // within the allowed range.
                Int32.TryParse(Model.FlagFirstCycle.ToString(), out _firstFlagMinimumValue);
            }

            // An alert without a first cycle starts at the current lot. For example, lot 12 gives
            // a first cycle of 12.
            if (Model.FlagFirstCycle == null)
            {
                Model.FlagFirstCycle = _packCurrentLot;
            }

            // Save availability may have changed above, so the command is told to re-query
            // CanSave.
            this.SaveCommandCanExecuteChanged();
            // The label and note are computed only after the model and mode values are settled.
            SetLockLabel();
        }

        #endregion

        #region AddEditViewModel

        /// <summary>
        /// Ons the navigate to view for adding.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // Adding resets save permission to true before the base add flow runs.
            _isSaveAllowed = true;
            base.OnNavigateToViewForAdding();

            Title = "Add Alert";
        }

        /// <summary>
        /// Creates the default model.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // A new alert is an active cycle trigger shown at packing with an occurrence of 1.
            // FlagFirstCycle is left unset here, and OnNavigatedToView fills a null first cycle
            // with the current lot.
            Model = new PackAlertDTO
            {
                Id = Guid.NewGuid(),
                FlagOccurence = _defaultFlagOccurence,
                IsMsgDisplayedInPacking = true,
                CreationDate = GetCurrentDateAndTimeInRegion(),
                CreationOperatorName = AuthorizationService.OperatorFullName,
                IsActiveEvent = true,
                IsCycleTrigger = true
            };
        }

        /// <summary>
        /// Ons the navigate to view for editing.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="callback">The callback.</param>
        protected override void OnNavigateToViewForEditing(PackAlertDTO child, Action callback)
        {
            Title = "Edit Alert";

            // Edits are made on the object returned by Clone, not on the child passed in.
            Model = child.Clone() as PackAlertDTO;

            // NOTE: The active field is updated with the cached value here until the save occurs.
            // If the user cancels out, this changes are rolled back to the original value using
            // the cached "OriginalyInactive" flag.
            Model.OriginalyInactive = !Model.IsActiveEvent;
            // Replacing Model does not go through the location setters, so IsAlertChecked is
            // recomputed from the loaded flags here.
            CheckOneChecked();
            // The callback runs only after the model is prepared.
            callback.Invoke();
        }

        /// <summary>
        /// Determines whether this instance [can save].
        /// </summary>
        /// <returns></returns>
        public override bool CanSave()
        {
            // Saving needs both the base conditions and the permission decided during navigation.
            return base.CanSave() && _isSaveAllowed;
        }

        #endregion
    }
}
