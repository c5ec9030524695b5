/*
 * Drives the screen where an operator loads packs into an autoclave cycle. Packs come from scanned
 * codes, from a whole trolley, or from the last failed cycle. Each scan goes to the server, then
 * through an optional warning popup, a machine load limit check and pack alerts before the row is
 * added and saved on its own. Leave, finish and cancel save only the load header and its process
 * type, after the model has been reloaded if needed. The screen holds a lock on the autoclave and
 * on its trolleys while it is open, and a ten-minute timer reloads the load. That timer is stopped
 * while a scan, dialog or save is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Client.Modules.Autoclave.Interactivity;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Autoclave;
using System.Text;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IAutoclaveLoadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class AutoclaveLoadViewModel : AddEditRecordViewModel<AutoclaveLoadDTO>, IAutoclaveLoadViewModel
    {
        #region Fields
        /// <summary>
        /// Lookup service used only to fetch the autoclave program types offered in the program
        /// type prompt.
        /// </summary>
        private readonly ILookupsDataService _lookupDataService;
        private string _operator;
        private string _scannedCode;
        private bool _isScanFocused;
        /// <summary>
        /// Result of the most recent scan, shown on screen. HandleScanResults sets it at the end of
        /// every scan path.
        /// </summary>
        private ScanPackAutoclaveDTO _lastScanResult;
        /// <summary>
        /// Gates LocatePack and AddFailedLoad. It is false while multiple-trolley loading is on and
        /// no trolley is on the load yet.
        /// </summary>
        private bool _isScanningEnabled;
        /// <summary>
        /// True only for the one request started from a lookup popup result. It is cleared when
        /// that response arrives and again in InitViewData.
        /// </summary>
        private bool _isLookupCode;

        /// <summary>
        /// Master switch for saving. SetViewMode turns it on once the load and its packs are in
        /// place. DispatchSaveRequest turns it off for the length of a process save, and OnSaved
        /// turns it back on only for trolley and failed-load saves.
        /// </summary>
        private bool _allowSaveProcess;
        /// <summary>
        /// Id of the load this screen was opened for. It is the ParentEntityId of every pack save,
        /// the id unlocked on close, and the id CheckModelBeforeSave compares Model against.
        /// </summary>
        private Guid _originalId;
        private PackViewModel _selectedPack;
        /// <summary>
        /// One collection instance bound by the view for the whole life of this object. It is
        /// cleared and refilled, never replaced.
        /// </summary>
        private readonly ObservableCollection<PackViewModel> _packs;

        /// <summary>
        /// Ids of trackable packs on the load. It is created on navigation, before InitPacks clears
        /// and fills it. Trolley and failed-load additions append to it, and RemoveItem takes ids
        /// out.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;

        /// <summary>
        /// Allowed sterile method ids for this cycle. They are sent with every scan request and
        /// checked by ValidatePacks for trolley and failed-load packs.
        /// </summary>
        private List<Guid> _sterileMethods;

        /// <summary>
        /// Most recent failed load fetched from the server in InitViewData. AddFailedLoad adds its
        /// packs, and its Id is sent as FailedLoadId.
        /// </summary>
        private AutoclaveFailedLoadDTO _failedLoadDetails;
        private string _autoclaveTrolleyName;
        /// <summary>
        /// Running total shown as TotalQuantity. It counts packs or instruments depending on the
        /// LoadQtyByStockItems setting, and only UpdateTotalQuantity changes it.
        /// </summary>
        private long _totalQuantity;

        /// <summary>
        /// Trolley feature setting, read once per navigation. IsAddFromTrolleyVisible also needs a
        /// loaded trolley to exist.
        /// </summary>
        private bool _isAddFromTrolleyVisible;

        private bool _isAddFailedLoadVisible;
        /// <summary>
        /// Current note mode. It decides which of NoteText and AutoclaveNoteId ClearSpecificNote
        /// wipes before a save.
        /// </summary>
        private bool _isFreeFormatNote;

        private bool _isNoteFocused;
        /// <summary>
        /// Whether this screen holds the autoclave lock. OnViewDeactivated releases locks and ends
        /// the session only while it is true.
        /// </summary>
        private bool _isSuccesfulLock;
        private ObservableCollection<ForeignKeyItem> _autoclaveNotes;
        /// <summary>
        /// The single refresh timer. TimerStart always stops the previous instance before creating
        /// a new one.
        /// </summary>
        private TimerInstance _refreshScreenTimer;
        private readonly int _refreshPeriod = 10; //minutes
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removeItemCommand;
        private DelegateCommand _cancelLoadCommand;
        private DelegateCommand _finishLoadingCommand;
        private DelegateCommand _leaveLoadCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _activeAutoclavesCommand;
        private DelegateCommand _manageNotesCommand;
        private DelegateCommand _manageFailureNotesCommand;
        private DelegateCommand _loadFromTrolleyCommand;
        private DelegateCommand _addFailedLoadCommand;
        private DelegateCommand _clearNoteSelectionCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _setNoteTypeCommand;
        /// <summary>
        /// Raised by EditQuantity. The view shows the quantity dialog and returns the edited
        /// EditQuantityAutoclaveData as the confirmation content.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        /// <summary>
        /// Scan result held between the warning lookup response and WarningConfirmed. Only one
        /// warning flow can use it at a time.
        /// </summary>
        private ScanPackAutoclaveDTO scanPack;

        /// <summary>
        /// Set by ManageNotes so that returning from the note management popup reloads the note
        /// list once.
        /// </summary>
        private bool _managedNotes;
        #endregion

        /// <summary>
        /// Property import, so the service is not set yet inside the constructor. It is first used
        /// in GetPackAlerts.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        #region Constructors
        /// <summary>
        /// Every command except leave, active autoclaves, scan, clear note and note type has a
        /// can-execute predicate. RefreshProcessButtons re-queries those predicates after state
        /// changes.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveLoadViewModel(ILookupsDataService lookupDataService, ISettingsService settingsService)
        {
            _lookupDataService = lookupDataService;

            _packs = new ObservableCollection<PackViewModel>();
            _activeAutoclavesCommand = new DelegateCommand(ActiveAutoclaves);
            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
            _manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);
            _loadFromTrolleyCommand = new DelegateCommand(LoadFromTrolley, CanLoadFromTrolley);
            _addFailedLoadCommand = new DelegateCommand(AddFailedLoad, CanAddFailedLoad);
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _cancelLoadCommand = new DelegateCommand(CancelLoad, CanCancelLoad);
            _finishLoadingCommand = new DelegateCommand(FinishLoading, CanFinishLoading);
            _leaveLoadCommand = new DelegateCommand(LeaveLoad);
            _locatePackCommand = new DelegateCommand(LocateScanPacks, CanLocateScanPacks);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _clearNoteSelectionCommand = new DelegateCommand(ClearNoteSelection);
            _setNoteTypeCommand = new DelegateCommand(SetNoteType);
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            // Validator from the base record view model, used for the load model's field rules.
            Validator = new AutoclaveLoadValidator();
            // The two colour converters are single shared instances. Each construction of this
            // view model assigns them the injected settings service.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }
        #endregion

        #region Properties
        public ICommand LocatePack { get { return _locatePackCommand; } }
        public ICommand DoScan { get { return _scanCommand; } }
        public ICommand EditQuantityCommand { get { return _editQuantityCommand; } }
        public ICommand RemoveItemCommand { get { return _removeItemCommand; } }
        public ICommand LeaveLoadCommand { get { return _leaveLoadCommand; } }
        public ICommand FinishLoadingCommand { get { return _finishLoadingCommand; } }
        public ICommand CancelLoadCommand { get { return _cancelLoadCommand; } }
        public ICommand AddFailedLoadCommand { get { return _addFailedLoadCommand; } }
        public ICommand LoadFromTrolleyCommand { get { return _loadFromTrolleyCommand; } }
        public ICommand ActiveAutoclavesCommand { get { return _activeAutoclavesCommand; } }
        public ICommand ManageNotesCommand { get { return _manageNotesCommand; } }
        public ICommand ManageFailureNotesCommand { get { return _manageFailureNotesCommand; } }
        public ICommand ClearNoteSelectionCommand { get { return _clearNoteSelectionCommand; } }
        public ICommand SetNoteTypeCommand { get { return _setNoteTypeCommand; } }
        /// <summary>
        /// Read straight from Model. SetViewMode raises its change after each load or reload.
        /// </summary>
        public bool AllowMultipleTrolleyLoad
        {
            get { return Model.AllowMultipleTrolleyLoad; }
        }
        public bool IsScanningEnabled
        {
            get { return _isScanningEnabled; }
            set
            {
                if (_isScanningEnabled != value)
                {
                    _isScanningEnabled = value;

                    RaisePropertyChanged(() => IsScanningEnabled);
                }
            }
        }
        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;

                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }
        public bool IsNoteFocused
        {
            get { return _isNoteFocused; }
            set
            {
                if (_isNoteFocused != value)
                {
                    _isNoteFocused = value;

                    RaisePropertyChanged(() => IsNoteFocused);
                }
            }
        }

        /// <summary>
        /// Read straight from Model, with no change notification of its own.
        /// </summary>
        public string Name { get { return Model.Name; } }
        /// <summary>
        /// The highest cycle number the screen accepts, 9999999.
        /// </summary>
        public int MaxCycleNumber { get { return Constants.MaxCycleNumber; } }
        /// <summary>
        /// The cycle number lives on Model. Changing it refreshes the process buttons so their
        /// can-execute state is read again.
        /// </summary>
        public int CycleNo
        {
            get { return Model.CycleNo; }
            set
            {
                if (Model.CycleNo != value)
                {
                    Model.CycleNo = value;

                    RaisePropertyChanged(() => CycleNo);
                    RefreshProcessButtons();
                }
            }
        }
        /// <summary>
        /// Has no setter. UpdateTotalQuantity fills the backing field and raises this property.
        /// </summary>
        public long TotalQuantity
        {
            get
            {
                return _totalQuantity;
            }
        }

        /// <summary>
        /// Inverse of Model.IsCycleChangeAllowed, so the field is editable only when the server
        /// allows cycle changes.
        /// </summary>
        public bool IsCycleReadOnly
        {
            get { return !Model.IsCycleChangeAllowed; }
        }
        public string AutoclaveTrolleyName
        {
            get { return _autoclaveTrolleyName; }
            set
            {
                if (_autoclaveTrolleyName != value)
                {
                    _autoclaveTrolleyName = value;

                    RaisePropertyChanged(() => AutoclaveTrolleyName);
                }
            }
        }
        public bool IsAddFromTrolleyVisible
        {
            // This is read on every binding refresh and sends a trolley list request each time the
            // feature setting is on.
            get { return _isAddFromTrolleyVisible && HasTrolleyGotPacks(); }
        }

        public bool IsAddFailedLoadVisible
        {
            get { return _isAddFailedLoadVisible; }
            set
            {
                if (_isAddFailedLoadVisible != value)
                {
                    _isAddFailedLoadVisible = value;

                    RaisePropertyChanged(() => IsAddFailedLoadVisible);
                }
            }
        }
        public string Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;

                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        /// <summary>
        /// Bound to Model.SelectProgramType. The same flag decides whether CheckForProgramType
        /// prompts for a program type.
        /// </summary>
        public bool IsProgramTypeVisible
        {
            get { return Model.SelectProgramType; }
            set
            {
                if (Model.SelectProgramType != value)
                {
                    Model.SelectProgramType = value;

                    RaisePropertyChanged(() => IsProgramTypeVisible);
                }
            }
        }

        /// <summary>
        /// Display name of the chosen program type. It is set from the prompt while
        /// Model.SelectedProgramTypeId holds the id.
        /// </summary>
        public string SelectedProgramType
        {
            get { return Model.SelectedProgramTypeName; }
            set
            {
                if (Model.SelectedProgramTypeName != value)
                {
                    Model.SelectedProgramTypeName = value;
                    RaisePropertyChanged(() => SelectedProgramType);
                }
            }
        }
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                // Setting the current value again does nothing, so the modifier and auto-enter run
                // only when the text changes.
                if (_scannedCode != value)
                {
                    // The scan modifier can rewrite the code. It can also ask for an automatic
                    // scan, which runs straight away from inside the setter.
                    var modifiedValueResult = AuthorizationService.ScanValueApplyModifier(value);
                    // The stored code is the modified one, so reading ScannedCode back can differ
                    // from the value that was assigned.
                    _scannedCode = modifiedValueResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (modifiedValueResult.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackAutoclaveDTO LastScanResult
        {
            get { return _lastScanResult; }
            set
            {
                if (!ReferenceEquals(_lastScanResult, value))
                {
                    _lastScanResult = value;

                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }
        /// <summary>
        /// Selection changes refresh the process buttons, because edit quantity and remove item
        /// depend on SelectedPack.
        /// </summary>
        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;

                    RaisePropertyChanged(() => SelectedPack);
                    RefreshProcessButtons();
                }
            }
        }
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }
        public ObservableCollection<ForeignKeyItem> AutoclaveNotes
        {
            get { return _autoclaveNotes; }
            set
            {
                if (_autoclaveNotes != value)
                {
                    _autoclaveNotes = value;

                    RaisePropertyChanged(() => AutoclaveNotes);
                }
            }
        }

        public Guid? AutoclaveNoteId
        {
            get { return Model.AutoclaveNoteId; }
            set
            {
                if (Model.AutoclaveNoteId != value)
                {
                    Model.AutoclaveNoteId = value;

                    RaisePropertyChanged(() => AutoclaveNoteId);
                    // Selecting a list note clears the free text. The NoteText setter does the
                    // reverse for a non-null text.
                    if (Model.AutoclaveNoteId.HasValue)
                    {
                        Model.NoteText = null;
                        RaisePropertyChanged(() => NoteText);
                    }
                    // After a note is picked, focus returns to the scan box.
                    IsScanFocused = true;
                }
            }
        }

        public string NoteText
        {
            get { return Model.NoteText; }
            set
            {
                if (Model.NoteText != value)
                {
                    Model.NoteText = value;
                    RaisePropertyChanged(() => NoteText);
                    // A null NoteText leaves any selected note id in place. An empty string is not
                    // null and still clears it.
                    if (Model.NoteText != null)
                    {
                        Model.AutoclaveNoteId = null;
                        RaisePropertyChanged(() => AutoclaveNoteId);
                    }
                }
            }
        }

        public string NoteTypeLabel
        {
            get 
            {
                // The label names the mode the button switches to, not the current mode.
                if(_isFreeFormatNote)
                    return "Drop Down Notes";
 
                return "Free Format Note";
            }
        }
        /// <summary>
        /// NoteTypeLabel depends on this flag, so its change is raised along with it.
        /// </summary>
        public bool IsFreeFormatNote
        {
            get { return _isFreeFormatNote; }
            set
            {
                if (_isFreeFormatNote != value)
                {
                    _isFreeFormatNote = value;

                    RaisePropertyChanged(() => IsFreeFormatNote);
                    RaisePropertyChanged(() => NoteTypeLabel);
                }
            }
        }

        /// <summary>
        /// Reads the setting on every call. The same setting makes DispatchGetPackRequest send the
        /// non-trackable pack and lot pairs.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get
            {
                return !SettingService.GetBooleanSetting(SettingEnum.HideLoadQuantity);
            }
        }
        #endregion

        #region Scanning
        /// <summary>
        /// LocatePack follows IsScanningEnabled, so it is disabled while multiple-trolley loading
        /// waits for a trolley.
        /// </summary>
        private bool CanLocateScanPacks()
        {
            return IsScanningEnabled;
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // This is a one-time handler. It unsubscribes on first delivery, so each lookup popup
            // gets at most one result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The modifier is applied without its auto-enter, so only the DoScan below
                // dispatches, with the flag set.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);

                DoScan.Execute(null);
            }

            // Focus goes back to the scan box even when the lookup popup returned null and no scan
            // was made.
            IsScanFocused = true;
        }

        private void DispatchGetPackRequest()
        {
            // The refresh timer is stopped for the whole scan. It is restarted in
            // HandleScanResults or after a pack is saved, so a refresh cannot replace Model while
            // a scan is being processed.
            TimerStop();

            // An empty scan returns with the timer still stopped.
            if (string.IsNullOrWhiteSpace(ScannedCode))
            {
                return;
            }

            // Trackable packs already on the load are sent so the server can judge a repeat scan
            // of the same pack.
            var scanRequest = new ScanRequestDTO
            {
                ScannedCode = ScannedCode,
                IsLookupCode = _isLookupCode,
                ScanProcessArea = ScanProcessAreaEnum.Autoclave,
                ExistingTrackablePackIds = Packs.Where(x => x.Model.IsTrackable).Select(x => x.Model.PackId).ToList()
            };

            // When quantities are hidden, non-trackable pack and lot pairs are sent as well. This
            // lets the server handle repeats of those without a quantity edit.
            if (SettingService.GetBooleanSetting(SettingEnum.HideLoadQuantity))
            {
                // Each pair carries the row's pack id and its lot number, so rows with the same
                // pack but different lots are sent separately.
                scanRequest.ExistingNTPs = Packs.Where(x => !x.Model.IsTrackable).Select(x => new PackIdAndLotDTO
                {
                    Id = x.Model.PackId,
                    Lot = x.LotNumber
                }).ToList();
            }

            // The allowed sterile methods and the chosen program type go with every scan, so the
            // server checks them per pack.
            DataService.DispatchRequest<GetPackForAutoclaveLoadRequest, AutoclaveScannedPackResponse>(
                new GetPackForAutoclaveLoadRequest()
                {
                    ScanRequest = scanRequest,
                    AllowedSterileMethods = _sterileMethods,
                    SelectedProgramTypeId = Model.SelectedProgramTypeId
                },
                response =>
                {
                    // The lookup flag covers only one request. It is cleared as soon as the
                    // response arrives.
                    _isLookupCode = false;
                    // All rows lose their highlight before the result is handled. AddPack then
                    // marks only the row this scan created or updated.
                    ClearIsLastScanSetting();
                    OnPackScanned(response.ScanPackResult);
                }
            );
        }

        /// <summary>
        /// Success goes to the load limit check, Warning to the warning lookup, and Failure
        /// straight to failure handling.
        /// </summary>
        private void OnPackScanned(ScanPackAutoclaveDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    CheckMaximumAfterScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Failure:
                    {
                        FailScan(result);
                        break;
                    }
            }
        }

        /// <summary>
        /// Common end of every scan path. It records the result, plays the matching sound, signals
        /// the view that the scan is done and restarts the refresh timer.
        /// </summary>
        private void HandleScanResults(ScanPackAutoclaveDTO result)
        {
            LastScanResult = result;
            if (result.Status == ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();
            TimerStart();
        }

        /// <summary>
        /// Raising ScannedCodeValidated lets the view react to the finished scan. Focus then
        /// returns to the scan box. The large failure popup calls this again when it closes.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Null and empty scan ids are skipped because there is no server record to update.
            if (scanId != null && scanId != Guid.Empty)
            {
                // Sent without waiting for anything, since the response handler is empty. The
                // leading true argument is the same one RefreshModel passes.
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest()
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation,
                    },
                    response =>
                    { });
            }
        }

        /// <summary>
        /// When the large failure popup is on, the failure sound plays in OnFailedScan and again in
        /// HandleScanResults, and EndScanProcess runs now and again when the popup closes.
        /// </summary>
        private void FailScan(ScanPackAutoclaveDTO result)
        {

            OnFailedScan(result);

            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackAutoclaveDTO result)
        {
            // The large popup appears only when the setting is on. It ends the scan process again
            // when it is closed.
            if (SettingService.GetBooleanSetting(SettingEnum.IsScanFailShouldDisplayNotification))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                // The server's failure text becomes the popup body under a fixed title.
                var largeNotification = new LargeNotificationData()
                {
                    Title = @"SCAN FAILED",
                    Content = result.Information
                };

                // The pack code is shown as extra detail only when the result carries a pack with
                // a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    largeNotification.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(largeNotification);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(
                new Confirmation { Content = data },
                confirmation => EndScanProcess()
            );
        }

        /// <summary>
        /// Fetches the warning details for the server's enumerated warning value and the scan's
        /// notifications. The scan is stored in scanPack only when that response arrives, right
        /// before the warning screen opens.
        /// </summary>
        private void Warning(ScanPackAutoclaveDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                        {
                            EnumeratedValue = (long)result.EnumeratedWarningValue,
                            Type = EnumeratedTypeEnum.ScanPack,
                            Notifications = result.Notifications
                        }
                },
                response => { scanPack = result; RaiseWarningScreen(response.Entity); });
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            // The pack's identity is copied onto the warning so the popup can show which pack
            // raised it.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;
            // The lot read from the scan wins over the pack's stored lot.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            // A one-time subscription. WarningConfirmed unsubscribes on its first call.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            // The context is set before navigating so WarningView can read the dto when it is
            // created.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion",
                "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // A null dto means the warning was cancelled. The scan is recorded as failed on the
            // server and shown as failed on screen.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
                return;
            }

            // After the warning is accepted, the pack goes through the same load limit check and
            // alert steps as a clean scan.
            scanPack.Status = ScanStatusEnum.Success;
            // Information is replaced with "OK" so the accepted warning no longer shows as the
            // scan message.
            scanPack.Information = "OK";

            CheckMaximumAfterScan(scanPack);
        }

        private void CheckMaximumAfterScan(ScanPackAutoclaveDTO result)
        {
            // The limit check happens before pack alerts, so an overloaded pack never raises alert
            // prompts.
            if (IsOverMaximumLoad(result.Pack.Quantity, result.Pack.QtyOfInstruments, false))
            {
                result.Status = ScanStatusEnum.Failure;
                // This text is recorded on the server scan record and shown on screen.
                result.Information = $"This will exceed the machine's maximum load";

                UpdateScanResultDetails(result.Id, $"Scan Failed in client: {result.Information}");

                //these are needed to display back on the scan screen
                LastScanResult = new ScanPackAutoclaveDTO
                {
                    Status = result.Status,
                    IdentifiedCode = result.IdentifiedCode,
                    Information = result.Information
                };

                // HandleScanResults then sets LastScanResult to result itself, so the trimmed copy
                // above is replaced by the full result with the same status and message.
                HandleScanResults(result);
            }
            else
            {
                GetPackAlerts(result);
            }
        }

        /// <summary>
        /// Checks two independent limits, and a limit of zero or less means that limit is off. The
        /// item count is compared with MaxItems. The instrument count is compared with
        /// MaxStockItems.
        /// </summary>
        private bool IsOverMaximumLoad(int packQuantity, long qtyOfInstruments, bool multiplePacksInValidation)
        {
            // Example: MaxItems 20, rows already summing to 18, and a scan of 3 gives 21 > 20, so
            // the scan is over the limit.
            if (Model.MaxItems > 0)
            {
                var totalQuantity = Packs.Sum(x => x.Quantity);
                if (totalQuantity + packQuantity > Model.MaxItems)
                {
                    return true;
                }
            }
            if (Model.MaxStockItems > 0)
            {
                // This sums QtyOfInstruments multiplied by row quantity for each row.
                var totalQtyOfInstruments = Packs.Sum(x => x.QtyOfInstruments * x.Quantity);
                // For a single scanned pack, the caller passes the instruments per pack, so it is
                // multiplied by the pack quantity here. For a trolley or a failed load, the caller
                // has already summed Quantity * QtyOfInstruments, so that total is used as it is.
                // Example: 3 packs with 5 instruments each add 15 to the stock total.
                if(!multiplePacksInValidation)
                {
                    qtyOfInstruments *= packQuantity;
                }
                if (totalQtyOfInstruments + qtyOfInstruments > Model.MaxStockItems)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only packs flagged with an alert or flag go to the alert service. Its callback runs
        /// later, and the scan stays open until then.
        /// </summary>
        private void GetPackAlerts(ScanPackAutoclaveDTO result)
        {
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                // The alert service is told the pack detail and that the scan came from the
                // autoclave area, so it applies that area's alerts.
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Autoclave,
                    Callback = (canProceed, info) =>
                        {
                            // HandleScanResults runs whether or not the alert allows the pack.
                            // When it is allowed, AddPack calls it too, so the result sound and
                            // handling run twice.
                            if (canProceed)
                            {
                                AddPack(result);
                            }
                            else
                            {
                                UpdateScanResultDetails(result.Id, $"Scan Failed in client: Alert failed: {info}");
                                result.Status = ScanStatusEnum.Failure;
                                result.Information = info;
                            }

                            HandleScanResults(result);
                        }
                });
            }
            else
            {
               AddPack(result);
            }
        }

        private void AddPack(ScanPackAutoclaveDTO result)
        {
            var packTracking = new PackTrackingAutoclaveDTO();
            // The new DTO is thrown away straight away. packTracking refers to result.Pack itself,
            // so setting the lot and load time also changes the scan result.
            packTracking = result.Pack;

            if (result.ScannedLotNumber.HasValue)
            {
                packTracking.LotNumber = result.ScannedLotNumber.Value;
            }

            // Assigning through the setter runs the scan modifier on the empty string as well.
            ScannedCode = string.Empty;
            // The load time is taken in the region's local time. It also decides which row order
            // the screen shows after the next full reload.
            packTracking.DateTimeLoaded = GetCurrentDateAndTimeInRegion();
            // The first lookup matches pack and lot only. The second also needs the same
            // UserLoadedId, so each operator gets their own row for the same pack and lot. A
            // repeat scan by the same operator adds to the quantity of the existing row.
            var packViewModel = Packs.FirstOrDefault(p => p.Model.PackId == packTracking.PackId && p.LotNumber == packTracking.LotNumber);

            if (packViewModel == null)
            {
                if (Model.AllowMultipleTrolleyLoad)
                {
                    if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
                    {
                        // New scans go onto the trolley loaded most recently, judged by
                        // DateTimeLoaded.
                        var recentTrolley = Model.AutoclaveTrolleys.OrderByDescending(x => x.DateTimeLoaded).First();

                        packTracking.TrolleyId = recentTrolley.Id;
                        packTracking.TrolleyName = recentTrolley.Name;
                    }
                }

                // The true argument highlights the row as the last scan. For a non-trackable pack,
                // the constructor also gives the row a fresh Id when Id equals PackId.
                var newPackViewModel = new PackViewModel(packTracking, true);
                // New rows go at index 0, so the newest scan shows at the top. The initial load
                // sorts by DateTimeLoaded descending to keep the same order.
                Packs.Insert(0, newPackViewModel);
                // The row appears before the server confirms it. The save response recomputes the
                // total and restarts the refresh timer.
                SavePackForAutoclave(newPackViewModel, PackProcessTypeEnum.Insert);
            }
            else
            {
                packViewModel = Packs.FirstOrDefault(p => p.Model.PackId == packTracking.PackId
                    && p.LotNumber == packTracking.LotNumber
                    && p.Model.UserLoadedId == packTracking.UserLoadedId
                    );

                if (packViewModel == null)
                {
                    if (Model.AllowMultipleTrolleyLoad)
                    {
                        if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
                        {
                            var recentTrolley = Model.AutoclaveTrolleys.OrderByDescending(x => x.DateTimeLoaded).First();
                            packTracking.TrolleyId = recentTrolley.Id;
                            packTracking.TrolleyName = recentTrolley.Name;
                        }
                    }

                    var newPackViewModel = new PackViewModel(packTracking, true);
                    Packs.Insert(0, newPackViewModel);
                    SavePackForAutoclave(newPackViewModel, PackProcessTypeEnum.Insert);
                }
                else
                {
                    // Example: an existing row with quantity 2 and a scan quantity of 1 becomes 3
                    // and is saved as an update.
                    packViewModel.Quantity += packTracking.Quantity;
                    packViewModel.IsLastScan = true;

                    SavePackForAutoclave(packViewModel, PackProcessTypeEnum.Update);
                }
            }

            HandleScanResults(result);
        }

        /// <summary>
        /// Removes the highlight from every row, so at most the rows flagged afterwards stand out.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (Packs == null)
            {
                return;
            }
            foreach (var item in Packs)
            {
                item.IsLastScan = false;
            }
        }

        #endregion

        #region Packs
        /// <summary>
        /// Only non-trackable packs carry an editable quantity, and only while saving is allowed.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.IsTrackable && CanSave();
        }

        /// <summary>
        /// Execute can be called directly without checking CanExecute, so the same rule is enforced
        /// here by throwing.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(new Confirmation
            {
                Title = "Edit Quantity",
                Content = new EditQuantityAutoclaveData
                {
                    Quantity = SelectedPack.Quantity,
                    InformationMessage = "Note - Items will be recorded with the same lot number. This may affect future validation checking whether the Item has been autoclaved"
                }
            },
            confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var editQuantity = (EditQuantityAutoclaveData)confirmation.Content;
                    // SelectedPack is read when the dialog closes, not when it opened. The
                    // difference is taken from the value stored before the edit is applied.
                    var differenceQuantity = editQuantity.Quantity - SelectedPack.Quantity;
                    var differenceTotalStockQty = SelectedPack.QtyOfInstruments * differenceQuantity;
                    // A lower quantity always passes. A higher one checks only the difference.
                    // Example: going from 4 to 7 checks 3 extra packs and 3 * QtyOfInstruments
                    // extra instruments.
                    if (differenceQuantity < 0 || !IsOverMaximumLoad(differenceQuantity, differenceTotalStockQty, true))
                    {
                        // The new quantity goes into the row's DTO before the update is sent, so
                        // the request carries it.
                        SelectedPack.Quantity = editQuantity.Quantity;
                        SavePackForAutoclave(SelectedPack, PackProcessTypeEnum.Update);
                    }
                    else
                    {
                        // The over-limit message leaves the quantity unchanged.
                        RaiseNotificationRequest(
                            "Edit Quantity",
                            "This will exceed the machine's maximum load.",
                            () =>
                            {
                                IsScanFocused = true;
                            });
                    }
                }
                // Runs after every close of the dialog, confirmed or not.
                IsScanFocused = true;
            });
        }

        private bool CanRemoveItem()
        {
            // Any selected row can be removed, trackable or not, while saving is allowed.
            return SelectedPack != null && CanSave();
        }

        private void RemoveItem()
        {
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
                "Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                confirmed =>
                {
                    if (confirmed)
                    {
                        // The delete request is built from the row's current values before the row
                        // leaves the local collection.
                        SavePackForAutoclave(SelectedPack, PackProcessTypeEnum.Delete);
                        // The trolley id must be read before SelectedPack is taken out of Packs.
                        // Removing the pack can change the selection through the binding.
                        var trolleyId = SelectedPack.Model.TrolleyId; //this needs to be checked after removing the record.
                        // List.Remove takes out only the first matching id. Non-trackable packs
                        // were never added, so nothing is removed for them.
                        _alreadyAddedPackIds.Remove(SelectedPack.Model.PackId);
                        Packs.Remove(SelectedPack);
                        // The total and the limit colour are recalculated at once, without waiting
                        // for the delete response.
                        UpdateTotalQuantity();

                        // When the last pack from a trolley is removed, that trolley is dropped
                        // from the load. With multiple-trolley loading, scanning is only allowed
                        // while at least one trolley is present.
                        if (trolleyId.HasValue && Packs.Count(x => x.Model.TrolleyId == trolleyId.Value) == 0)
                        {
                            // First throws if AutoclaveTrolleys does not hold this id. This relies
                            // on every pack's TrolleyId matching a loaded trolley.
                            var removedTrolley = Model.AutoclaveTrolleys.First(x => x.Id == trolleyId.Value);
                            Model.AutoclaveTrolleys.Remove(removedTrolley);

                            // The trolley caption is rebuilt to drop the removed trolley's name,
                            // or to show "No Trolley Loaded".
                            InitAutoclaveTrolleyName();
                            if (Model.AllowMultipleTrolleyLoad)
                            {
                                if (Model.AutoclaveTrolleys == null || Model.AutoclaveTrolleys.Count == 0)
                                {
                                    IsScanningEnabled = false;
                                }
                            }

                            RefreshProcessButtons();
                        }
                    }

                    IsScanFocused = true;
                }
            );

        }

        /// <summary>
        /// Turns a row into a per-pack save request tied to the load through _originalId and to the
        /// cycle and trolley. ProcessType None sends nothing.
        /// </summary>
        private void SavePackForAutoclave(PackViewModel pack, PackProcessTypeEnum processType)
        {
            if (processType != PackProcessTypeEnum.None)
            {
                var processPack = new ProcessPackAutoclaveDTO
                {
                    Id = pack.Model.Id,
                    PackId = pack.Model.PackId,
                    IsTrackable = pack.Model.IsTrackable,
                    LotNumber = pack.LotNumber,
                    Quantity = pack.Quantity,
                    ParentEntityId = _originalId,
                    ProcessType = processType,
                    CycleId = Model.CycleId,
                    TrolleyId = pack.Model.TrolleyId
                };

                // Each pack save restarts the refresh timer on response, which ends the pause
                // begun in DispatchGetPackRequest.
                DataService.DispatchRequest<SaveAutoclavePackRequest, AutoclavePackResponse>(
                    new SaveAutoclavePackRequest { Entity = processPack },
                    response =>
                    {
                        UpdateTotalQuantity();
                        TimerStart();
                    }
                );
            }
        }

        /// <summary>
        /// Recomputes the total from every row, then sets the application-wide label colour from
        /// how full the load is.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            // The same setting decides two things: whether the total counts instruments or packs,
            // and which machine limit it is measured against.
            var countStockItems = SettingService.GetBooleanSetting(SettingEnum.LoadQtyByStockItems);

            foreach(var pack in Packs)
            {
                if(countStockItems)
                {
                    _totalQuantity += pack.Model.QtyOfInstruments * pack.Quantity;
                }
                else
                {
                    _totalQuantity += pack.Quantity;
                }
            }

            if (Model != null)
            {
                var qtyColourWarning = SettingService.GetNumberSetting(SettingEnum.LoadQtyColourWarning);
                var loadMaxQty = 0;
                if (countStockItems)
                {
                    loadMaxQty = Model.MaxStockItems;
                }
                else
                {
                    loadMaxQty = Model.MaxItems;
                }

                // A limit of zero and an empty load both show the normal colour. Example: with
                // MaxItems 40, a total of 40 or more shows red.
                if (loadMaxQty == 0 || _totalQuantity == 0)
                {
                    // AutoclaveQtyLabelColour is an application-wide resource. OnViewDeactivated
                    // sets it back to SeaGreen so other screens do not inherit a warning colour.
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;
                }
                else if (_totalQuantity >= loadMaxQty)
                {
                    // Red means the total has reached or passed the limit.
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.Red;
                }
                else if (qtyColourWarning > 0 && (((double)_totalQuantity / (double)loadMaxQty) >= (qtyColourWarning / 100)))
                {
                    // Orange means the fill ratio has reached the warning setting taken as a
                    // percentage. Example: 34 of 40 is a ratio of 0.85.
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.Orange;
                }
                else
                {
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;
                }
            }

            RaisePropertyChanged(() => TotalQuantity);
            // Buttons are refreshed because finish and cancel depend on whether any rows remain.
            RefreshProcessButtons();
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Leave has no can-execute predicate. The actual save is still gated by _allowSaveProcess
        /// in DispatchSaveRequest. Leave, finish and cancel pass true to Save, while the trolley
        /// and failed-load saves pass false.
        /// </summary>
        private void LeaveLoad()
        {
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.LeaveLoad;
                Save(true);
            });
        }

        private bool CanFinishLoading()
        {
            // Finishing needs at least one row on the load.
            return (Packs != null && Packs.Any()) && CanSave();
        }

        private void FinishLoading()
        {
            if (!CanFinishLoading())
            {
                throw new InvalidOperationException();
            }

            var message = "Once finished no more items can be added; are you sure you want to finish loading?";

            // The timer is paused while the dialog is open. Declining restarts it. Confirming goes
            // on to a save, and DispatchSaveRequest stops the timer again.
            TimerStop();
            RaiseConfirmInteractionRequest(
                "Finish Load",
                message,
                confirmed =>
                {
                    if (confirmed)
                    {
                        FinishLoadConfirmed();
                    }
                    else
                    {
                        IsScanFocused = true;
                        TimerStart();
                    }
                });
        }

        private void FinishLoadConfirmed()
        {
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.FinishLoad;
                Save(true);
            });
        }

        private bool CanCancelLoad()
        {
            // Cancelling also needs the cancel permission and at least one row.
            return (Packs != null && Packs.Any()) && AuthorizationService.HasPermission(PermissionEnum.RawItemCancelAutoclaveLoad)
                && CanSave();
        }

        private void CancelLoad()
        {
            if (!CanCancelLoad())
            {
                throw new InvalidOperationException();
            }

            var message = "Are you sure you wish to cancel the load? All items will be removed.";

            TimerStop();
            RaiseConfirmInteractionRequest(
                "Cancel Load",
                message,
                confirmed =>
                {
                    if (confirmed)
                    {
                        CancelLoadConfirmed();
                    }
                    else
                    {
                        IsScanFocused = true;
                        TimerStart();
                    }
                });
        }

        private void CancelLoadConfirmed()
        {
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.CancelLoad;
                Save(true);
            });
        }

        private void IsLastFailedLoadExists()
        {
            DispatchGetFailedLoadRequest();
            // DispatchGetFailedLoadRequest runs synchronously and sets _failedLoadDetails first.
            // This line then reads its Packs and throws if the response entity was null.
            IsAddFailedLoadVisible = _failedLoadDetails.Packs != null && _failedLoadDetails.Packs.Count > 0;
        }

        private void DispatchGetFailedLoadRequest()
        {
            // Guid.Empty is sent as the entity id, so no specific failed load is named in the
            // request.
            var response = DataService.DispatchRequest<GetAutoclaveFailedLoadRequest, AutoclaveFailedLoadResponse>(new GetAutoclaveFailedLoadRequest() { EntityId = Guid.Empty });

            _failedLoadDetails = response.Entity;
        }

        /// <summary>
        /// Adding a failed load needs scanning to be enabled, so with multiple-trolley loading a
        /// trolley must already be on the load.
        /// </summary>
        public bool CanAddFailedLoad()
        {
            return CanSave() && IsScanningEnabled;
        }

        /// <summary>
        /// Adds every pack of the most recent failed cycle at once, provided all of them pass
        /// ValidatePacks and the combined total fits the machine limits.
        /// </summary>
        private void AddFailedLoad()
        {
            if (_failedLoadDetails == null
                || _failedLoadDetails.Packs == null
                || _failedLoadDetails.Packs.Count == 0)
            {
                RaiseNotificationRequest("Add from Failed Cycle", "Previous failed cycle has no Items assigned to it. Please try again.", () =>
                {
                    IsScanFocused = true;
                });
            }

            else
            {
                if (ValidatePacks(_failedLoadDetails.Packs))
                {
                    var totalQuantity = _failedLoadDetails.Packs.Sum(x => x.Quantity);
                    var totalStockQty = _failedLoadDetails.Packs.Sum(x => x.Quantity * x.QtyOfInstruments);
                    // The whole failed cycle must fit within the limits. Only then is any of it
                    // added.
                    if (!IsOverMaximumLoad(totalQuantity, totalStockQty, true))
                    {
                        ClearIsLastScanSetting();
                        // Iterating newest first while inserting each at index 0 puts the oldest
                        // of these packs at the top, above the existing rows.
                        foreach (var item in _failedLoadDetails.Packs.OrderByDescending(x => x.DateTimeLoaded))
                        {
                            // The rows are shown as loaded by the current operator.
                            item.UserLoadedName = AuthorizationService.OperatorFullName;
                            // These rows are not highlighted. ClearIsLastScanSetting above already
                            // removed the highlight from the others.
                            _packs.Insert(0, new PackViewModel(item, false));
                            if (item.IsTrackable)
                            {
                                _alreadyAddedPackIds.Add(item.PackId);
                            }
                        }
                        UpdateTotalQuantity();

                        // These rows are not saved one by one. The load save carries the
                        // AddFailedLoad process type and the FailedLoadId instead.
                        CheckModelBeforeSave(() =>
                        {
                            Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.AddFailedLoad;
                            Model.FailedLoadId = _failedLoadDetails.Id;
                            Save(false);
                        });

                        // Hidden after use, so the same failed cycle is not offered twice on this
                        // screen.
                        IsAddFailedLoadVisible = false;
                    }
                    else
                    {
                        RaiseNotificationRequest("Add Failed Load", "This will exceed the machine's maximum load.", () =>
                        {
                            IsScanFocused = true;
                        });
                    }
                }
            }
            IsScanFocused = true;
        }

        /// <summary>
        /// Returns true only when every pack passes. An empty list returns false with no message. A
        /// missing sterile method list shows its own message and stops.
        /// </summary>
        private bool ValidatePacks(List<PackTrackingAutoclaveDTO> packs)
        {
            if (packs == null || packs.Count == 0)
                return false;

            if (_sterileMethods == null || _sterileMethods.Count == 0)
            {
                var message = "Please assign Sterile Methods to this machine";
                {
                    RaiseNotificationRequest("Missing Sterile Methods", message, () =>
                    {
                        IsScanFocused = true;
                    });
                }
                return false;
            }

            var validated = true;
            int builderFull = 0;
            StringBuilder errorMessageBuilder = new StringBuilder("This process cannot be done. The following items failed validation:");
            errorMessageBuilder.AppendLine();
            // Every failing pack counts toward builderFull, but only the first 10 are written into
            // the message.
            foreach (var pack in packs)
            {
                // Checks in order: primary sterile method set, then primary or secondary method
                // allowed, then program type, but only when the cycle has one selected. Each
                // failing pack is reported once.
                if (!pack.PackSterileMethodId.HasValue)
                {
                    if (builderFull < 10)
                    {
                        errorMessageBuilder.AppendFormat("{0}{1} - {2} - Sterile method is not set", Environment.NewLine, pack.UniqueCode, pack.Description);
                    }
                    validated = false;
                    builderFull++;
                }
                else if (!_sterileMethods.Contains(pack.PackSterileMethodId.Value)
                    && (!pack.SecondarySterileMethodId.HasValue || !_sterileMethods.Contains(pack.SecondarySterileMethodId.Value)))
                {
                    if (builderFull < 10)
                    {
                        if (pack.SecondarySterileMethodId.HasValue)
                        {
                            errorMessageBuilder.AppendFormat("{0}{1} - {2} - Sterile methods of {3} or {4} are not allowed",
                            Environment.NewLine, pack.UniqueCode, pack.Description, pack.PackSterileMethod, pack.SecondarySterileMethod);
                        }
                        else
                        {
                            errorMessageBuilder.AppendFormat("{0}{1} - {2} - Sterile method of {3} is not allowed",
                            Environment.NewLine, pack.UniqueCode, pack.Description, pack.PackSterileMethod);
                        }
                    }
                    validated = false;
                    builderFull++;
                }
                else if (Model.SelectedProgramTypeId.HasValue)
                {
                    if (!pack.PackAutoclaveProgramTypeId.HasValue)
                    {
                        if (builderFull < 10)
                        {
                            errorMessageBuilder.AppendFormat("{0}{1} - {2} - Program Type is missing for this Item",
                            Environment.NewLine, pack.UniqueCode, pack.Description);
                        }
                        validated = false;
                        builderFull++;
                    }
                    else if (pack.PackAutoclaveProgramTypeId.Value != Model.SelectedProgramTypeId.Value)
                    {
                        if (builderFull < 10)
                        {
                            errorMessageBuilder.AppendFormat("{0}{1} - {2} - Program Type of {3} is not compatible",
                            Environment.NewLine, pack.UniqueCode, pack.Description, pack.PackAutoclaveProgramType);
                        }
                        validated = false;
                        builderFull++;
                    }
                }
            }
            if (!validated)
            {
                errorMessageBuilder.AppendLine();
                if (builderFull >= 10)
                {
                    // The overflow line is only added when at least 10 packs fail, and it reports
                    // builderFull - 9 as not listed. Example: with 12 failures, the first 10 are
                    // listed and the line says "Plus an additional 3 Items not listed".
                    var messageRest = (builderFull - 9) > 1 ? "s" : "";
                    errorMessageBuilder.AppendFormat("Plus an additional {0} Item{1} not listed{2}", builderFull - 9, messageRest, Environment.NewLine);
                }
                RaiseNotificationRequest("Failed Validation", errorMessageBuilder.ToString(), () =>
                {
                    IsScanFocused = true;
                });
            }
            return validated;
        }

        private bool HasTrolleyGotPacks()
        {
            var hasPacks = false;
            ObservableCollection<AutoclaveTrolleyHeaderDTO> trolleyHeaders = null;

            var request = new GetAllAutoclaveTrolleyRequest();

            // Only trolleys that are DirtyLoaded and have no active session count. This runs a
            // server request every time IsAddFromTrolleyVisible is read, including on the
            // RaisePropertyChanged(string.Empty) calls.
            trolleyHeaders = new ObservableCollection<AutoclaveTrolleyHeaderDTO>(DataService
                .DispatchRequest<GetAllAutoclaveTrolleyRequest, AutoclaveTrolleyListResponse>(request)
                .Entities.Where(at => (at.Status == TrackedEntityStatusEnum.AutoclaveTrolleyLoaded && at.NoOfActiveSessions == 0))
                .ToList()
                );

            if (trolleyHeaders != null && trolleyHeaders.Count > 0)
            {
                hasPacks = true;
            }
            return hasPacks;
        }

        /// <summary>
        /// Public and also used as the command predicate.
        /// </summary>
        public bool CanLoadFromTrolley()
        {
            // One trolley is allowed per load unless multiple-trolley loading is on.
            return CanSave() && (Model.AllowMultipleTrolleyLoad || (Model.AutoclaveTrolleys == null || Model.AutoclaveTrolleys.Count == 0));
        }

        /// <summary>
        /// The subscription is made before navigating, so the popup's published choice is always
        /// caught. The handler unsubscribes on its first delivery, including a null for cancel.
        /// </summary>
        private void LoadFromTrolley()
        {
            EventAggregator.GetEvent<AutoclaveTrolleySelectedEvent>().Subscribe(OnAutoclaveTrolleySelected);
            NavigateToView("PopupRegion", "SelectAutoclaveTrolleyView");
        }

        private void OnAutoclaveTrolleySelected(AutoclaveTrolleyLoadDTO selectedTrolley)
        {
            EventAggregator.GetEvent<AutoclaveTrolleySelectedEvent>().Unsubscribe(OnAutoclaveTrolleySelected);

            // A null trolley means the popup was closed without a choice, so only focus is
            // restored.
            if (selectedTrolley != null)
            {
                if (selectedTrolley.Packs == null || selectedTrolley.Packs.Count == 0)
                {
                    RaiseNotificationRequest("Add from Trolley", "Selected Trolley has no Items assigned to it. Please try again.", () =>
                    {
                        IsScanFocused = true;
                    });
                }
                else if (ValidatePacks(selectedTrolley.Packs))
                {
                    // The trolley is locked before the load limit check. If the check fails, the
                    // trolley is unlocked again. If validation fails, the trolley is never locked.
                    LockTrolley(selectedTrolley.Id);
                    ClearIsLastScanSetting();
                    var totalQuantity = selectedTrolley.Packs.Sum(x => x.Quantity);
                    var totalStockQty = selectedTrolley.Packs.Sum(x => x.Quantity * x.QtyOfInstruments);
                    // For a trolley, all of its packs are added or none are.
                    if (!IsOverMaximumLoad(totalQuantity, totalStockQty, true))
                    {
                        foreach (var item in selectedTrolley.Packs.OrderByDescending(x => x.DateTimeLoaded))
                        {
                            // Packs taken from the trolley are tagged with its id, so removing
                            // them later can detect when the trolley is empty.
                            item.TrolleyId = selectedTrolley.Id;
                            item.TrolleyName = selectedTrolley.Name;
                            // false keeps these rows unhighlighted. Inserting at 0 while going
                            // newest first puts the trolley's oldest pack at the top.
                            _packs.Insert(0, new PackViewModel(item, false));
                            if (item.IsTrackable)
                            {
                                _alreadyAddedPackIds.Add(item.PackId);
                            }
                        }
                        UpdateTotalQuantity();

                        // If Model.Id differs from _originalId, the load is reloaded first.
                        // SetViewMode then rebuilds Packs from the reloaded Model.Packs before
                        // this block runs.
                        CheckModelBeforeSave(() =>
                        {
                            var autoclaveTrolleyTracking = new AutoclaveTrolleyTrackingDTO
                            {
                                Id = selectedTrolley.Id,
                                Name = selectedTrolley.Name,
                                DateTimeLoaded = GetCurrentDateAndTimeInRegion()
                            };
                            // AutoclaveTrolleyAdded tells the save which trolley joined. Adding it
                            // to AutoclaveTrolleys lets the caption and later scans in AddPack see
                            // it at once.
                            Model.AutoclaveTrolleyAdded = autoclaveTrolleyTracking;
                            Model.AutoclaveTrolleys.Add(autoclaveTrolleyTracking);
                            Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.LoadTrolley;

                            Save(false);
                            InitAutoclaveTrolleyName();

                            // Refreshed directly so the one-trolley rule can disable the button
                            // now that a trolley is present.
                            _loadFromTrolleyCommand.RaiseCanExecuteChanged();
                            // Enables scanning for multiple-trolley loads that were waiting for
                            // their first trolley.
                            IsScanningEnabled = true;

                            RefreshProcessButtons();
                        });
                    }
                    else
                    {
                        RaiseNotificationRequest("Add from Trolley", "Adding all the items will exceed the machines maximum load. This process has not been actioned.", () => { IsScanFocused = true; });
                        UnlockTrolley(selectedTrolley.Id);
                    }
                }
            }
            IsScanFocused = true;
        }

        /// <summary>
        /// Opens the list of active autoclaves in the popup region, with no state change here.
        /// </summary>
        private void ActiveAutoclaves()
        {
            NavigateToView("PopupRegion", "ActiveAutoclavesView");
        }

        public bool CanManageNotes()
        {
            // The button is enabled only when the operator has the note management permission.
            return AuthorizationService.HasPermission(PermissionEnum.RawItemManageAutoclaveNote);
        }

        private void ManageNotes()
        {
            // After returning from note management, the note list is reloaded once.
            _managedNotes = true;
            NavigateToView("PopupRegion", "AutoclaveNoteManagementView");
        }

        private void ClearNoteSelection()
        {
            AutoclaveNoteId = null;
            // AutoclaveNoteId has already been set to null here, so the setter has raised the
            // change.
            Model.AutoclaveNoteId = null;
        }

        public bool CanManageFailureNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.RawItemManageAutoclaveFailureNote);
        }

        private void ManageFailureNotes()
        {
            // Unlike ManageNotes, this sets no reload flag, so the note list is not reloaded on
            // return.
            NavigateToView("PopupRegion", "AutoclaveFailureNoteManagementView");
        }

        /// <summary>
        /// Switching into free format moves focus to the note box. Switching back leaves focus as
        /// it is.
        /// </summary>
        private void SetNoteType()
        {
            IsFreeFormatNote = !IsFreeFormatNote;
            if (_isFreeFormatNote)
            {
                IsNoteFocused = true;
            }
        }

        /// <summary>
        /// A null Model returns without change. Otherwise only the note of the mode not in use is
        /// cleared.
        /// </summary>
        private void ClearSpecificNote()
        {
            if (Model == null)
            {
                return;
            }

            if (_isFreeFormatNote)
            {
                Model.AutoclaveNoteId = null;
            }
            else
            {
                Model.NoteText = null;
            }
        }
        #endregion

        #region Methods

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // A fresh default model exists before the server response, so bindings and
            // CheckModelBeforeSave have a Model to read.
            CreateDefaultModel();
            _originalId = id;

            // The lock is taken before the load data arrives. If it fails, the lock callback goes
            // back and marks the lock as failed, so deactivation does not unlock a machine this
            // screen never held.
            LockAutoclave(id);

            // Created here because InitPacks, run from SetViewMode in the response, clears this
            // list and would fail on null.
            _alreadyAddedPackIds = new List<Guid>();
            Title = "Load Autoclave";
            Operator = AuthorizationService.OperatorFullName;
            ScannedCode = null;
            LastScanResult = null;
            _packs.Clear();
            IsScanningEnabled = true;
            // Read once per navigation. It is combined with a live trolley query each time
            // IsAddFromTrolleyVisible is read.
            _isAddFromTrolleyVisible = SettingService.GetBooleanSetting(SettingEnum.IsTrolleyFeatureOn);

            DataService.DispatchRequest<GetAutoclaveLoadRequest, AutoclaveLoadResponse>(new GetAutoclaveLoadRequest
            {
                EntityId = id,
                isUnloading = false,
            },
            response =>
            {
                // The process type is reset because it is a client-side command field. A value
                // coming from the server must not start a save.
                Model = response.Entity;

                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.None;

                // SetViewMode fills the packs, enables saving and then runs the navigation
                // callback.
                SetViewMode(callback);

                // The sterile method check runs before the program type check, and both may open a
                // prompt.
                CheckForSterileMethod();

                CheckForProgramType();
            });
        }

        /// <summary>
        /// Runs after a popup closes. The note list is reloaded only after note management, and
        /// focus and the refresh timer are restored in every case.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            if (_managedNotes)
            {
                _managedNotes = false;
                InitAutoclaveNoteLookUp();
            }

            IsScanFocused = true;
            TimerStart();
        }

        protected override void CreateDefaultModel()
        {
            // Every navigation starts from a new empty DTO before the real load arrives.
            Model = new AutoclaveLoadDTO();
        }

        public override bool CanSave()
        {
            // Both this screen's switch and the base rules must allow saving.
            return _allowSaveProcess && base.CanSave();
        }

        /// <summary>
        /// Runs the given action on the right load. When Model is not the load navigated to, the
        /// load is reloaded with RefreshModel and the action runs after SetViewMode.
        /// </summary>
        private void CheckModelBeforeSave(Action callback)
        {
            if (_originalId != Model.Id)
            {
                RefreshModel(_originalId, callback);
            }
            else
            {
                callback();
            }
        }

        protected override void DispatchSaveRequest(Action<AutoclaveLoadDTO> onSaved)
        {
            // A second process request while one is running is ignored, because _allowSaveProcess
            // is already false. In that case onSaved is never called.
            if (Model.AutoclaveProcessType != AutoclaveProcessTypeEnum.None && _allowSaveProcess)
            {
                _allowSaveProcess = false;
                TimerStop();
                // Buttons are refreshed at once so every save-gated command is disabled during the
                // save.
                RefreshProcessButtons();
                // The pack list is emptied before saving the load, because each pack is already
                // stored on its own through SavePackForAutoclave. The load save carries only the
                // header and the process type.
                Model.Packs = new List<PackTrackingAutoclaveDTO>();
                // Only one kind of note is sent, the one that matches the current note mode. The
                // value of the other mode is cleared, so the server never gets both a note id and
                // free text.
                ClearSpecificNote();
                // The server's returned entity goes to OnSaved, which decides whether the screen
                // stays usable.
                DataService.DispatchRequest<SaveAutoclaveLoadRequest, AutoclaveLoadResponse>(new SaveAutoclaveLoadRequest { Entity = Model }, response => onSaved(response.Entity));
            }
        }

        protected override void OnSaved(AutoclaveLoadDTO entity)
        {
            // LoadTrolley and AddFailedLoad keep the screen open, so saving stays allowed and the
            // refresh timer restarts. Leave, finish and cancel replace the entity with an empty
            // DTO, so the base save handler sees a blank model.
            switch (Model.AutoclaveProcessType)
            {
                case AutoclaveProcessTypeEnum.LoadTrolley:
                case AutoclaveProcessTypeEnum.AddFailedLoad:
                    _allowSaveProcess = true;
                    TimerStart();
                    break;
                default:
                    _allowSaveProcess = false;
                    // The switch reads Model's process type, which is still the value set for this
                    // save.
                    entity = new AutoclaveLoadDTO();
                    break;
            }

            RefreshProcessButtons();
            // The process type is reset before the base handler takes the entity. Otherwise a
            // later save could repeat the last action.
            entity.AutoclaveProcessType = AutoclaveProcessTypeEnum.None;
            base.OnSaved(entity);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving on this screen requires the load-autoclave permission.
            return PermissionEnum.RawItemLoadAutoclave;
        }

        /// <summary>
        /// Applies a newly loaded Model to the screen. It raises the model-backed bindings, sets
        /// the scanning and note modes, rebuilds the rows, enables saving and runs the callback
        /// last.
        /// </summary>
        private void SetViewMode(Action callback)
        {
            RaisePropertyChanged(() => CycleNo);
            RaisePropertyChanged(() => IsCycleReadOnly);
            RaisePropertyChanged(() => IsAddFailedLoadVisible);
            RaisePropertyChanged(() => IsAddFromTrolleyVisible);
            RaisePropertyChanged(() => AllowMultipleTrolleyLoad);

            // With multiple-trolley loading on, scanning waits until at least one trolley is on
            // the load, because scanned packs go to the most recent trolley.
            if (Model.AllowMultipleTrolleyLoad)
            {
                if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
                {
                    IsScanningEnabled = true;
                }
                else
                {
                    IsScanningEnabled = false;
                }
            }
            else
            {
                IsScanningEnabled = true;
            }

            // A non-empty stored note text opens the screen in free-format mode. Otherwise the
            // drop-down mode is used.
            if (!string.IsNullOrEmpty(Model.NoteText))
            {
                IsFreeFormatNote = true;
                RaisePropertyChanged(() => NoteText);
            }
            else
            {
                IsFreeFormatNote = false;
            }
            // InitPacks needs Model.Packs to be non-null and _alreadyAddedPackIds to exist.
            InitPacks();
            // Saving is enabled only after the model and packs have been loaded.
            _allowSaveProcess = true;
            RefreshProcessButtons();
            IsScanFocused = true;
            callback();
        }

        private void CheckForSterileMethod()
        {
            // The list of allowed methods is rebuilt on every load. It is empty while the operator
            // is still choosing in the prompt, and ValidatePacks rejects trolleys and failed loads
            // until it is filled.
            _sterileMethods = new List<Guid>();
            if (Model.SterileMethods == null || Model.SterileMethods.Count == 0)
            {
                NoSterileMethodMessage();
            }
            else
            {
                if (Model.SelectSterileMethod)
                {
                    // The operator is asked only for a new, empty load where the machine has more
                    // than one method. Otherwise the saved choice is used, or the first method if
                    // none is saved.
                    if (Model.Packs == null || Model.Packs.Count == 0)
                    {
                        if (Model.SterileMethods.Count > 1)
                        {
                            RaiseQuickListRequest("Select Sterile Method For Cycle",
                            new QuickListDTO
                            {
                                UserPrompt = "Select Method",
                                ValueList = Model.SterileMethods
                            }, (confirmed, response) =>
                            {
                                if (confirmed)
                                {
                                    // SelectedValue is trusted to be present when confirmed, since
                                    // Value is read at once.
                                    Model.SelectedSterileMethodId = response.SelectedValue;
                                    _sterileMethods.Add(Model.SelectedSterileMethodId.Value);
                                    SterileMethodSet();
                                }
                                else
                                {
                                    // Declining the choice shows the missing method message, whose
                                    // close navigates back.
                                    NoSterileMethodMessage();
                                }
                                IsScanFocused = true;
                            });
                            // Returning here means the timer starts only after the operator picks
                            // a method, through SterileMethodSet.
                            return;
                        }
                    }

                    if (Model.SelectedSterileMethodId.HasValue)
                    {
                        _sterileMethods.Add(Model.SelectedSterileMethodId.Value);
                    }
                    else
                    {
                        // With nothing saved, the first method in the machine's list is used.
                        _sterileMethods.Add(Model.SterileMethods.First().Id);
                    }
                    SterileMethodSet();
                }
                else
                {
                    // When the cycle does not pick a method, every method of the machine is
                    // allowed.
                    _sterileMethods.AddRange(Model.SterileMethods.Select(x => x.Id).ToList());
                    SterileMethodSet();
                }
            }
        }

        /// <summary>
        /// Starting the refresh timer is the only step taken once the sterile methods are known.
        /// </summary>
        private void SterileMethodSet()
        {
            TimerStart();
        }

        /// <summary>
        /// The screen cannot be used without a method, so closing this message navigates back.
        /// </summary>
        private void NoSterileMethodMessage()
        {
            var message = "This machine has no Sterile Method assigned to it.";
            message += Environment.NewLine + Environment.NewLine;
            message += "You will not be able to add any Items to it.";
            {
                RaiseNotificationRequest("Missing Sterile Methods", message, () =>
                {
                    GoBack();
                });
            }
        }

        private void CheckForProgramType()
        {
            // The program type prompt appears only for empty loads. Model.Packs must not be null
            // here or Any throws.
            if (AuthorizationService.HasMachineProgramFunction
                && Model.SelectProgramType
                && !Model.Packs.Any())
            {
                _lookupDataService.GetAllAutoclaveProgramTypes(result =>
                {
                    var programTypes = new List<ForeignKeyItem>();
                    Guid? defaultValue = null;

                    // Types are offered in description order. The last item flagged as default
                    // becomes the preselection.
                    foreach (var item in result.OrderBy(x => x.Description))
                    {
                        var foreignKey = item.ToForeignKeyItem();
                        programTypes.Add(foreignKey);
                        if (item.IsDefault)
                        {
                            defaultValue = item.Id;
                        }
                    }
                    RaiseQuickListRequest("Select Program Type For Cycle",
                        new QuickListDTO
                        {
                            UserPrompt = "Select Program Type",
                            ValueList = programTypes,
                            SelectedValue = Model.SelectedProgramTypeId ?? defaultValue ?? Guid.Empty
                        }, (confirmed, response) =>
                        {
                            if (confirmed)
                            {
                                Model.SelectedProgramTypeId = response.SelectedValue;
                                // First throws if the chosen id is not in the list that was
                                // offered.
                                SelectedProgramType = programTypes.First(x => x.Id == Model.SelectedProgramTypeId).Description;
                            }
                            else if (!Model.SelectedProgramTypeId.HasValue)
                            {
                                NoProgramTypeSelected();
                            }
                            IsScanFocused = true;
                        });
                }, false);
            }
        }

        /// <summary>
        /// Closing this message navigates back, so the load cannot be used without a program type.
        /// </summary>
        private void NoProgramTypeSelected()
        {
            var message = "This machine has no program type selected.";
            message += Environment.NewLine + Environment.NewLine;
            message += "You will not be able to add any Items to it.";
            RaiseNotificationRequest("Missing Program Type", message, () =>
            {
                GoBack();
            });
        }

        /// <summary>
        /// Re-queries every command that has a can-execute predicate and also raises the change on
        /// leave. Call it after any change to selection, rows, trolleys or the save switch.
        /// </summary>
        private void RefreshProcessButtons()
        {
            _cancelLoadCommand.RaiseCanExecuteChanged();
            _finishLoadingCommand.RaiseCanExecuteChanged();
            _addFailedLoadCommand.RaiseCanExecuteChanged();
            _loadFromTrolleyCommand.RaiseCanExecuteChanged();
            _leaveLoadCommand.RaiseCanExecuteChanged();
            _editQuantityCommand.RaiseCanExecuteChanged();
            _removeItemCommand.RaiseCanExecuteChanged();
            _locatePackCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Builds a comma list of trolley names sorted by name. Example: trolleys B and A give "A,
        /// B". The field is written directly and the change raised once.
        /// </summary>
        private void InitAutoclaveTrolleyName()
        {
            if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
            {
                _autoclaveTrolleyName = string.Empty;

                foreach (var item in Model.AutoclaveTrolleys.OrderBy(x => x.Name))
                {
                    if (!string.IsNullOrEmpty(_autoclaveTrolleyName))
                    {
                        _autoclaveTrolleyName += ", ";
                    }

                    _autoclaveTrolleyName += item.Name;
                }
                RaisePropertyChanged(() => AutoclaveTrolleyName);
            }
            else
            {
                // With no trolleys, the caption goes through the setter, so it is raised only if
                // it changed.
                AutoclaveTrolleyName = "No Trolley Loaded";
            }
        }
        /// <summary>
        /// Rebuilds the rows from Model.Packs, newest first, with none highlighted. It then
        /// recomputes the total and the trolley caption.
        /// </summary>
        private void InitPacks()
        {
            _packs.Clear();
            _alreadyAddedPackIds.Clear();

            foreach (var item in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _packs.Add(new PackViewModel(item, false));
                if (item.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(item.PackId);
                }
            }

            UpdateTotalQuantity();
            InitAutoclaveTrolleyName();
        }

        private void TimerStart()
        {
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
            }
            // The period is in minutes and is converted to milliseconds: 10 * 60000 = 600000. Any
            // timer already running is stopped first, so only one is active.
            _refreshScreenTimer = TimerService.Create(_refreshPeriod * 60000, new Action(TimerRefresh));
            _refreshScreenTimer.Start();
        }

        private void TimerRefresh()
        {
            TimerStop();
            // The timer stays stopped while the model reloads and restarts only after SetViewMode
            // has run.
            TimerRefreshScreen(TimerStart);
        }

        /// <summary>
        /// Used on deactivation. Any later TimerStart creates a fresh timer.
        /// </summary>
        private void TimerEnd()
        {
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
                _refreshScreenTimer = null;
            }
        }

        /// <summary>
        /// Keeps the reference, so the next TimerStart stops this same instance before replacing
        /// it.
        /// </summary>
        private void TimerStop()
        {
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
            }
        }

        /// <summary>
        /// Reloads the current Model.Id and clears any process type the server returned, so the
        /// refresh can never trigger a save.
        /// </summary>
        private void TimerRefreshScreen(Action callback)
        {
            RefreshModel(Model.Id, () =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.None;
                callback();
            });
        }

        private void RefreshModel(Guid id, Action callback)
        {
            // Refresh requests run with the extra true flag. The same call also reloads the model
            // before each save action.
            DataService.DispatchRequest<GetAutoclaveLoadRequest, AutoclaveLoadResponse>(true, new GetAutoclaveLoadRequest
            {
                EntityId = id,
                isUnloading = false,
                isRefresh = true,
            },
            response =>
            {
                Model = response.Entity;
                SetViewMode(callback);
            });
        }

        #endregion
        /// <summary>
        /// Resets the lookup flag, loads the note list and checks for a failed cycle. That check
        /// blocks on a synchronous request.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _isLookupCode = false;
            InitAutoclaveNoteLookUp();
            IsLastFailedLoadExists();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // The shared refresh timer is stopped while this screen is open and is started again
            // when it closes.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
        }

        /// <summary>
        /// Teardown order: drop the local timer, reset the shared label colour, release the locks
        /// and session if held, run the base handling, then restart the shared refresh timer.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // TimerEnd, unlike TimerStop, drops the timer reference.
            TimerEnd();
            Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;
            // Locks are released only if this screen got the autoclave lock. Every trolley on the
            // load is unlocked along with it.
            if (_isSuccesfulLock)
            {
                if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
                {
                    foreach (var trolley in Model.AutoclaveTrolleys)
                    {
                        UnlockTrolley(trolley.Id);
                    }
                }

                UnlockAutoclave();
                // The session is ended only after the autoclave unlock request has been sent.
                EndSession();
            }
            base.OnViewDeactivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Error reporting is turned back on while the screen has focus. Losing focus turns it
            // off.
            IsErrorReportingDisabled = false;

            // An empty property name makes WPF re-read every binding. This includes
            // IsAddFromTrolleyVisible, which calls the server.
            RaisePropertyChanged(string.Empty);
        }

        protected override void OnViewLostFocus()
        {
            // The timer pauses whenever the screen loses focus and resumes through
            // OnNavigatedBackToView or a later TimerStart.
            TimerStop();

            IsErrorReportingDisabled = true;

            RaisePropertyChanged(string.Empty);

            base.OnViewLostFocus();
        }

        private void LockAutoclave(Guid autoclaveId)
        {
            // The lock is assumed to succeed until the server says otherwise. With an empty id, no
            // request is made and the flag stays true.
            _isSuccesfulLock = true;
            if (autoclaveId != Guid.Empty)
            {
                DataService
                .DispatchRequest<LockAutoclaveRequest, LockUnlockResponse>(
                    new LockAutoclaveRequest { AutoclaveId = autoclaveId },
                    result =>
                    {
                        if (!result.IsSuccess)
                        {
                            _isSuccesfulLock = false;
                            // The screen navigates back before the message is shown. Closing the
                            // message restarts the shared refresh timer, because OnViewDeactivated
                            // skips that branch without the lock.
                            GoBack();
                            RaiseNotificationRequest("Autoclave Already Locked", result.FailureReason, () =>
                            {
                                EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// Unlocks the id navigated to, not Model.Id, so a reload that swaps the model does not
        /// change which autoclave is released.
        /// </summary>
        private void UnlockAutoclave()
        {
            DataService
                .DispatchRequest<UnlockAutoclaveRequest, LockUnlockResponse>(
                    new UnlockAutoclaveRequest { AutoclaveId = _originalId });
        }

        /// <summary>
        /// An empty id is skipped. The request has no response handler. It marks the trolley as
        /// being loaded into an autoclave.
        /// </summary>
        private void LockTrolley(Guid trolleyId)
        {
            if (trolleyId != Guid.Empty)
            {
                DataService
                .DispatchRequest<LockAutoclaveTrolleyRequest, LockUnlockResponse>(
                    new LockAutoclaveTrolleyRequest 
                    { 
                        AutoclaveTrolleyId = trolleyId,
                        IsLoadedIntoAutoclave = true 
                    }
                    );
            }
        }

        /// <summary>
        /// Sent for any id, without the empty check LockTrolley has, and with no response handler.
        /// </summary>
        private void UnlockTrolley(Guid trolleyId)
        {
            DataService
                .DispatchRequest<UnlockAutoclaveTrolleyRequest, LockUnlockResponse>(
               new UnlockAutoclaveTrolleyRequest { AutoclaveTrolleyId = trolleyId });
        }
        private void EndSession()
        {
            // Ends the session on the server without a callback.
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
        }

        /// <summary>
        /// The view listens to this to show the quantity dialog opened by EditQuantity.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get
            {
                return _editQuantityRequest;
            }
        }

        /// <summary>
        /// Raised by EndScanProcess at the end of every scan, so the view can react to the finished
        /// scan.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// The view listens to this to show the large scan failure popup. Closing it calls
        /// EndScanProcess.
        /// </summary>
        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        /// <summary>
        /// A row in the pack grid. It wraps the tracking DTO directly, so edits made here change
        /// the DTO that is sent on save.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingAutoclaveDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackTrackingAutoclaveDTO model, bool isLastScan)
            {
                _model  = model;
                IsLastScan = isLastScan;
                //ensure unique ID set for non trackable items
                if (!model.IsTrackable && model.Id == model.PackId)
                {
                    // The new Id is written into the wrapped DTO and is the Id later sent by
                    // SavePackForAutoclave for this row.
                    _model.Id = Guid.NewGuid();
                }
            }

            public PackTrackingAutoclaveDTO Model
            {
                get { return _model; }
            }

            public string PackItemType
            {
                get { return _model.PackItemType; }
                set
                {
                    if (_model.PackItemType != value)
                    {
                        _model.PackItemType = value;

                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UniqueCode
            {
                get { return _model.UniqueCode; }
                set
                {
                    if (_model.UniqueCode != value)
                    {
                        _model.UniqueCode = value;

                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string UserCode
            {
                get { return _model.UserCode; }
                set
                {
                    if (_model.UserCode != value)
                    {
                        _model.UserCode = value;

                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string GIAI
            {
                get { return _model.GIAI; }
                set
                {
                    if (_model.GIAI != value)
                    {
                        _model.GIAI = value;

                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            public string Description
            {
                get { return _model.Description; }
                set
                {
                    if (_model.Description != value)
                    {
                        _model.Description = value;

                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            /// <summary>
            /// Writes into the DTO. Totals and colours change only when UpdateTotalQuantity runs
            /// afterwards.
            /// </summary>
            public int Quantity
            {
                get { return _model.Quantity; }
                set
                {
                    if (_model.Quantity != value)
                    {
                        _model.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            /// <summary>
            /// Read-only. It returns 0 when no DTO is wrapped, so the load limit sums treat such a
            /// row as holding no instruments.
            /// </summary>
            public long QtyOfInstruments
            {
                get
                {
                    if (_model == null)
                    {
                        return 0;
                    }
                    return _model.QtyOfInstruments;
                }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _model.DateTimeLoaded; }
                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;

                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string UserLoadedName
            {
                get { return _model.UserLoadedName; }
                set
                {
                    if (_model.UserLoadedName != value)
                    {
                        _model.UserLoadedName = value;

                        RaisePropertyChanged(() => UserLoadedName);
                    }
                }
            }

            /// <summary>
            /// The lot is part of the row key. AddPack matches rows by pack and lot, and by
            /// operator as well.
            /// </summary>
            public int LotNumber
            {
                get { return _model.LotNumber; }
                set
                {
                    if (_model.LotNumber != value)
                    {
                        _model.LotNumber = value;

                        RaisePropertyChanged(() => LotNumber);
                    }
                }
            }

            /// <summary>
            /// Screen-only highlight, not stored in the DTO. Set on creation of a scanned row and
            /// on quantity updates.
            /// </summary>
            public bool IsLastScan
            {
                get { return _isLastScan; }
                set
                {
                    if (_isLastScan != value)
                    {
                        _isLastScan = value;

                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }
            public string TrolleyName
            {
                get { return _model.TrolleyName; }
                set
                {
                    if (_model.TrolleyName != value)
                    {
                        _model.TrolleyName = value;

                        RaisePropertyChanged(() => TrolleyName);
                    }
                }
            }

            public override bool Equals(object obj)
            {
                var target = obj as PackViewModel;

                // Equality and the hash code come from the DTO, so two view models that wrap the
                // same DTO are treated as equal.
                return target != null && _model.Equals(target._model);
            }

            /// <summary>
            /// Hash and equality come from the same DTO, so collection lookups such as Packs.Remove
            /// find the row through its DTO.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }
    }
}
