/*
 * Drives the screen for unloading one autoclave load. Navigation locks the autoclave, fetches the
 * load with isUnloading set, and wraps each pack DTO in the nested PackViewModel for display and
 * per-item failing. Unload, leave, cancel and fail-all each set Model.AutoclaveProcessType and end
 * in Save(true), and the DispatchSaveRequest override sends the load only while _allowSaveProcess
 * is open, then closes it until the load is shown again. When the load has an external machine
 * reference and the site setting for its system is on, a chain of asynchronous requests and
 * confirmation prompts checks the machine, links or unlinks its cycle, aligns cycle numbers and
 * checks the operator's release rights. Failed packs can then be stepped one at a time through a
 * non-conformance popup, with progress kept in fields between EventAggregator callbacks, and
 * deactivating the view releases the locks and ends the session when the lock was not refused.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Events;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.External;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.External;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.External;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Client.Infrastructure.Views;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export (typeof (IAutoclaveUnloadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class AutoclaveUnloadViewModel : AddEditRecordViewModel<AutoclaveLoadDTO>, IAutoclaveUnloadViewModel, INavigationAware
    {
        private readonly ILookupsDataService _lookupDataService;
        /// <summary>
        /// Filled from the operator's full name on each navigation and shown on screen.
        /// </summary>
        private string _operator;
        /// <summary>
        /// Save gate. SetViewMode opens it after a load has been shown, and DispatchSaveRequest
        /// closes it before sending, so CanSave and the commands that call it report false from the
        /// moment a save is sent until a load is shown again.
        /// </summary>
        private bool _allowSaveProcess;
        /// <summary>
        /// Id received on navigation. CheckModelBeforeSave compares it with Model.Id and refetches
        /// this load when they differ, so process saves act on the load the screen was opened for.
        /// </summary>
        private Guid _originalId;
        /// <summary>
        /// Pack row picked in the grid; FailItem acts on it, and while it is set fail-all is
        /// unavailable because OnSelectedPackChanged clears _canFailAll.
        /// </summary>
        private PackViewModel _selectedPack;
        /// <summary>
        /// Created once and only cleared and refilled by InitPacks, so the bound collection
        /// instance stays the same for the life of the view model.
        /// </summary>
        private readonly ObservableCollection<PackViewModel> _packs;
        private ObservableCollection<ForeignKeyItem> _autoclaveNotes;
        private string _autoclaveTrolleyName;
        /// <summary>
        /// Sum written by UpdateTotalQuantity and exposed read-only through TotalQuantity.
        /// </summary>
        private long _totalQuantity;
        /// <summary>
        /// Current note mode. Besides the toggle label, it decides which note survives
        /// ClearSpecificNote before a save and which note CreateNoteForIPR sends to the external
        /// system.
        /// </summary>
        private bool _isFreeFormatNote;
        private bool _isNoteFocused;
        /// <summary>
        /// Filled by MEF property injection; ProcessPackAlertsOnUnload asks it for alerts on
        /// flagged packs before the unload save.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }
        /// <summary>
        /// Set true as soon as LockAutoclave runs and back to false only when the lock response
        /// reports failure; OnViewDeactivated releases locks and ends the session only while it is
        /// true.
        /// </summary>
        private bool _isSuccesfulLock;
        /// <summary>
        /// Counts of non-conformance popups that were confirmed and cancelled during one pass over
        /// failedPackList; reset before the pass starts and read when it ends.
        /// </summary>
        private int _bulkNonConformSaveCnt;
        private int _bulkNonConformCancelCnt;
        /// <summary>
        /// Enables FailAll and, through CanFailItem, disables FailItem, so the two fail commands
        /// are not offered together. OnSelectedPackChanged sets it false while a pack is selected
        /// and otherwise true when any pack is unfailed; the fetch in OnNavigateToViewForEditing
        /// sets it from the packs alone.
        /// </summary>
        private bool _canFailAll;
        /// <summary>
        /// Snapshot of the failed packs taken when the user agrees to record non-conformances;
        /// walked by _lastProcessedPack, one popup per entry.
        /// </summary>
        private PackTrackingAutoclaveDTO[] failedPackList;
        /// <summary>
        /// Index of the next entry in failedPackList; OnNCPackFailChecked advances it by one after
        /// each popup result.
        /// </summary>
        private int _lastProcessedPack;

        #region IPR External Machine Props

        /// <summary>
        /// Set by CheckExternalMachineDetails when the site setting for the load's external system
        /// is on; feeds ShowConnectionIcon.
        /// </summary>
        private bool _siteExternalLinkEnabled;
        private bool _isConnectedExternal;
        private bool _showIPRDetails;
        private bool _showExternalDetails;
        private bool _areCycleNumbersInSync;
        /// <summary>
        /// Set by CheckCycleNumberInSync and cleared by ResetExternalData; ShowCycleNumberIcon
        /// stays hidden until the numbers have been compared once.
        /// </summary>
        private bool _cycleSyncChecked;
        private int _externalCycleNumber;
        /// <summary>
        /// Local cycle number that the external check reports as linked to the external cycle; used
        /// only in the not-linked message text.
        /// </summary>
        private int _linkedHESSDACycleNumber;
        /// <summary>
        /// Live status objects from the external machine check; null until a successful check fills
        /// them and again after ResetExternalData, and the display getters show empty text for the
        /// null cases they test.
        /// </summary>
        private IprMachineStatusDTO _iprMachineStatusResult;
        private IprMachineCycleStatusDTO _iprMachineCycleStatusResult;
        private SteelcoMachineStatusDTO _steelcoMachineStatusResult;
        /// <summary>
        /// Link between this load's cycle and an external cycle. ResetExternalData sets it to an
        /// empty DTO, the check response replaces it, and unlinking sets it to null;
        /// CheckExternalCycleDetails reads null as no link yet and non-null as a link to verify,
        /// and ValidateMachineDetails reports only while it is non-null.
        /// </summary>
        private CycleExternalDetailDTO _externalCycleLinkDetails;
        private string _externalSystemName;
        private string _externalMachineStatusLabel;
        private string _externalMachineResultLabel;
        private IprOperatorStatusDTO _iprOperatorStatusResult;
        /// <summary>
        /// Entered by the operator; sent with a release or return request only when
        /// OperatorPasswordRequired is true, and cleared by ResetExternalData.
        /// </summary>
        private string _operatorPassword;
        /// <summary>
        /// Operator rights in the external system, cleared at the start of
        /// GetIPRExternalOperatorDetails and set from the operator check;
        /// ReleaseCycleInExternalSystem and ReturnCycleInExternalSystem send their request only
        /// when the matching flag is true.
        /// </summary>
        private bool _operatorCanUnloadExternally;
        private bool _operatorCanFailExternally;
        /// <summary>
        /// Per-chamber release profile choices built by SetDefaultReleaseProfile and sent as
        /// Chambers in release and return requests.
        /// </summary>
        private ObservableCollection<IprUpdateCycleChamberDTO> _chambers;
        private ObservableCollection<IprForeignKeyItem> _profiles;

        #endregion

        #region ViewModels and Commands

        /// <summary>
        /// Created once in the constructor; RefreshProcessButtons re-queries CanExecute on most of
        /// them whenever state their guards read has changed.
        /// </summary>
        private readonly DelegateCommand _failItemCommand;
        private readonly DelegateCommand _failAllCommand;
        private readonly DelegateCommand _cancelLoadCommand;
        private readonly DelegateCommand _leaveLoadCommand;
        private readonly DelegateCommand _unloadCommand;
        private readonly DelegateCommand _activeAutoclavesCommand;
        private readonly DelegateCommand _manageNotesCommand;
        private readonly DelegateCommand _manageFailureNotesCommand;
        private readonly DelegateCommand _clearNoteSelectionCommand;
        private readonly DelegateCommand _setNoteTypeCommand;
        private readonly DelegateCommand _viewMessageCommand;
        private readonly DelegateCommand _removeExternalLinkCommand;
        private readonly DelegateCommand _addPrintoutImageCommand;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoclaveUnloadViewModel"/> class.
        /// </summary>
        /// <param name="lookupDataService">The lookup data service.</param>
        [ImportingConstructor]
        public AutoclaveUnloadViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _packs = new ObservableCollection<PackViewModel>();
            // Commands created without a guard (active autoclaves, leave load, clear note, note
            // type, add printout) can run whenever the view lets the user trigger them; the others
            // are gated by the Can methods below.
            _activeAutoclavesCommand = new DelegateCommand(ActiveAutoclaves);
            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
            _manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);
            _failItemCommand = new DelegateCommand(FailItem, CanFailItem);
            _failAllCommand = new DelegateCommand(FailAll, CanFailAll);
            _cancelLoadCommand = new DelegateCommand(CancelLoad, CanCancelLoad);
            _leaveLoadCommand = new DelegateCommand(LeaveLoad);
            _unloadCommand = new DelegateCommand(Unload, CanUnload);
            _clearNoteSelectionCommand = new DelegateCommand(ClearNoteSelection);
            _setNoteTypeCommand = new DelegateCommand(SetNoteType);
            _viewMessageCommand = new DelegateCommand(ViewMessage, CanViewMessage);
            _removeExternalLinkCommand = new DelegateCommand(RemoveExternalLink, CanRemoveExternalLink);
            _addPrintoutImageCommand = new DelegateCommand(AddImage);
            Validator = new AutoclaveLoadValidator();
        }

        #region Commands

        public ICommand FailItemCommand { get { return _failItemCommand; } }
        public ICommand LeaveLoadCommand { get { return _leaveLoadCommand; } }
        public ICommand UnloadCommand { get { return _unloadCommand; } }
        public ICommand CancelLoadCommand { get { return _cancelLoadCommand; } }
        public ICommand FailAllCommand { get { return _failAllCommand; } }
        public ICommand ActiveAutoclavesCommand { get { return _activeAutoclavesCommand; } }
        public ICommand ManageNotesCommand { get { return _manageNotesCommand; } }
        public ICommand ManageFailureNotesCommand { get { return _manageFailureNotesCommand; } }
        public ICommand ClearNoteSelectionCommand { get { return _clearNoteSelectionCommand; } }
        public ICommand SetNoteTypeCommand { get { return _setNoteTypeCommand; } }
        public ICommand ViewMessageCommand { get { return _viewMessageCommand; } }
        public ICommand RemoveExternalLinkCommand { get { return _removeExternalLinkCommand; } }
        public ICommand AddPrintoutImageCommand { get { return _addPrintoutImageCommand; } }
        #endregion

        #region Method Run At Operation Summary

        /// <summary>
        /// Gets the Allow Multiple Trolley Load.
        /// </summary>
        /// <value>The value for the Allow Multiple Trolley Load .</value>
        public bool AllowMultipleTrolleyLoad
        {
            // Read straight from the model, so SetViewMode raises its change after each load is
            // fetched.
            get { return Model.AllowMultipleTrolleyLoad; }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether the note has focus.
        /// </summary>
        /// <value><c>true</c> if the note has focus; otherwise, <c>false</c>.</value>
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
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return Model.Name; }
        }

        /// <summary>
        /// Gets the max size of the cycle number.
        /// </summary>
        /// <value>The max size of the cycle number.</value>
        public int MaxCycleNumber
        {
            get { return Constants.MaxCycleNumber; }
        }

        /// <summary>
        /// Gets the operator.
        /// </summary>
        /// <value>The operator.</value>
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
        /// Gets the total quantity.
        /// </summary>
        /// <value>The total quantity.</value>
        public long TotalQuantity
        {
            // No setter: UpdateTotalQuantity writes the field and raises the change itself.
            get { return _totalQuantity; }
        }

        /// <summary>
        /// Gets or sets the cycle number.
        /// </summary>
        /// <value>The cycle number.</value>
        public int CycleNo
        {
            get { return Model.CycleNo; }
            set
            {
                if (Model.CycleNo != value)
                {
                    Model.CycleNo = value;
                    RaisePropertyChanged(() => CycleNo);
                    // The process commands are re-queried after a cycle number edit so their
                    // enabled state follows the changed model.
                    RefreshProcessButtons();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cycle read only.
        /// </summary>
        /// <value><c>true</c> if this instance is cycle read only; otherwise, <c>false</c>.</value>
        public bool IsCycleReadOnly
        {
            // Inverse of the model flag; raised by SetViewMode after each fetch because the model
            // object is replaced.
            get { return !Model.IsCycleChangeAllowed; }
        }

        /// <summary>
        /// Gets or sets the names of the loaded trolleys.
        /// </summary>
        /// <value>The trolley names.</value>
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

        /// <summary>
        /// Gets the selected pack.
        /// </summary>
        /// <value>The selected pack.</value>
        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    // RefreshProcessButtons runs before _canFailAll is recomputed, so
                    // OnSelectedPackChanged raises CanExecuteChanged for the two fail commands
                    // again with the updated flag.
                    RefreshProcessButtons();
                    OnSelectedPackChanged();
                }
            }
        }

        /// <summary>
        /// Gets the packs.
        /// </summary>
        /// <value>The packs.</value>
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        /// <summary>
        /// Gets or sets the autoclave notes.
        /// </summary>
        /// <value>The autoclave notes.</value>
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

        /// <summary>
        /// Gets or sets the id of the Autoclave Note.
        /// </summary>
        /// <value>The note id.</value>
        public Guid? AutoclaveNoteId
        {
            get { return Model.AutoclaveNoteId; }
            set
            {
                if (Model.AutoclaveNoteId != value)
                {
                    Model.AutoclaveNoteId = value;
                    RaisePropertyChanged(() => AutoclaveNoteId);

                    // Choosing a list note clears the free-text note and NoteText does the
                    // reverse, so after either setter with a non-null value the model holds one
                    // note kind. Setting null here leaves NoteText as it was.
                    if (Model.AutoclaveNoteId != null)
                    {
                        Model.NoteText = null;
                        RaisePropertyChanged(() => NoteText);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the free format note text.
        /// </summary>
        /// <value>The note text.</value>
        public string NoteText
        {
            get { return Model.NoteText; }
            set
            {
                if (Model.NoteText != value)
                {
                    Model.NoteText = value;
                    RaisePropertyChanged(() => NoteText);

                    // Any non-null text, including an empty string, clears the list note
                    // selection.
                    if (Model.NoteText != null)
                    {
                        Model.AutoclaveNoteId = null;
                        RaisePropertyChanged(() => AutoclaveNoteId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the label for switching the note type.
        /// </summary>
        /// <value>The note type label.</value>
        public string NoteTypeLabel
        {
            get 
            {
                // The label names the mode the toggle switches to, not the current one: in
                // free-format mode it offers the drop-down notes.
                if (_isFreeFormatNote)
                    return "Drop Down Notes";
                else
                    return "Free Format Note";
            }
        }

        /// <summary>
        /// Toggled by SetNoteType and set by SetViewMode from whether the fetched load already has
        /// note text.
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
        /// Gets the external machine status.
        /// </summary>
        /// <value>The external machine status.</value>
        public string ExternalMachineStatus
        {
            get 
            {
                // For the IPR system the cycle status wins over the machine status, and empty text
                // is shown when neither has arrived. Every other case, including a load with no
                // external system, falls to _steelcoMachineStatusResult, where StillProcessing
                // shows as Running and any other result as Stopped.
                if (Model.ExternalSystem.HasValue)
                {
                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                        return _iprMachineCycleStatusResult == null ? (_iprMachineStatusResult == null ? string.Empty : _iprMachineStatusResult.Status) : _iprMachineCycleStatusResult.Status;
                }

                return _steelcoMachineStatusResult == null ? string.Empty : _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillProcessing ? "Running" : "Stopped";
            }
        }

        /// <summary>
        /// Gets the external cycle result.
        /// </summary>
        /// <value>The external cycle result.</value>
        public string ExternalResult
        {
            get 
            {
                // Prefers the live result and falls back to the result stored on the load's
                // external link, then to empty text. Example: an IPR load with no cycle status but
                // a stored link whose result is Passed shows Passed.
                if (Model.ExternalSystem.HasValue)
                {
                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                        return _iprMachineCycleStatusResult == null ? (Model == null || Model.CycleExternalDetail == null ? string.Empty : Model.CycleExternalDetail.ExternalCycleResult) : _iprMachineCycleStatusResult.Result;
                }

                return _steelcoMachineStatusResult == null ? (Model == null || Model.CycleExternalDetail == null ? string.Empty : Model.CycleExternalDetail.ExternalCycleResult) : _steelcoMachineStatusResult.ResultEnum.ToString();
            }
        }

        /// <summary>
        /// Gets the profiles used by the chambers.
        /// </summary>
        /// <value>The profiles used.</value>
        public string ProfilesUsed
        {
            get 
            {
                // Comma-joined profile names of the cycle's chambers: chambers using profiles A
                // and B give "A, B". Empty when no cycle status has been received.
                return _iprMachineCycleStatusResult == null ? string.Empty : string.Join(", ", _iprMachineCycleStatusResult.Chambers.Select(c => c.ProfileName));
            }
        }

        /// <summary>
        /// Gets the external failure message.
        /// </summary>
        /// <value>The failure message.</value>
        public string FailureMessage
        {
            get 
            {
                if (Model.ExternalSystem.HasValue)
                {
                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                    {
                        if (_iprMachineCycleStatusResult == null)
                            return string.Empty;

                        // Only the first IPR message is shown here, with an ellipsis when there
                        // are more: two messages give the first one followed by "...". ViewMessage
                        // shows the full list.
                        int _failMessageCount = _iprMachineCycleStatusResult.FailureMessages.Count();

                        if (_failMessageCount == 0)
                            return string.Empty;

                        if (_failMessageCount == 1)
                            return _iprMachineCycleStatusResult.FailureMessages.First();

                        return _iprMachineCycleStatusResult.FailureMessages.First() + "...";
                    }
                }

                // Loads that are not on the IPR system show the failure reason from
                // _steelcoMachineStatusResult, or empty text when there is none or it is blank.
                return _steelcoMachineStatusResult == null || string.IsNullOrWhiteSpace(_steelcoMachineStatusResult.FailureReason)
                                    ? string.Empty : _steelcoMachineStatusResult.FailureReason;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the IPR details are shown.
        /// </summary>
        public bool ShowIPRDetails
        {
            get { return _showIPRDetails; }
            set
            {
                // No equality check: every assignment re-raises the whole set of dependent display
                // properties through UpdateExternalDisplayDetails, including ShowIPRDetails
                // itself.
                _showIPRDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the external details are shown.
        /// </summary>
        public bool ShowExternalDetails
        {
            get { return _showExternalDetails; }
            set
            {
                // Same pattern as ShowIPRDetails; many computed properties below read this flag.
                _showExternalDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the chamber column is shown.
        /// </summary>
        public bool ShowChamberColumn
        {
            // The machine status is read only when ShowIPRDetails is true, so this getter requires
            // a machine status result whenever IPR details are shown.
            get { return ShowIPRDetails && _iprMachineStatusResult.IsMultiChamber; }
        }

        /// <summary>
        /// Gets a value indicating whether the failure message is shown.
        /// </summary>
        public bool ShowFailureMessage
        {
            get 
            {
                // True when external details are shown and either the IPR cycle result is Failed
                // or _steelcoMachineStatusResult reports Aborted or Failed.
                return _showExternalDetails && ((_iprMachineCycleStatusResult != null && _iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed) ||
                                                (_steelcoMachineStatusResult != null && (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Aborted ||
                                                                                            _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Failed)));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cycle needs releasing in IPR.
        /// </summary>
        public bool CycleNeedingRelease
        {
            // True only when IPR details are shown, the machine requires release, the cycle has no
            // release action recorded and a link detail exists. It gates the operator check in
            // ValidateMachineDetails, the password prompt and whether release or return requests
            // are sent.
            get { return _showIPRDetails && _iprMachineStatusResult != null && _iprMachineStatusResult.IsReleaseRequired &&
                                            _iprMachineCycleStatusResult.ReleaseAction == null && _externalCycleLinkDetails != null; }
        }

        /// <summary>
        /// Gets a value indicating whether the cycle can be released with an alternative profile.
        /// </summary>
        public bool CanReleaseWithAlternativeProfile
        {
            // Adds a Failed IPR cycle result on top of CycleNeedingRelease.
            get { return CycleNeedingRelease && _iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed; }
        }

        /// <summary>
        /// Gets a value indicating whether the operator password is required.
        /// </summary>
        public bool OperatorPasswordRequired
        {
            // The password is asked for only when a release is pending and the operator check said
            // a password is required.
            get { return CycleNeedingRelease && _iprOperatorStatusResult != null && _iprOperatorStatusResult.IsPasswordRequired; }
        }

        /// <summary>
        /// Returns Custom Enabled logic 
        /// </summary>
        /// <returns>bool</returns>
        public bool CanViewMessage()
        {
            // Enabled when either external source has a failure message; RefreshProcessButtons
            // re-queries it after the external check and other state changes.
            return (_iprMachineCycleStatusResult != null && _iprMachineCycleStatusResult.FailureMessages.Any()) || 
                        (_steelcoMachineStatusResult != null && !string.IsNullOrWhiteSpace(_steelcoMachineStatusResult.FailureReason));
        }

        public void ViewMessage()
        {
            // IPR loads show all failure messages one per line; any other load shows the single
            // failure reason from _steelcoMachineStatusResult.
            if (Model.ExternalSystem.HasValue)
            {
                if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                {
                    RaiseNotificationRequest("Failure Messages", string.Join(Environment.NewLine, _iprMachineCycleStatusResult.FailureMessages));
                    return;
                }
            }

            RaiseNotificationRequest("Failure Message", _steelcoMachineStatusResult.FailureReason);
        }

        /// <summary>
        /// Gets or sets the operator password.
        /// </summary>
        /// <value>The operator password.</value>
        public string OperatorPassword
        {
            get { return _operatorPassword; }
            set
            {
                _operatorPassword = value;
                RaisePropertyChanged(() => OperatorPassword);
            }
        }

        /// <summary>
        /// Gets or sets the external machine status label.
        /// </summary>
        /// <value>The label.</value>
        public string ExternalMachineStatusLabel
        {
            get { return _externalMachineStatusLabel; }
            set
            {
                // Set with the external system name as prefix in GetExternalMachineUnloadDetails.
                _externalMachineStatusLabel = value;
                RaisePropertyChanged(() => ExternalMachineStatusLabel);
            }
        }

        /// <summary>
        /// Gets or sets the external machine result label.
        /// </summary>
        /// <value>The label.</value>
        public string ExternalMachineResultLabel
        {
            get { return _externalMachineResultLabel; }
            set
            {
                _externalMachineResultLabel = value;
                RaisePropertyChanged(() => ExternalMachineResultLabel);
            }
        }

        /// <summary>
        /// Gets the chambers.
        /// </summary>
        /// <value>The chambers.</value>
        public ObservableCollection<IprUpdateCycleChamberDTO> Chambers
        {
            get { return _chambers; }
            set
            {
                _chambers = value;
                RaisePropertyChanged(() => Chambers);
            }
        }
        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        /// <value>The profiles.</value>
        public ObservableCollection<IprForeignKeyItem> Profiles
        {
            get { return _profiles; }
            set
            {
                if (_profiles != value)
                {
                    _profiles = value;
                    RaisePropertyChanged(() => Profiles);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the external system is connected.
        /// </summary>
        public bool IsConnectedExternal
        {
            get { return _isConnectedExternal; }
            set
            {
                // ShowCycleNumberIcon reads this flag, so its change is raised here too, together
                // with IsRemoveExternalLinkVisible.
                if (_isConnectedExternal != value)
                {
                    _isConnectedExternal = value;
                    RaisePropertyChanged(() => IsConnectedExternal);
                    RaisePropertyChanged(() => ShowCycleNumberIcon);
                    RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cycle numbers are in sync.
        /// </summary>
        public bool AreCycleNumbersInSync
        {
            get { return _areCycleNumbersInSync; }
            set
            {
                if (_areCycleNumbersInSync != value)
                {
                    _areCycleNumbersInSync = value;
                    RaisePropertyChanged(() => AreCycleNumbersInSync);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the connection icon is shown.
        /// </summary>
        public bool ShowConnectionIcon
        {
            // Requires external details shown, the site link enabled and a non-blank external
            // machine reference on the load.
            get { return ShowExternalDetails && _siteExternalLinkEnabled && !string.IsNullOrWhiteSpace(Model.ExternalMachineReference); }
        }

        /// <summary>
        /// Gets a value indicating whether the cycle number icon is shown.
        /// </summary>
        public bool ShowCycleNumberIcon
        {
            // Shown only once CheckCycleNumberInSync has compared the numbers while the external
            // system is connected.
            get { return ShowConnectionIcon && IsConnectedExternal && _cycleSyncChecked; }
        }

        /// <summary>
        /// Gets or sets the external cycle number.
        /// </summary>
        /// <value>The external cycle number.</value>
        public int ExternalCycleNumber
        {
            get { return _externalCycleNumber; }
            set
            {
                _externalCycleNumber = value;
                RaisePropertyChanged(() => ExternalCycleNumber);
            }
        }

        #region Command Logic

        private bool CanFailItem()
        {
            // A selected, not yet failed pack on a savable load. Because selecting a pack already
            // clears _canFailAll, the last check matters right after a fetch, when _canFailAll is
            // recomputed from the packs without looking at the selection.
            return SelectedPack != null && !SelectedPack.IsFailedAutoclave && CanSave() && !_canFailAll;
        }

        private void FailItem()
        {
            // The fail type to be used in the call back
            string failType = "Item";
                        
            // Confirming passes the "Item" fail type to RaiseFailReturnSelectionRequest; declining
            // clears the selection, which recomputes _canFailAll and can re-enable fail-all.
            RaiseConfirmInteractionRequest("Fail Item", "Are you sure you wish to fail the selected item?", (confirmed) =>
            {
                if (confirmed)
                {          
                    RaiseFailReturnSelectionRequest(failType);                    
                }
                else
                {
                    SelectedPack = null;
                }
            });           
        }

        /// <summary>
        /// Maps the chosen return option to a pack process type: ToAutoclave fails to the
        /// autoclave, ToPacking and ToWashArea send the pack to those areas. Any other option name
        /// keeps None, in which case FailPack still marks the pack failed on screen but
        /// SavePackForAutoclave sends nothing.
        /// </summary>
        private void FailItemReason(OptionViewModel selectedQuickOption, string failureReason)
        {
            // Default Failure Process
            PackProcessTypeEnum processType = PackProcessTypeEnum.None;

            switch (selectedQuickOption.EnumName)
            {
                case "ToAutoclave":
                    processType = PackProcessTypeEnum.FailedAutoclave;
                    break;
                case "ToPacking":
                    processType = PackProcessTypeEnum.FailedAutoclaveToPacking;
                    break;
                case "ToWashArea":
                    processType = PackProcessTypeEnum.FailedAutoclaveToWash;
                    break;
                default:
                    break;
            }

            FailPack(failureReason, processType);
        }

        private void FailPack(string reason, PackProcessTypeEnum processType)
        {
            // Reason and flag are written to the selected pack first because SavePackForAutoclave
            // copies FailReason from it; clearing the selection afterwards makes fail-all
            // available again if unfailed packs remain.
            SelectedPack.FailReason = reason;
            SelectedPack.IsFailedAutoclave = true;
            SavePackForAutoclave(SelectedPack, processType);
            SelectedPack = null;
        }

        private void SavePackForAutoclave(PackViewModel pack, PackProcessTypeEnum processType)
        {
            // None means no request. Otherwise the DTO carries the pack's id, pack id, trackable
            // flag, lot, quantity and reason plus this load's id and cycle id, and it is
            // dispatched without a response callback.
            if(processType != PackProcessTypeEnum.None)
            {
                var dto = new ProcessPackAutoclaveDTO
                          {
                              Id = pack.Model.Id,
                              PackId = pack.Model.PackId,
                              IsTrackable = pack.Model.IsTrackable,
                              LotNumber = pack.LotNumber,
                              Quantity = pack.Quantity,
                              ParentEntityId = Model.Id,
                              ProcessType = processType,
                              ReasonText = pack.FailReason,
                              CycleId = Model.CycleId
                          };

                DataService.DispatchRequest<SaveAutoclavePackRequest, AutoclavePackResponse>(new SaveAutoclavePackRequest { Entity = dto });
            }
        }

        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            // The instrument setting is read for each pack. Example: packs of quantity 2 and 3
            // with 10 and 4 instruments give 2*10 + 3*4 = 32 with the setting on and 2 + 3 = 5
            // with it off.
            foreach (PackViewModel t in Packs)
            {
                // Quantity of instruments
                if (SettingService.GetBooleanSetting(SettingEnum.UsePackInstrumentQuantityAutoclave))
                {
                    _totalQuantity += (t.Model.QtyOfInstruments * t.Quantity);
                }
                else // normal quantity
                {
                    _totalQuantity += t.Quantity;
                }
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        private void LeaveLoad()
        {
            // Leaving the load saves it with process type Loaded after making sure the model is
            // the one the screen was opened for; no confirmation is asked.
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.Loaded;
                Save(true);
            });
        }

        private bool CanCancelLoad()
        {
            // Cancelling is blocked while the cycle is linked to an external cycle, and needs the
            // cancel permission and a savable load.
            return !IsCycleExternallyLinked && AuthorizationService.HasPermission(PermissionEnum.CancelAutoclaveLoad) && CanSave();
        }

        private void CancelLoad()
        {
            if (!CanCancelLoad()) throw new InvalidOperationException();

            // Only a confirmed prompt continues; declining leaves the load untouched.
            RaiseConfirmInteractionRequest("Cancel Load", "Are you sure you wish to cancel the load? All items will be removed.", (confirmed) =>
            {
                if (confirmed)
                {
                    CancelLoadSaveRequest();                   
                }
            });           
        }

        private void CancelLoadSaveRequest()
        {            
            // Same reload check as the other process saves, then Save with process type Cancelled.
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.Cancelled;
                Save(true);
            });            
        }

        public bool CanFailAll()
        {
            // Combines _canFailAll, which needs no selection and an unfailed pack, with the save
            // gate.
            return _canFailAll && CanSave();
        }

        private void FailAll()
        {
            // When a printout is required and none is attached, the justification prompt replaces
            // the plain confirmation, and that path goes straight on to the return-location
            // choice.
            if (IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                CheckImageOnFailAll();
            }
            else
            {
                FailAllConfirm();
            }
        }

        private void CheckImageOnFailAll()
        {
            string _userPrompt = string.Format("Are you sure you wish to fail the entire load?{0}{0}If so, as no printout image or document has been added please either{0}- CANCEL this prompt and add a file{0} - or confirm why one cannot be added.", Environment.NewLine);

            // Text is mandatory and up to 250 characters. Confirming stores it as a CycleImageDTO
            // marked NoImage, which also satisfies the missing-image check on any later attempt;
            // cancelling does nothing, so the user can attach a file first.
            RaiseQuickTextRequest("Fail Load", new QuickTextDTO {
                                                                    UserPrompt = _userPrompt,
                                                                    MaxQuickTextLength = 250,
                                                                    QuickText = string.Empty,
                                                                    IsTextOptional = false
                                                                },
                                                (confirmed, content) =>
                                                {
                                                    if (confirmed)
                                                    {
                                                        Model.CycleImage = new CycleImageDTO
                                                        {
                                                            Note = content.QuickText,
                                                            NoImage = true
                                                        };

                                                        RaiseFailReturnSelectionRequest("All");
                                                    }
                                                });
        }

        private void FailAllConfirm()
        {
            // The fail type to be used in the call back
            string failType = "All";
                       
            // Plain confirmation used when no printout is required or one is already attached.
            RaiseConfirmInteractionRequest("Fail Load", "Are you sure you wish to fail the entire load?", (confirmed) =>
            {
                if (confirmed)
                {
                    RaiseFailReturnSelectionRequest(failType);
                }
            });     
        }

        /// <summary>
        /// Maps the chosen return option to a load fail type; the default, also used for unknown
        /// option names, is FailSteriliser.
        /// </summary>
        private void FailAllReason(OptionViewModel selectedQuickOption, string failureReason)
        {
            // Default Failure Process
            AutoclaveProcessTypeEnum loadFailType = AutoclaveProcessTypeEnum.FailSteriliser;

            switch (selectedQuickOption.EnumName)
            {
                case "ToAutoclave":
                    loadFailType = AutoclaveProcessTypeEnum.FailSteriliser;
                    break;
                case "ToPacking":
                    loadFailType = AutoclaveProcessTypeEnum.FailPacking;
                    break;
                case "ToWashArea":
                    loadFailType = AutoclaveProcessTypeEnum.FailDecontam;
                    break;
                default:
                    break;
            }

            FailLoad(failureReason, loadFailType);
        }

        private void FailLoad(string reason, AutoclaveProcessTypeEnum failType)
        {
            // Process type and reason are set on the checked model before the non-conformance
            // step, because CreatePackNCFailALL copies both into its popup message and the final
            // Save sends them.
            CheckModelBeforeSave(() =>
            {
                Model.AutoclaveProcessType = failType;
                Model.ReasonText = reason;
                CheckForNonConformanceFailAllCreation();
             });           
            
        }

        private void OnSelectedPackChanged()
        {
            // With no selection, fail-all is possible while any pack is unfailed; with a selection
            // it is off.
            if (_selectedPack == null)
                _canFailAll = Packs.Any(x => x.IsFailedAutoclave == false);
            else
                _canFailAll = false;

            _failAllCommand.RaiseCanExecuteChanged();
            _failItemCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Test for Non-Conformance

        private void CheckForNonConformanceFailAllCreation()
        {
            // Subscribed before the popup can open so its published result reaches
            // OnNCFailAllChecked; the branches that skip the popup call OnNCFailAllChecked
            // directly, which unsubscribes again.
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Subscribe(OnNCFailAllChecked);

            // Non-conformance records are offered only when the site setting is on and the user
            // holds the permission.
            if (SettingService.GetBooleanSetting(SettingEnum.NonConformanceFailEnabled) && AuthorizationService.HasPermission(PermissionEnum.NonConformanceFailProcess))
            {
                RaiseConfirmInteractionRequest("Non-conformance", "Would you like to add non-conformance record for all failed items?", (confirmed) =>
                {
                    if (confirmed)
                    {
                        CreatePackNCFailALL();
                    }
                    else
                    {
                        OnNCFailAllChecked(true);
                    }
                });
            }
            else
            {
                OnNCFailAllChecked(true);
            }
        }

        private void CreatePackNCFailALL()
        {
            // FailAll true asks the popup for records covering the failed items of this load,
            // carrying the load's process type and reason text.
            var message = new NonConformanceBulkPackFailDTO
                          {
                              ParentId = Model.Id,
                              AutoclaveProcessType = Model.AutoclaveProcessType,
                              IsWasher = false,
                              ModuleReference = AuthorizationService.ActiveModule.Value,
                              FailAll = true,
                              ReasonDetails = Model.ReasonText
                          };

            NavigateToView("PopupRegion", "NonConformanceBulkPackFailView", null, message);
        }

        private void OnNCFailAllChecked(bool isChecked)
        {
            // Unsubscribing first makes the subscription one-shot, so a later publish of this
            // event does not re-run the fail-all save.
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Unsubscribe(OnNCFailAllChecked);

            // A positive result, or skipping the popup, returns the cycle externally if needed and
            // saves. A negative result asks again: Fail All continues the same way, Review stops
            // without saving.
            if(isChecked)
                ReturnCycleInExternalSystem(() => { Save(true); });
            else
            {
                var _message = "No non-conformance records have been created." + Environment.NewLine + Environment.NewLine
                                + "Please review as this was your selected choice.";

                RaiseConfirmInteractionRequest("Non-Conformance", _message, "Fail All", "Review", (confirmedSelection) =>
                {
                    if (confirmedSelection)
                    {
                        ReturnCycleInExternalSystem(() => { Save(true); });
                    }
                });
            }
        }

        private void ReturnCycleInExternalSystem(Action callback)
        {
            // Sends a return only when a release is pending and the operator may return. Result is
            // Fail for FailSteriliser and Pass for the other fail types, so a load failed to
            // packing or decontamination is reported as Pass. The callback runs after the request
            // answers, or at once when nothing is sent.
            if (CycleNeedingRelease && _operatorCanFailExternally)
            {
                // Return Cycle
                DataService.DispatchRequest<ReturnCycleRequest, EmptyResponse>(new ReturnCycleRequest
                {
                    cycleDetails = new IprUpdateCycleDTO
                    {
                        Id = _iprMachineCycleStatusResult.Id,
                        Result = Model.AutoclaveProcessType == AutoclaveProcessTypeEnum.FailSteriliser ? "Fail" : "Pass",
                        UnloadingIPROperatorId = _iprOperatorStatusResult.Id,
                        UnloadingIPROperatorPassword = OperatorPasswordRequired ? _operatorPassword : null,
                        Notes = CreateNoteForIPR(),
                        IsExtraProcess = false,
                        Chambers = Chambers.ToList()
                    }
                },
                (response) =>
                {
                    callback();
                });
            }
            else
            {
                callback();
            }
        }

        private void CheckForNonConformancePackFailCreation()
        {
            // Reached from UnloadSaveRequest when some packs are marked failed; with the setting
            // off, the permission missing or the offer declined, it unloads at once.
            if (SettingService.GetBooleanSetting(SettingEnum.NonConformanceFailEnabled) && AuthorizationService.HasPermission(PermissionEnum.NonConformanceFailProcess))
            {
                RaiseConfirmInteractionRequest("Non-conformance", "Would you like to add non-conformance record for failed item(s)?", (confirmed) =>
                {
                    if (confirmed)
                    {
                        // The failed packs are captured and the counters reset before the first
                        // popup, since each popup result re-enters
                        // InitailizeNonConfromanceCreation.
                        failedPackList = Model.Packs.Where(x => x.IsFailedAutoclave).ToArray();
                        _lastProcessedPack = 0;
                        _bulkNonConformCancelCnt = 0;
                        _bulkNonConformSaveCnt = 0;

                        InitailizeNonConfromanceCreation();
                    }
                    else
                    {
                        UnloadSave();
                    }
                });
            }
            else
            {
                UnloadSave();
            }
        }

        private void InitailizeNonConfromanceCreation()
        {
            // Loop driver: while _lastProcessedPack is inside failedPackList it opens the popup
            // for that pack, and once past the end it summarises. Example: three failed packs with
            // two records saved and one cancelled give the message for 2 items only; all three
            // cancelled give the no-records message; none cancelled unloads without asking.
            if(_lastProcessedPack >= failedPackList.Count())
            {
                // If cancelled some checks, needs to warn
                if(_bulkNonConformCancelCnt > 0)
                {
                    string _message = "No non-conformance records have been created.";

                    // partially cancelled form bulk items
                    if (_bulkNonConformSaveCnt > 0)
                        _message = "Non-conformance records have been created for " + _bulkNonConformSaveCnt + " items only.";

                    _message += Environment.NewLine + Environment.NewLine + "Please review before unloading as this was your selected choice";

                    // Unload saves the load; Review stops without saving.
                    RaiseConfirmInteractionRequest("Non-Conformance", _message, "Unload", "Review", (confirmedSelection) =>
                    {
                        if (confirmedSelection)
                        {
                            UnloadSave();
                        }
                    });
                }
                else // All good, unload as normal
                {
                    UnloadSave();
                }
            }
            else //Ask for Non-Conformance Fail
            {
                // Fetches the pack at the current index; the popup opens only for a non-null
                // entry.
                var fail = failedPackList.ElementAtOrDefault(_lastProcessedPack);

                if (fail != null)
                {
                    CreatePackNonConformance(fail.PackId, fail.IsTrackable, fail.FailReason);
                }
            }
        }

        /// <summary>
        /// Subscribes before navigating so the popup's result for this one pack reaches
        /// OnNCPackFailChecked.
        /// </summary>
        private void CreatePackNonConformance(Guid packId, bool isTrackable, string failReason)
        {
            // Subdcribe, in case returned
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Subscribe(OnNCPackFailChecked);
            // FailAll false with a pack id and trackable flag asks for a record for this pack
            // only, carrying its own fail reason.
            var message = new NonConformanceBulkPackFailDTO
                          {
                              ParentId = Model.Id,
                              IsWasher = false,
                              ModuleReference = AuthorizationService.ActiveModule.Value,
                              FailAll = false,
                              PackId = packId,
                              IsTrackable = isTrackable,
                              ReasonDetails = failReason
                          };

            NavigateToView("PopupRegion", "NonConformanceBulkPackFailView", null, message);

        }

        private void OnNCPackFailChecked(bool isChecked)
        {
            //Unsubscribe in all cases            
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Unsubscribe(OnNCPackFailChecked);

            // Each result counts as saved or cancelled, then the index moves on and the loop
            // continues with the next pack or the summary.
            if (isChecked)
            {
                _bulkNonConformSaveCnt += 1;
            }
            else
            {
                _bulkNonConformCancelCnt += 1;
            }

            _lastProcessedPack += 1;

            InitailizeNonConfromanceCreation();
        }

        #endregion

        #region Active Autoclaves Options

        /// <summary>
        /// Active Autoclaves
        /// </summary>
        private void ActiveAutoclaves()
        {
            // Opens the active autoclaves list in the popup region without parameters.
            NavigateToView("PopupRegion", "ActiveAutoclavesView", null, null);
        }

        #endregion

        #region Manage Autoclave Notes

        /// <summary>
        /// Can Manage Autoclave Notes
        /// </summary>
        public bool CanManageNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ManageAutoclaveNotes);
        }

        /// <summary>
        /// Manage Autoclave Notes.
        /// </summary>
        private void ManageNotes()
        {
            // Flag read by OnNavigatedBackToView so the note list is reloaded once the management
            // popup closes.
            _managedNotes = true;
            NavigateToView("PopupRegion", "AutoclaveNoteManagementView", null, null);
        }

        private bool _managedNotes;

        private void ClearNoteSelection()
        {
            // Through the property so the change is raised; a null id leaves any free-text note in
            // place.
            AutoclaveNoteId = null;
            Model.AutoclaveNoteId = null;
        }

        #endregion

        #region Manage Autoclave Failure Notes

        /// <summary>
        /// Can Manage Autoclave Failure Notes
        /// </summary>
        public bool CanManageFailureNotes()
        {
            // Permission-only guard; RefreshProcessButtons does not re-query it.
            return AuthorizationService.HasPermission(PermissionEnum.ManageAutoclaveFailureNotes);
        }

        /// <summary>
        /// Manage Autoclave Failure Notes.
        /// </summary>
        private void ManageFailureNotes()
        {
            NavigateToView("PopupRegion", "AutoclaveFailureNoteManagementView", null, null);
        }
        #endregion

        #region Add / Remove Note

        private void SetNoteType()
        {
            // Switching to free format also moves focus to the note box; switching back leaves
            // focus alone. Neither note value is cleared here, ClearSpecificNote does that at save
            // time.
            IsFreeFormatNote = !IsFreeFormatNote;

            if(_isFreeFormatNote)
                IsNoteFocused = true;
        }

        private void ClearSpecificNote()
        {
            // Keeps only the note of the current mode: in free-format mode the list note id is
            // dropped, otherwise the text. Called by DispatchSaveRequest right before sending.
            if (Model == null)
                return;

            if (_isFreeFormatNote)
                Model.AutoclaveNoteId = null;
            else
                Model.NoteText = null;
        }

        #endregion

        #region Remove External Link

        public bool IsRemoveExternalLinkVisible
        {
            // Visible whenever the load carries an external link detail, regardless of connection
            // state.
            get { return IsCycleExternallyLinked; }
        }

        public bool IsCycleExternallyLinked
        {
            // A link detail on the model also blocks CancelLoad and enables RemoveExternalLink.
            get { return Model != null && Model.CycleExternalDetail != null ;}
        }

        /// <summary>
        /// Determines whether the external link can be removed.
        /// </summary>
        /// <returns>bool</returns>
        private bool CanRemoveExternalLink()
        {
            return IsCycleExternallyLinked;
        }

        /// <summary>
        /// Shows the external link details and offers to remove the link.
        /// </summary>
        private void RemoveExternalLink()
        {
            if (!CanRemoveExternalLink()) throw new InvalidOperationException();

            // Shows the linked cycle number and start time, then end time and result only when the
            // cycle has finished; times use the day-month-year pattern given.
            string _cirMessage = "IPR linked cycle is " + Model.CycleExternalDetail.ExternalMachineCycleNo + " which started at " + Model.CycleExternalDetail.StartTime.ToString("dd/MM/yyyy HH:mm:ss");

            if (Model.CycleExternalDetail.EndTime.HasValue)
                _cirMessage += " and finished " + Model.CycleExternalDetail.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss") + " with a result of " + Model.CycleExternalDetail.ExternalCycleResult;

            _cirMessage += Environment.NewLine + Environment.NewLine + "Do you wish to remove the current link?";

            RaiseConfirmInteractionRequest("Cycle Link Details", _cirMessage.ToString(), cirResult =>
            {
                // Confirming calls the overload with the link id, which clears local link state
                // when the unlink request answers.
                if (cirResult)
                    // Cancel the existing Link
                    RemoveExternalLink(Model.CycleExternalDetail.Id);
            });
        }

        #endregion

        #region Add Printout Ticket

        public bool IsAddTicketPrintoutVisible
        {
            // True when the load requires a cycle printout; Unload and FailAll then ask for a file
            // or a justification when none is attached.
            get { return Model != null && Model.CycleImageRequired; }
        }

        private void AddImage()
        {
            // there is an attached file already
            if (Model.CycleImage != null)
            {
                // An existing printout or justification is replaced only after confirmation.
                RaiseConfirmInteractionRequest("Printout Already Assigned", "Do you want to replace the already added file with a new one?", c =>
                {
                    if (c)
                        AddMedia();
                });
            }
            else
            {
                AddMedia();
            }
        }

        private void AddMedia()
        {
            // FromFunction and the file filter are passed to the media popup; the chosen file
            // comes back through the MediaFileDTO event subscribed in OnViewActivated and lands in
            // OnMediaFileAdded.
            var uriQuery = new UriQuery {
                                            { "FromFunction", MediaSourceEnum.External.ToString() },
                                            { "AllowedDocumentTypes", "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.pro)|*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.ppt;*.pptx;*.pro" }
                                         };

            NavigateToView("PopupRegion", "MediaAddFileView", uriQuery, null);
        }

        private void OnMediaFileAdded(MediaFileDTO file)
        {
            // A null file is ignored; otherwise any earlier printout or NoImage justification is
            // replaced by the file's type, stream, name, note and resize flag.
            if(file == null) return;

            Model.CycleImage = new CycleImageDTO
            {
                FileType = file.FileType,
                FileStream = file.FileStream,
                FileName = file.FileName,
                Note = file.Note,
                IsResized = file.IsImageResized
            };
        }
        #endregion

        #region Base Override Implementation

        /// <summary>
        /// Locks the autoclave and loads the load for unloading.
        /// </summary>
        /// <param name="id">The autoclave id.</param>
        /// <param name="callback">Called when the load has been loaded.</param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // A fresh default model is set first so bindings have a Model during the asynchronous
            // fetch; the lock request, pack clearing and external reset also happen before the
            // load arrives.
            CreateDefaultModel();
            _originalId = id;
            LockAutoclave(id);
            Title = "Unload Autoclave";
            Operator = AuthorizationService.OperatorFullName;
            _packs.Clear();
            ResetExternalData();

            DataService.DispatchRequest<GetAutoclaveLoadRequest, AutoclaveLoadResponse>(new GetAutoclaveLoadRequest { EntityId = id , isUnloading = true},
                                                                                        response =>
                                                                                        {
                                                                                            // Process type is reset to None so nothing is saved
                                                                                            // until the user picks an action; SetViewMode then
                                                                                            // opens the save gate and runs the callback.
                                                                                            Model = response.Entity;
                                                                                            Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.None;
                                                                                            SetViewMode(callback);

                                                                                            // Fail-all availability comes from the fetched
                                                                                            // packs, ignoring any selection, and both fail
                                                                                            // commands are re-queried.
                                                                                            _canFailAll = Model.Packs.Any(x => x.IsFailedAutoclave == false);
                                                                                            _failAllCommand.RaiseCanExecuteChanged();
                                                                                            _failItemCommand.RaiseCanExecuteChanged();

                                                                                            // The external machine check runs only for loads
                                                                                            // that carry an external machine reference.
                                                                                            if (!string.IsNullOrWhiteSpace(Model.ExternalMachineReference))
                                                                                            {
                                                                                                CheckExternalMachineDetails();
                                                                                            }
                                                                                        });

        }

        /// <summary>
        /// Called when the view is navigated back to. 
        /// Override this method to re-initialize the view when navigated back            
        /// to within a region (do not call the base class).
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // The note lookup is reloaded only when the user went to note management from this
            // screen.
            if (_managedNotes)
            {
                _managedNotes = false;
                InitAutoclaveNoteLookUp();
            }
        }

        protected override void CreateDefaultModel()
        {
            Model = new AutoclaveLoadDTO();
        }

        /// <summary>
        /// Gets this instance can save.
        /// </summary>
        /// <returns>
        /// A bool indicating whether this instance can save
        /// </returns>
        public override bool CanSave()
        {
            // The save gate is checked before the base rules, so every command guarded by CanSave
            // is off while a save is in flight.
            return _allowSaveProcess && base.CanSave();
        }

        /// <summary>
        /// Reloads the model if it is not the original one, then continues.
        /// </summary>
        /// <param name="callback">Called when the model is ready</param>
        private void CheckModelBeforeSave(Action callback)
        {
            // When the model was replaced by a different load, the original load is refetched and
            // SetViewMode reopens the save gate before the callback runs; otherwise the callback
            // runs straight away.
            if (_originalId != Model.Id)
                RefreshModel(_originalId, callback);
            else
                callback();
        }

        /// <summary>
        /// Cans the unload.
        /// </summary>
        /// <returns>bool</returns>
        private bool CanUnload()
        {
            return CanSave();
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>
        private void Unload()
        {
            if (!CanUnload()) throw new InvalidOperationException();

            // Ask for ticket printout
            if (IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                // No file and no justification yet, so one is asked for first; that prompt
                // continues with the same release-then-alerts chain.
                CheckImageOnUnload();
            }
            else
            {
                // The external release is requested first; pack alerts, non-conformance prompts
                // and the save follow in its callback.
                ReleaseCycleInExternalSystem(() => 
                            {
                                GetPackAlertsOnUnload();
                            });
            }
        }

        private void CheckImageOnUnload()
        {
            string _userPrompt = string.Format("No printout image or document has been added.{0}{0}Please add the file or confirm why one cannot be added.", Environment.NewLine);

            RaiseQuickTextRequest("Pass Load", new QuickTextDTO
                                  {
                                      UserPrompt = _userPrompt,
                                      MaxQuickTextLength = 250,
                                      QuickText = string.Empty,
                                      IsTextOptional = false
                                  }, (confirmed, content) =>
                                  {
                                      if (confirmed)
                                      {
                                          // Confirming stores the text as a NoImage justification
                                          // and continues the unload; cancelling stops here.
                                          Model.CycleImage = new CycleImageDTO
                                          {
                                              Note = content.QuickText,
                                              NoImage = true
                                          };

                                          ReleaseCycleInExternalSystem(() =>
                                          {
                                              GetPackAlertsOnUnload();
                                          });
                                      }
                                  });
        }

        private void ReleaseCycleInExternalSystem(Action callback)
        {
            // Sends a release only when a release is pending and the operator may release. On the
            // unload path the process type has not been set to Unloaded yet, so Result is Pass
            // unless the model already holds FailSteriliser; notes come from CreateNoteForIPR and
            // the password is sent only when required.
            if (CycleNeedingRelease && _operatorCanUnloadExternally)
            {
                // Release Cycle
                DataService.DispatchRequest<ReleaseCycleRequest, EmptyResponse>(new ReleaseCycleRequest
                {
                    cycleDetails = new IprUpdateCycleDTO
                    {
                        Id = _iprMachineCycleStatusResult.Id,
                        Result = Model.AutoclaveProcessType == AutoclaveProcessTypeEnum.FailSteriliser ? "Fail" : "Pass",
                        UnloadingIPROperatorId = _iprOperatorStatusResult.Id,
                        UnloadingIPROperatorPassword = OperatorPasswordRequired ? _operatorPassword : null,
                        Notes = CreateNoteForIPR(),
                        IsExtraProcess = false,
                        Chambers = Chambers.ToList()
                    }
                },
                (response) =>
                {
                    callback();
                });
            }
            else
            {
                callback();
            }
        }

        private string CreateNoteForIPR()
        {
            // Attach any notes
            string notes = IsFreeFormatNote ? Model.NoteText : GetNoteFromList();

            // The failure reason is appended only for a steriliser failure. Example: note text
            // "Door checked" and reason "Low temperature" give the note, a blank line, "Failure
            // Reason:" and the reason on its own line.
            if (Model.AutoclaveProcessType == AutoclaveProcessTypeEnum.FailSteriliser)
                notes += Environment.NewLine + Environment.NewLine + "Failure Reason:" + Environment.NewLine + Model.ReasonText;

            return notes;
        }

        private string GetNoteFromList()
        {
            // Empty text when no list note is selected or its id is not in the current list;
            // otherwise the note's description.
            if(!AutoclaveNotes.Any(n => n.Id == Model.AutoclaveNoteId))
                return string.Empty;

            return AutoclaveNotes.First(n => n.Id == Model.AutoclaveNoteId).Description;
        }

        private void GetPackAlertsOnUnload()
        {
            // Runs after the model check so the alert query uses packs of the load the screen was
            // opened for.
            CheckModelBeforeSave(() =>
            {
                ProcessPackAlertsOnUnload();
            });
        }

        private void ProcessPackAlertsOnUnload()
        {
            // Only packs with an alert or flag that are not already failed are checked. In the
            // callback, a refusal with locked packs fails those packs; any other answer, including
            // a refusal with no locked packs, goes on to the unload save.
            List<Guid> _packIds = Model.Packs.Where(p => p.IsAlertOrFlagAssigned && !p.IsFailedAutoclave).Select(id => id.PackDetailId).ToList();

            if (_packIds.Count > 0)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement { PackDetailIds = _packIds,
                                                                          ScannedArea = ScannedAreaEnum.AutoclaveUnload,
                                                                          ListCallback = ((canProceed, info, Lockedpacks) => 
                                                                                {
                                                                                    // failed items
                                                                                    if (!canProceed && Lockedpacks.Count > 0)
                                                                                    {
                                                                                        FailItemsLockedByAlert(Lockedpacks, info);
                                                                                    }
                                                                                    else
                                                                                    { UnloadSaveRequest(); }
                                                                                })
                                                                          });
            }
            else
            {
                UnloadSaveRequest();
            }
        }

        private void FailItemsLockedByAlert(List<Guid> LockedPacks, string info)
        {
            // Alert information becomes the load's reason text, and each locked pack detail id is
            // mapped to its pack id in Model.IdList; ids not found among the load's packs are
            // skipped. The packs' IsFailedAutoclave flags are not set here, so the next step looks
            // only at packs failed earlier.
            Model.ReasonText = info;
            Model.IdList = new List<Guid>();

            foreach (var id in LockedPacks)
            {
                var _packLockedId = Model.Packs.FirstOrDefault(x => x.PackDetailId == id);
                if (_packLockedId != null)
                    Model.IdList.Add(_packLockedId.PackId);
            }

            UnloadSaveRequest();
        }

        private void UnloadSaveRequest()
        {
            // Packs marked failed go through the non-conformance offer first; otherwise the load
            // is unloaded directly.
            if (Model.Packs.Any(x => x.IsFailedAutoclave))
            {
                CheckForNonConformancePackFailCreation();
            }
            else
            {
                UnloadSave();
            }
        }

        private void UnloadSave()
        {
            // Final step of every unload path: process type Unloaded and a save.
            Model.AutoclaveProcessType = AutoclaveProcessTypeEnum.Unloaded;
            Save(true);
        }

        /// <summary>
        /// Saves the model.
        /// </summary>
        /// <param name="onSaved">Called when the model has been saved</param>
        protected override void DispatchSaveRequest(Action<AutoclaveLoadDTO> onSaved)
        {
            // Nothing is sent, and onSaved is not called, while the process type is None or the
            // gate is closed. Before sending, the gate is closed, the buttons are refreshed, the
            // pack list is emptied so the saved entity carries none, and the unused note kind is
            // cleared.
            if (Model.AutoclaveProcessType != AutoclaveProcessTypeEnum.None && _allowSaveProcess)
            {
                _allowSaveProcess = false;
                RefreshProcessButtons();
                Model.Packs = new List<PackTrackingAutoclaveDTO>();

                // Clear other text option
                ClearSpecificNote();

                DataService.DispatchRequest<SaveAutoclaveLoadRequest, AutoclaveLoadResponse>(new SaveAutoclaveLoadRequest { Entity = Model }, response => onSaved(response.Entity));
            }
        }

        /// <summary>
        /// Called when save has completed successfully
        /// </summary>
        /// <param name="entity">The model</param>
        protected override void OnSaved(AutoclaveLoadDTO entity)
        {
            // The server entity is replaced by a blank DTO with process type None before the base
            // handling, so base.OnSaved receives that blank model rather than the saved load.
            entity = new AutoclaveLoadDTO();
            entity.AutoclaveProcessType = AutoclaveProcessTypeEnum.None; 

            base.OnSaved(entity);
            
        }

        /// <summary>
        /// Gets the save permission.
        /// </summary>
        /// <returns>A permission</returns>
        protected override PermissionEnum GetSavePermission()
        {
            // The permission checked for saving on this screen is the unpack permission.
            return PermissionEnum.UnpackAutoclaveLoad;
        }

        private void SetViewMode(Action callback)
        {
            // Raises the properties that read the model directly, since a new model object was
            // assigned.
            RaisePropertyChanged(() => CycleNo);
            RaisePropertyChanged(() => IsCycleReadOnly);
            RaisePropertyChanged(() => AllowMultipleTrolleyLoad);
            RaisePropertyChanged(() => IsAddTicketPrintoutVisible);

            // Check for existing 
            if (!string.IsNullOrEmpty(Model.NoteText))
            {
                // Free-format mode is chosen when the fetched load already has note text,
                // otherwise drop-down mode.
                IsFreeFormatNote = true;
                RaisePropertyChanged(() => NoteText);
            }
            else
                IsFreeFormatNote = false;

            // Packs, total and trolley names are rebuilt before the save gate opens and the
            // callback runs.
            InitPacks();

            // The gate opens only here, so a load becomes savable after every fetch, including the
            // refresh before a process save.
            _allowSaveProcess = true;
            RefreshProcessButtons();
            callback();
        }

        private void RefreshProcessButtons()
        {
            // Re-queries every process command except the note, printout and active-autoclave
            // ones, whose guards read only permissions or are absent.
            _failItemCommand.RaiseCanExecuteChanged();
            _failAllCommand.RaiseCanExecuteChanged();
            _cancelLoadCommand.RaiseCanExecuteChanged();
            _unloadCommand.RaiseCanExecuteChanged();
            _leaveLoadCommand.RaiseCanExecuteChanged();
            _removeExternalLinkCommand.RaiseCanExecuteChanged();
            _viewMessageCommand.RaiseCanExecuteChanged();
        }

        private void InitAutoclaveTrolleyName()
        {
            // Trolley names are sorted and joined with commas: trolleys B and A give "A, B". The
            // field is built directly and one change is raised; a load without trolleys shows "No
            // Trolley Loaded" through the setter.
            if (Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
            {
                _autoclaveTrolleyName = string.Empty;

                foreach (var trolley in Model.AutoclaveTrolleys.OrderBy(x => x.Name))
                {
                    if (!string.IsNullOrEmpty(_autoclaveTrolleyName))
                        _autoclaveTrolleyName += ", ";

                    _autoclaveTrolleyName += trolley.Name;
                }

                RaisePropertyChanged(() => AutoclaveTrolleyName);
            }
            else
            {
                AutoclaveTrolleyName = "No Trolley Loaded";
            }
        }

        private void InitPacks()
        {
            _packs.Clear();

            // Newest pack first by load time; no row is marked as last scanned.
            foreach (PackTrackingAutoclaveDTO pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _packs.Add(new PackViewModel(pack, false));
            }

            UpdateTotalQuantity();
            InitAutoclaveTrolleyName();
        }

        protected override void InitViewData()
        {
            // After base initialisation the note lookup list is requested.
            base.InitViewData();
            InitAutoclaveNoteLookUp();
        }

        private void RefreshModel(Guid id, Action callback)
        {
            // Refetch with isRefresh set; unlike the navigation fetch it keeps whatever process
            // type the server returns, and the callbacks passed through CheckModelBeforeSave set
            // the one they need after SetViewMode.
            DataService.DispatchRequest<GetAutoclaveLoadRequest, AutoclaveLoadResponse>(true, new GetAutoclaveLoadRequest { EntityId = id, isUnloading = true, isRefresh = true },
                                                                                        response =>
                                                                                        {
                                                                                            Model = response.Entity;
                                                                                            SetViewMode(callback);
                                                                                        });
        }

        /// <summary>
        /// Called when the view is activated.
        /// Override to perform any work required during activation.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The shared refresh timer is reset while this screen is active and restarted on
            // deactivation; the media file subscription follows the same activate and deactivate
            // pairing.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Reset);

            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Subscribe(OnMediaFileAdded);
        }

        /// <summary>
        /// Called when the view is deactivating.
        /// Override to perform any work required during deactivation.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Locks are released and the session ended only if the lock was not refused; the
            // trolleys are unlocked before the autoclave.
            if(_isSuccesfulLock)
            {
                UnlockTrolley();
                UnlockAutoclave();
                EndSession();
            }
            
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);

            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Unsubscribe(OnMediaFileAdded);
        }

        /// <summary>
        /// Raises the view got focus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // RaisePropertyChanged with an empty name tells bindings that every property changed,
            // so all of them re-read with error reporting on.
            IsErrorReportingDisabled = false;
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Raises the view lost focus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Reporting is switched off before the full refresh, the reverse order of
            // OnViewGotFocus.
            IsErrorReportingDisabled = true;
            RaisePropertyChanged(string.Empty);
            base.OnViewLostFocus();
        }
        #endregion

        /// <summary>
        /// Locks the autoclave.
        /// </summary>
        /// <param name="autoclaveId">The autoclave id.</param>
        private void LockAutoclave(Guid autoclaveId)
        {
            // The flag is set before the response arrives and stays true for an empty id, where no
            // request is sent. A refused lock clears it, goes back, and restarts the refresh timer
            // once the message is closed.
            _isSuccesfulLock = true;

            if (autoclaveId != Guid.Empty)
            {
                DataService.DispatchRequest<LockAutoclaveRequest, LockUnlockResponse>(new LockAutoclaveRequest { AutoclaveId = autoclaveId },
                                                                                      result =>
                                                                                      {
                                                                                          if (!result.IsSuccess)
                                                                                          {
                                                                                              _isSuccesfulLock = false;
                                                                                              GoBack();

                                                                                              RaiseNotificationRequest("Autoclave Already Locked", result.FailureReason, () =>
                                                                                              {
                                                                                                  EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
                                                                                              }); 
                                                                                          }
                                                                                      });
            }
        }

        private void UnlockAutoclave()
        {
            // Model.Id is used as the autoclave id here, as in the external machine check.
            DataService.DispatchRequest<UnlockAutoclaveRequest, LockUnlockResponse>(new UnlockAutoclaveRequest { AutoclaveId = Model.Id });
        }

        private void LockTrolley(Guid trolleyId)
        {
            // Marks one trolley as loaded into the autoclave; an empty id sends nothing.
            if (trolleyId != Guid.Empty)
                DataService.DispatchRequest<LockAutoclaveTrolleyRequest, LockUnlockResponse>(new LockAutoclaveTrolleyRequest
                {
                    AutoclaveTrolleyId = trolleyId,
                    IsLoadedIntoAutoclave = true
                });           
        }       

        private void UnlockTrolley()
        {
            // One unlock request per trolley on the load, each without a response callback.
            if(Model.AutoclaveTrolleys != null && Model.AutoclaveTrolleys.Any())
            {
                foreach (var _trolley in Model.AutoclaveTrolleys)
                {
                    DataService.DispatchRequest<UnlockAutoclaveTrolleyRequest, LockUnlockResponse>(new UnlockAutoclaveTrolleyRequest
                    {
                        AutoclaveTrolleyId = _trolley.Id
                    });
                }
            }
        }

        private void EndSession()
        {
            // Sent from deactivation only, after a lock that was not refused.
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
        }

        #region IPR External Machine and Cycle Details

        private void UpdateExternalDisplayDetails()
        {
            // Most of these are computed getters with no change notification of their own, so any
            // change to the fields they read is followed by this full refresh.
            RaisePropertyChanged(() => ShowIPRDetails);
            RaisePropertyChanged(() => ShowExternalDetails);
            RaisePropertyChanged(() => CycleNeedingRelease);
            RaisePropertyChanged(() => ShowFailureMessage);
            RaisePropertyChanged(() => OperatorPasswordRequired);
            RaisePropertyChanged(() => ShowChamberColumn);
            RaisePropertyChanged(() => CanReleaseWithAlternativeProfile);
            RaisePropertyChanged(() => ProfilesUsed);
            RaisePropertyChanged(() => FailureMessage);
            RaisePropertyChanged(() => OperatorPassword);
            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
            RaisePropertyChanged(() => ExternalResult);
            RaisePropertyChanged(() => ExternalMachineStatus);
            RaisePropertyChanged(() => ShowConnectionIcon);
            RaisePropertyChanged(() => ShowCycleNumberIcon);
        }

        private void ResetExternalData()
        {
            // Get external tracking settings
            _siteExternalLinkEnabled = false;
            // Fields are written directly rather than through setters, then one refresh notifies
            // all dependants. The link detail becomes an empty DTO rather than null.
            _isConnectedExternal = false;
            _cycleSyncChecked = false;
            _areCycleNumbersInSync = false;
            _showIPRDetails = false;
            _showExternalDetails = false;
            _operatorPassword = null;
            _iprMachineStatusResult = null;
            _iprMachineCycleStatusResult = null;
            _steelcoMachineStatusResult = null;
            _externalCycleLinkDetails = new CycleExternalDetailDTO();

            UpdateExternalDisplayDetails();
        }

        private void CheckExternalMachineDetails()
        {
            // check if the external external link is enabled
            var _iprExternalLinkEnabled = SettingService.GetSettingDTO(SettingEnum.IPRAutoclaveExternalLink).BooleanValue.GetValueOrDefault();
            // Both site settings are read, but only the one matching the load's external system
            // counts; an unset value counts as off.
            var _steelcoExternalLinkEnabled = SettingService.GetSettingDTO(SettingEnum.SteelcoAutoclaveExternalLink).BooleanValue.GetValueOrDefault();            

            if(Model.ExternalSystem.HasValue && ((_iprExternalLinkEnabled && Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem) ||
                (_steelcoExternalLinkEnabled && Model.ExternalSystem.Value == LookupNameEnum.TrigSteelcoExternalSystem)))
            {
                // The site link flag is set only for an enabled, matching system, and only then is
                // the machine contacted.
                _siteExternalLinkEnabled = true;
                GetExternalMachineUnloadDetails();
            }
        }

        private void GetExternalMachineUnloadDetails()
        {
            // Check the machine link
            Guid? _externalCycleDetailId = null;

            // See if an external cycle has already been linked, by checking if unloading cycle detail has a unique cycle id
            if (Model.CycleExternalDetail != null)
                _externalCycleDetailId = Model.CycleExternalDetail.Id;

            // Any system other than the IPR one gets the second name, which prefixes the labels
            // and every message below.
            _externalSystemName = Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem ? "IPR" : "Steelco";

            ExternalMachineStatusLabel = _externalSystemName + " Cycle Status:";
            ExternalMachineResultLabel = _externalSystemName + " Cycle Result:";

            // The request carries the existing link id when the load already has one, with IsLoad
            // false on this screen.
            DataService.DispatchRequest<GetExternalMachineCheckRequest, ExternalMachineCheckResponse>(new GetExternalMachineCheckRequest
            {
                MachineId = Model.Id,                 // Autoclave Id
                ExternalMachineId = Model.ExternalMachineReference,
                CycleExternalDetailId = _externalCycleDetailId,       // External Cycle Detail Id  
                IsLoad = false,
                ExternalSystem = Model.ExternalSystem.Value
            },
            (response) =>
            {
                // Check to see if got a log back
                if (!response.Entity.IsSuccessfulConnection())
                {
                    // A failed connection only informs the user; the external fields stay as
                    // ResetExternalData left them and the unload can go on unlinked.
                    RaiseNotificationRequest(_externalSystemName + " Application Connection Failed", "The " + _externalSystemName + " machine status check failed, please contact your administrator.");
                }               
                else // Got a successful connection
                {
                    // Got a correct connection
                    IsConnectedExternal = true;

                    // On success all status objects and the link detail from the response replace
                    // the local ones before any decision is made.
                    _linkedHESSDACycleNumber = response.Entity.LinkedHESSDACycleNumber;
                    _iprMachineStatusResult = response.Entity.IPRMachineStatusDTO;
                    _iprMachineCycleStatusResult = response.Entity.IPRMachineCycleStatusDTO;
                    _externalCycleLinkDetails = response.Entity.CycleExternalDetailDTO;
                    _steelcoMachineStatusResult = response.Entity.SteelcoMachineStatusDTO;
                    RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                    RefreshProcessButtons();

                    // Only check certain parts for Steelco 
                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                    {
                        // An IPR machine with no matching cycle goes to the not-found prompt; with
                        // a cycle, profiles are fetched for the release choice and the link is
                        // checked. Other systems go straight to the link check.
                        if (_iprMachineCycleStatusResult == null)        // IPR - No Cycle Number found
                        {
                            NoExternalCycleFound();
                        }
                        else // Got a cycle number and a cycle status
                        {
                            GetExternalProfileList();              // Get the new cycle list from IPR for profile selection

                            // The cycle number is narrowed to int for display and comparison.
                            ExternalCycleNumber = (int)_iprMachineCycleStatusResult.CycleNo;
                            CheckExternalCycleDetails();
                        }
                    }
                    else // Steelco - the load is created before the external cycle, so only the cycle details are checked
                    {
                        ExternalCycleNumber = _steelcoMachineStatusResult.CycleNo;
                        CheckExternalCycleDetails();
                    }
                }
            });
        }

        private void NoExternalCycleFound()
        {
            // Get cycle details 
            StringBuilder _cirMessage = new StringBuilder();

            _cirMessage.Append("No " + _externalSystemName + " cycle was found to match with this HESSDA cycle.");
            _cirMessage.Append(Environment.NewLine + Environment.NewLine);

            // The second paragraph differs when the IPR machine has a pending cycle number
            // adjustment.
            if (_iprMachineStatusResult != null && _iprMachineStatusResult.AdjustedCycleNumber.HasValue)
                _cirMessage.Append("A cycle number adjustment is pending for the machine in IPR, which will only be applied on Autoclave Load");
            else
                _cirMessage.Append("If the Autoclave has been run, please check the indicator tape that it has run correctly.");

            _cirMessage.Append(Environment.NewLine + Environment.NewLine);
            _cirMessage.Append("You may still unload this cycle in HESSDA but it will not be linked to any " + _externalSystemName + " cycle.");
            _cirMessage.Append(Environment.NewLine);
            _cirMessage.Append(Environment.NewLine + "Do you wish to continue?");

            RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Found", _cirMessage.ToString(), cirResult =>
            {
                // Declining leaves the screen; continuing resets all external data, so the load is
                // processed with no external link.
                if (!cirResult)
                    // Cancel the Process
                    GoBack();
                else
                    // Assume that the load will be processed, but not with a cycle recorded in the external system
                    ResetExternalData();
            });
        }

        /// <summary>
        /// Decides what to do with the link detail from the check: no link offers a new one; a link
        /// to this load's cycle is confirmed if provisional or accepted otherwise; a link to
        /// another cycle asks the user and removes it, with wording that depends on whether that
        /// cycle has an end time.
        /// </summary>
        private void CheckExternalCycleDetails()
        {
            // Check to see if cycle was a provisional link
            if (_externalCycleLinkDetails != null)
            {
                long _currentMachineCycle;

                if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                    _currentMachineCycle = _iprMachineCycleStatusResult.CycleNo;
                else
                    _currentMachineCycle = _steelcoMachineStatusResult.CycleNo;

                // Check for correct cycle link  
                if (_externalCycleLinkDetails.CycleId.HasValue && _externalCycleLinkDetails.CycleId == Model.CycleId)
                {
                    // Check for provisional link
                    if (_externalCycleLinkDetails.Provisional)
                        LinkExternalCycle(true); 
                    else
                    {
                        // the cycle numbers match
                        Model.CycleExternalDetail = _externalCycleLinkDetails;

                        // An accepted link shows the external details and then compares cycle
                        // numbers.
                        ShowExternalDetails = true;

                        if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                            ShowIPRDetails = true;

                        RefreshProcessButtons();

                        // Check to see if Cycle Number Match
                        CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                    }
                }
                else if (!_externalCycleLinkDetails.EndTime.HasValue)
                {
                    // The linked external cycle has not finished, so the machine is still running under another cycle
                    StringBuilder _cirMessage = new StringBuilder();

                    // The message names the external cycle the machine is running, its start time
                    // and the local cycle number it is linked to.
                    _cirMessage.Append("No " + _externalSystemName + " Cycle was found to match with this HESSDA cycle.");
                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);

                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                    {
                        _cirMessage.Append("The IPR data shows the Autoclave is still running under cycle " + _iprMachineCycleStatusResult.CycleNo +
                                            " that started at " + _iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss") +
                                            ". This was linked to HESSDA cycle " + _linkedHESSDACycleNumber);
                    }
                    else
                    {
                        _cirMessage.Append("The Steelco data shows the Autoclave is still running under cycle " + _steelcoMachineStatusResult.CycleNo +
                                            " which started at " + _steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss") +
                                            ". This was linked to HESSDA cycle " + _linkedHESSDACycleNumber);
                    }

                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);
                    _cirMessage.Append("Please check the Autoclave indicator tape that it has run correctly.");
                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);
                    _cirMessage.Append("You may still unload this cycle in HESSDA but it will not be linked to any " + _externalSystemName + " cycle.");
                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);
                    _cirMessage.Append("Do you wish to continue?");

                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Linked To This Cycle", _cirMessage.ToString(), cirResult =>
                    {
                        // Continuing removes the existing link through RemoveExistingExternalLink;
                        // declining leaves the screen.
                        if (!cirResult)
                            // Cancel the Process
                            GoBack();
                        else
                        {
                            // Assume that the load will be processed, but not with a cycle recorded in the external system
                            RemoveExistingExternalLink();
                        }
                    });
                }
                else
                {
                    // The linked external cycle has finished, but it does not belong to this cycle
                    StringBuilder _cirMessage = new StringBuilder();

                    _cirMessage.Append("No " + _externalSystemName + " Cycle was found to match with this HESSDA cycle.");
                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);
                    _cirMessage.Append("Please check the Autoclave indicator tape that it has run correctly.");
                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);

                    if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                        _cirMessage.Append("You may still unload this cycle in HESSDA but it will not be linked to an IPR cycle.");
                    else
                        _cirMessage.Append("You may still unload this cycle in HESSDA but it will not be linked to a Steelco cycle.");

                    _cirMessage.Append(Environment.NewLine + Environment.NewLine);
                    _cirMessage.Append("Do you wish to continue?");

                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Found", _cirMessage.ToString(), cirResult =>
                    {
                        if (!cirResult)
                            // Cancel the Process
                            GoBack();
                        else
                        {
                            // Assume that the load will be processed, but not with a cycle recorded in the external system
                            RemoveExistingExternalLink();
                        }
                    });
                }
            }
            else // No link found, but cycle not saved
            {
                // No link detail at all: offer the identified external cycle as a new,
                // non-provisional link.
                LinkExternalCycle(false);
            }
        }

        /// <summary>
        /// Asks whether to link. Link and provisional confirms the existing link; Link and new
        /// saves a new link built from live status; Don't Link and provisional removes the link as
        /// RemovePrevious; Don't Link and new saves a record with LinkConfirmProcess Remove. Both
        /// Don't Link paths then disconnect and validate.
        /// </summary>
        private void LinkExternalCycle(bool isProvisional)
        {
            // Cycle machine in matches
            StringBuilder _message = new StringBuilder();

            if (isProvisional)
                _message.AppendLine("The " + _externalSystemName + " cycle was linked provisionally as it was outside the normal link criteria.");
            else
                _message.AppendLine("No " + _externalSystemName + " cycle has been linked to this HESSDA cycle, but the following " + _externalSystemName + " cycle has been identified as a potential link.");

            _message.Append("Please check the details below for the " + _externalSystemName + " cycle and confirm if it should be linked to this HESSDA load");
            _message.Append(Environment.NewLine + Environment.NewLine);

            if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
            {
                _message.Append("IPR machine is " + _iprMachineCycleStatusResult.Status + " under cycle " + _iprMachineCycleStatusResult.CycleNo + " that started at " +
                                _iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss"));

                // End time and result are added only when the IPR cycle has completed.
                if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.Completed)
                    _message.Append(" and finished " + _iprMachineCycleStatusResult.EndTime.Value.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss") +
                                    Environment.NewLine + "The result was " + _iprMachineCycleStatusResult.Result);
            }
            else
            {
                _message.Append("Steelco machine is " + (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillProcessing ? "running" : "stopped") + " under cycle " +
                                _steelcoMachineStatusResult.CycleNo + " which started at " + _steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss"));

                // Any _steelcoMachineStatusResult other than StillProcessing is treated as
                // finished, so its end time is read.
                if (_steelcoMachineStatusResult.ResultEnum != SteelcoMachineResultEnum.StillProcessing)
                    _message.Append(" and finished " + _steelcoMachineStatusResult.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss") + Environment.NewLine +
                                    "The result was " + _steelcoMachineStatusResult.ResultEnum);
            }

            _message.Append(Environment.NewLine + Environment.NewLine);

            if (isProvisional)
            {
                _message.AppendLine("Please check the Autoclave and confirm if the correct " + _externalSystemName + " cyle has been linked to this HESSDA load.");
                _message.AppendLine("If not the link will be removed, but you may still unload this cycle in HESSDA, although it will not be linked to this " + _externalSystemName + " cycle");
            }
            else
            {
                _message.AppendLine("Please check the Autoclave and confirm if this is the correct " + _externalSystemName + " cyle to link to this HESSDA load.");
                _message.AppendLine("If not you may still unload this cycle in HESSDA, but it will not be linked to this " + _externalSystemName + " cycle");
            }

            _message.Append(Environment.NewLine);
            _message.Append("Do you wish to link the " + _externalSystemName + " cycle with this load?");

            RaiseConfirmInteractionRequest("Link " + _externalSystemName + " cycle To HESSDA load", _message.ToString(), "Link", "Don't Link", cirResult =>
            {
                if (cirResult)  // Link
                {
                    if (isProvisional)  // Remove Provisional Tag
                    {
                        // Confirming a provisional link sends RemoveProvisional for the existing
                        // detail and, on reply, clears the flag locally, shows details and
                        // compares cycle numbers.
                        DataService.DispatchRequest<ConfirmExternalCycleDetailRequest, EmptyResponse>(new ConfirmExternalCycleDetailRequest
                        {
                            CycleExternalDetailId = _externalCycleLinkDetails.Id,
                            ConfirmProcess = CycleExternalConfirmLinkEnum.RemoveProvisional
                        },
                        (saveResponse) =>
                        {
                            _externalCycleLinkDetails.Provisional = false;

                            Model.CycleExternalDetail.Provisional = false;

                            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                            _removeExternalLinkCommand.RaiseCanExecuteChanged();

                            ShowExternalDetails = true;

                            if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                                ShowIPRDetails = true;

                            RefreshProcessButtons();
                            ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;

                            // Check to see if Cycle Number Match
                            CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                        });
                    }
                    else
                    {
                        // A new link carries this load's cycle number, autoclave id and cycle id
                        // with LinkType Load, and the live external cycle's number, times, result
                        // and failure text; IPR adds the external cycle id, the other system the
                        // machine cycle reference.
                        _externalCycleLinkDetails = new CycleExternalDetailDTO
                        {
                            // Autoclave load
                            CycleNo = Model.CycleNo,
                            AutoclaveId = Model.Id,
                            CycleId = Model.CycleId,
                            LinkType = CycleExternalLinkEnum.Load,
                            LinkConfirmProcess = CycleExternalConfirmLinkEnum.Normal
                        };

                        if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                        {
                            _externalCycleLinkDetails.ExternalMachineCycleNo = _iprMachineCycleStatusResult.CycleNo;
                            _externalCycleLinkDetails.ExternalMachineCycleId = _iprMachineCycleStatusResult.Id;
                            _externalCycleLinkDetails.StartTime = _iprMachineCycleStatusResult.StartTime;
                            _externalCycleLinkDetails.EndTime = _iprMachineCycleStatusResult.EndTime;
                            _externalCycleLinkDetails.ExternalCycleResult = _iprMachineCycleStatusResult.Result;
                            _externalCycleLinkDetails.ExternalFailureReason = string.Join(", ", _iprMachineCycleStatusResult.FailureMessages);
                        }
                        else
                        {
                            _externalCycleLinkDetails.ExternalMachineCycleNo = _steelcoMachineStatusResult.CycleNo;
                            _externalCycleLinkDetails.StartTime = _steelcoMachineStatusResult.StartTime;
                            _externalCycleLinkDetails.EndTime = _steelcoMachineStatusResult.EndTime;
                            _externalCycleLinkDetails.ExternalCycleResult = _steelcoMachineStatusResult.ResultEnum.ToString();
                            _externalCycleLinkDetails.ExternalFailureReason = _steelcoMachineStatusResult.FailureReason;
                            _externalCycleLinkDetails.ExternalMachineCycleRef = _steelcoMachineStatusResult.MachineCycleRef;
                        }

                        DataService.DispatchRequest<SaveExternalCycleDetailRequest, ExternalCycleDetailResponse>(new SaveExternalCycleDetailRequest
                        {
                            Entity = _externalCycleLinkDetails
                        },
                        (saveResponse) =>
                        {
                            // The server copy replaces both the model's link and the local one, so
                            // later unlinks use the saved id.
                            Model.CycleExternalDetail = saveResponse.Entity;
                            _externalCycleLinkDetails = saveResponse.Entity;

                            ShowExternalDetails = true;

                            if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                                ShowIPRDetails = true;

                            RefreshProcessButtons();
                            ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;

                            // Check to see if Cycle Number Match
                            CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                        });
                    }
                }
                else
                {
                    // Remove Existing Link
                    if (isProvisional)
                        RemoveExistingExternalLink(CycleExternalConfirmLinkEnum.RemovePrevious);

                    // Save the Link, so not asked again
                    else
                    {
                        // A declined link is stored with the same fields as a new link but
                        // LinkConfirmProcess Remove.
                        var _declinedLinkDetails = new CycleExternalDetailDTO
                        {
                            CycleNo = Model.CycleNo,
                            AutoclaveId = Model.Id,
                            CycleId = Model.CycleId,
                            LinkType = CycleExternalLinkEnum.Load,
                            LinkConfirmProcess = CycleExternalConfirmLinkEnum.Remove
                        };

                        if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                        {
                            _declinedLinkDetails.ExternalMachineCycleNo = _iprMachineCycleStatusResult.CycleNo;
                            _declinedLinkDetails.ExternalMachineCycleId = _iprMachineCycleStatusResult.Id;
                            _declinedLinkDetails.StartTime = _iprMachineCycleStatusResult.StartTime;
                            _declinedLinkDetails.EndTime = _iprMachineCycleStatusResult.EndTime;
                            _declinedLinkDetails.ExternalCycleResult = _iprMachineCycleStatusResult.Result;
                            _declinedLinkDetails.ExternalFailureReason = string.Join(", ", _iprMachineCycleStatusResult.FailureMessages);
                        }
                        else
                        {
                            _declinedLinkDetails.ExternalMachineCycleNo = _steelcoMachineStatusResult.CycleNo;
                            _declinedLinkDetails.StartTime = _steelcoMachineStatusResult.StartTime;
                            _declinedLinkDetails.EndTime = _steelcoMachineStatusResult.EndTime;
                            _declinedLinkDetails.ExternalCycleResult = _steelcoMachineStatusResult.ResultEnum.ToString();
                            _declinedLinkDetails.ExternalFailureReason = _steelcoMachineStatusResult.FailureReason;
                            _declinedLinkDetails.ExternalMachineCycleRef = _steelcoMachineStatusResult.MachineCycleRef;
                        }

                        DataService.DispatchRequest<SaveExternalCycleDetailRequest, ExternalCycleDetailResponse>(new SaveExternalCycleDetailRequest
                        {
                            Entity = _declinedLinkDetails
                        },
                        (saveResponse) =>
                        {
                            // After the declined record is saved the displayed external number is
                            // set from its CycleNo, which holds this load's cycle number.
                            ExternalCycleNumber = (int)_declinedLinkDetails.CycleNo;
                        });
                    }

                    // Runs at once, without waiting for either request above.
                    IsConnectedExternal = false;

                    RefreshProcessButtons();
                    ValidateMachineDetails();
                }
            });
        }

        private void RemoveExistingExternalLink(CycleExternalConfirmLinkEnum? confirmProcess = null)
        {
            // The unlink request is sent, and local link state is cleared and revalidated
            // immediately; the request's own callback clears it again and hides the details when
            // the reply arrives.
            RemoveExternalLink(_externalCycleLinkDetails.Id, confirmProcess);

            _externalCycleLinkDetails = null;
            Model.CycleExternalDetail = null;
            RefreshProcessButtons();
            UpdateExternalDisplayDetails();
            ValidateMachineDetails();
        }

        /// <summary>
        /// Compares the external and local cycle numbers. Example: external 1042 and local 1041
        /// mismatch, a cycle detail for 1042 is requested for this autoclave, and the user may be
        /// asked to take 1042, keeping 1041 as OriginalCycleNo and setting the force-update flags.
        /// Every path ends in ValidateMachineDetails.
        /// </summary>
        private void CheckCycleNumberInSync(long externalCycleNumber, int hessdaCycleNumber)
        {
            _cycleSyncChecked = true;
            RaisePropertyChanged(() => ShowCycleNumberIcon);

            string _machineStatus = string.Empty;

            if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                _machineStatus = _iprMachineStatusResult.StatusEnum.ToString();
            else
                _machineStatus = _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillProcessing ? "Running" : "Stopped";

            if (externalCycleNumber == hessdaCycleNumber)
            {
                AreCycleNumbersInSync = true;
                ValidateMachineDetails();
            }
            else
            {
                // The external number is narrowed to int to become the proposed local cycle
                // number.
                int _hessdaNewCycleNumber = (int)externalCycleNumber;

                AreCycleNumbersInSync = false;

                //Update stocks - needs to link with a new (non cached cycle), otherwise it will download the cached cycle which is the incorrect number
                DataService.DispatchRequest<GetMachineCycleDetailRequest, MachineCycleDetailResponse>(new GetMachineCycleDetailRequest { MachineType = TrackedEntityTypeEnum.Autoclave,
                                                                                                                                        MachineId = _originalId,
                                                                                                                                        CycleNo = _hessdaNewCycleNumber });

                // Don't match, check settings and user permission
                StringBuilder _message = new StringBuilder();
                _message.Append("HESSDA and " + _externalSystemName + " cycle numbers do not match" + Environment.NewLine + Environment.NewLine);
                _message.AppendLine("HESSDA cycle number: " + hessdaCycleNumber);
                _message.AppendLine(_externalSystemName + " cycle number: " + externalCycleNumber);
                _message.Append(_externalSystemName + " Machine Status: " + _machineStatus + Environment.NewLine + Environment.NewLine);
                 
                // With the avoid-overwrite setting off anyone may accept the new number; with it
                // on only users holding OverwriteExternalNumMismatch may, and others get an
                // information message.
                var _overwriteExternalMismatch = SettingService.GetBooleanSetting(SettingEnum.IPRAvoidOverwriteExternalMismatch);
                var _hasPermission = AuthorizationService.HasPermission(PermissionEnum.OverwriteExternalNumMismatch);

                if (!_overwriteExternalMismatch || _hasPermission)
                {
                    _message.Append("Do you want HESSDA to update it's cycle number to " + _hessdaNewCycleNumber + "?");

                    // Update the cycle
                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Number", _message.ToString(), (confirmed) =>
                    {
                        if (confirmed)
                        {
                            // The previous number is kept in OriginalCycleNo and the force-update
                            // flags are set for the save; the CycleNo change is raised without
                            // going through the property setter, so the process buttons are not
                            // re-queried here.
                            Model.OriginalCycleNo = Model.CycleNo;
                            Model.CycleNo = _hessdaNewCycleNumber;
                            Model.ForceUpdateHESSDACycle = true;
                            Model.ForceUpdateProcess = CycleExternalLinkEnum.Load;
                            AreCycleNumbersInSync = true;
                            RaisePropertyChanged(() => CycleNo);

                            ValidateMachineDetails();
                        }
                        else
                        {
                            ValidateMachineDetails();
                        }
                    });
                }
                else
                {
                    _message.AppendLine("This is for information, as you do not have the required permission");
                    _message.Append("to update the cycle number in this process");

                    RaiseNotificationRequest(_externalSystemName + " Cycle Number", _message.ToString(), () => 
                    {
                        ValidateMachineDetails();
                    });
                }
            }
        }

        /// <summary>
        /// Builds one information message from the link state and shows it only when something was
        /// added; nothing is reported without a link detail. For IPR, a pending release also starts
        /// the operator check.
        /// </summary>
        private void ValidateMachineDetails()
        {
            StringBuilder _message = new StringBuilder();

            if (_externalCycleLinkDetails != null)
            {
                if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                {
                    // The operator check runs asynchronously alongside this message.
                    if(CycleNeedingRelease)
                        GetIPRExternalOperatorDetails(); // Updates the UI

                    if (_iprMachineStatusResult.IsInEngineeringMode)
                        _message.Append("The machine in IPR is currently in engineering mode. Please check IPR has the correct setting." + Environment.NewLine + Environment.NewLine);

                    // Still processing takes precedence over Failed, so at most one of the two
                    // paragraphs appears.
                    if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.StillProcessing)
                    {
                        _message.Append("This machine is still running in IPR.");

                        if (_iprMachineStatusResult.IsReleaseRequired)
                            _message.Append(" You may still unload this machine in HESSDA but you will need to release the cycle through IPR." + Environment.NewLine + Environment.NewLine);
                        else
                            _message.Append(" You may still unload this machine in HESSDA." + Environment.NewLine + Environment.NewLine);
                    }
                    else if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed)
                    {
                        // A failed IPR cycle lists every failure message, one per line.
                        _message.Append("The cycle in IPR has failed. Below are the reasons why:" + Environment.NewLine + string.Join(Environment.NewLine, _iprMachineCycleStatusResult.FailureMessages));
                    }
                }
                else // Steelco
                {
                    // Only StillProcessing and Failed produce a message for
                    // _steelcoMachineStatusResult; Aborted adds nothing here.
                    if (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillProcessing)
                        _message.Append("This machine is currently running in Steelco. You may still unload this machine in HESSDA." + Environment.NewLine + Environment.NewLine);
                    else if (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Failed)
                        _message.Append("The cycle in Steelco has failed. Below is the reason why:" + Environment.NewLine + Environment.NewLine + _steelcoMachineStatusResult.FailureReason);
                }
            }

            if (_message.Length > 0)
                RaiseNotificationRequest(_externalSystemName + " Information", _message.ToString());
        }

        /// <summary>
        /// Gets the external operator details.
        /// </summary>
        private void GetIPRExternalOperatorDetails()
        {
            // Fail all, until checks complete
            _operatorCanFailExternally = false;
            // Both rights are cleared first so no release or return is sent until the operator
            // check succeeds.
            _operatorCanUnloadExternally = false;

            Action failResult = () =>
            {
                FailedOperatorRequest();
            };

            // The operator is looked up by username for an autoclave with IsExtraProcess false; on
            // success the result is stored and validated, on failure FailedOperatorRequest runs.
            DataService.DispatchRequest<GetExternalOperatorRequest, GetOperatorStatusResponse>(false,
                                                                                               new GetExternalOperatorRequest
                                                                                               {
                                                                                                   OperatorScannedCode = AuthorizationService.OperatorUsername,
                                                                                                   MachineType = TrackedEntityTypeEnum.Autoclave,
                                                                                                   IsExtraProcess = false  // Have to assume its not an extra process, otherwise need to eleminiate all operatos, unless "post market surviellance" user type
                                                                                               },
                                                                                               (response) =>
                                                                                               {
                                                                                                   _iprOperatorStatusResult = response.IprOperatorStatusResult;
                                                                                                   ValidateExternalOperatorDetails();
                                                                                               }, failResult);
        }

        /// <summary>
        /// Failed the external operator request.
        /// </summary>
        private void FailedOperatorRequest()
        {
            // Hiding IPR details makes CycleNeedingRelease false, so no release or return request
            // is sent and the password field is hidden; the display refresh runs again after the
            // message is closed.
            string _message = "The operator check with IPR failed." + Environment.NewLine + Environment.NewLine +
                              "You may still end this cycle in HESSDA but will need to release the cycle through IPR.";

            // These are false
            ShowIPRDetails = false;

            RaiseNotificationRequest("IPR Operator Check", _message, () =>
            {
                UpdateExternalDisplayDetails();
            });
        }

        /// <summary>
        /// Validates the external operator permissions.
        /// </summary>        
        private void ValidateExternalOperatorDetails()
        {
            // Maps IPR permissions by cycle result: a passed cycle needs ReleaseAll to release and
            // ReturnAll to return; a failed cycle needs ReturnPassed and ReturnSafety. Any other
            // result leaves both rights false.
            if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Passed)
            {
                _operatorCanUnloadExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReleaseAll);
                _operatorCanFailExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReturnAll);
            }
            else if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed)
            {
                _operatorCanUnloadExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReturnPassed);
                _operatorCanFailExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReturnSafety);
            }

            // Have permission
            if (_operatorCanUnloadExternally && _operatorCanFailExternally)
            {
                // With both rights nothing is shown and only the display refreshes.
                UpdateExternalDisplayDetails();
            }
            else // Do not have permission, stop
            {
                StringBuilder _message = new StringBuilder("You do not have the correct permission in IPR to");
                // With neither right IPR details are hidden, which stops both requests; with one
                // right only, details stay and the message explains which action still has to be
                // done in the external system.
                if (!_operatorCanFailExternally && !_operatorCanUnloadExternally)
                {
                    _message.Append(" release this cycle.");
                    _message.Append(Environment.NewLine + Environment.NewLine);
                    _message.Append("You may still end this cycle in HESSDA but will need to release the cycle through IPR.");

                    ShowIPRDetails = false;
                }
                else if (!_operatorCanUnloadExternally)
                {
                    _message.Append(" release this cycle although you can return it.");
                    _message.Append(Environment.NewLine + Environment.NewLine);
                    _message.Append("If you fail the cycle in HESSDA, it will update IPR as a returned cycle.");
                    _message.Append(Environment.NewLine + Environment.NewLine);
                    _message.Append("If you unload the cycle in HESSDA you will still need to release the cycle through IPR.");
                }
                else if (!_operatorCanFailExternally)
                {
                    _message.Append(" return this cycle although you can release it.");
                    _message.Append(Environment.NewLine + Environment.NewLine);
                    _message.Append("If you unload the cycle in HESSDA, it will update IPR as a released cycle.");
                    _message.Append(Environment.NewLine + Environment.NewLine);
                    _message.Append("If you fail the cycle in HESSDA you will still need to return the cycle through IPR.");
                }

                // Inform the user
                RaiseNotificationRequest("IPR Operator Permission", _message.ToString(), () =>
                {
                    UpdateExternalDisplayDetails();
                });
            }
        }

        /// <summary>
        /// Gets the external profile list.
        /// </summary>        
        private void GetExternalProfileList()
        {
            // The profile list is fetched and the default chamber profiles assigned before the
            // display refreshes.
            DataService.DispatchRequest<GetAutoclaveNormalProfileListRequest, GetProfileListResponse>(true,
                                                                                                      new GetAutoclaveNormalProfileListRequest(),
                                                                                                      (results) =>
                                                                                                      {
                                                                                                          // Get the profile list
                                                                                                          Profiles = new ObservableCollection<IprForeignKeyItem>(results.IprProfileList);

                                                                                                          // Asign the default one
                                                                                                          SetDefaultReleaseProfile();                                                                                                          

                                                                                                          UpdateExternalDisplayDetails();
                                                                                                      });
        }

        /// <summary>
        /// Sets the default profile.
        /// </summary>
        private void SetDefaultReleaseProfile()
        {

            // Each chamber gets the id of the profile whose name matches its current profile, or
            // Guid.Empty when the list is missing or no name matches. Example: a chamber on
            // profile P with P in the list gets P's id.
            if(Profiles != null)
            {
                Chambers = new ObservableCollection<IprUpdateCycleChamberDTO>(_iprMachineCycleStatusResult.Chambers.Select(c => new IprUpdateCycleChamberDTO
                    {
                        Id = c.Id,
                        ChamberNo = c.ChamberNo,
                        IPRReleaseProfileId = Profiles.Any(p => p.Name == c.ProfileName) ? Profiles.First(p => p.Name == c.ProfileName).Id : Guid.Empty
                    }));
            }
            else
            {
                Chambers = new ObservableCollection<IprUpdateCycleChamberDTO>(_iprMachineCycleStatusResult.Chambers.Select(c => new IprUpdateCycleChamberDTO
                {
                    Id = c.Id,
                    ChamberNo = c.ChamberNo,
                    IPRReleaseProfileId = Guid.Empty                    
                }));
            }
                
        }       

        #region Remove External Link

        /// <summary>
        /// Removes the link to the external cycle.
        /// </summary>
        /// <param name="externalCycleId">The external cycle detail id.</param>
        /// <param name="confirmProcess">The confirm process.</param>
        private void RemoveExternalLink(Guid externalCycleId, CycleExternalConfirmLinkEnum? confirmProcess = null)
        {
            // Check the machine link            
            DataService.DispatchRequest<UnlinkExternalCycleDetailRequest, EmptyResponse>(new UnlinkExternalCycleDetailRequest
            {
                CycleExternalDetailId = externalCycleId,
                UnlinkProcess = CycleExternalLinkEnum.Load,
                ConfirmProcess = confirmProcess
            },
            (saveResponse) =>
            {
                // Local link state is cleared only when the unlink request answers; disconnecting
                // also hides the cycle number icon, and the commands are re-queried.
                Model.CycleExternalDetail = null;
                _externalCycleLinkDetails = null;
                ShowExternalDetails = false;

                if (Model.ExternalSystem.Value == LookupNameEnum.TrigIPRExternalSystem)
                    ShowIPRDetails = false;

                IsConnectedExternal = false;
                RefreshProcessButtons();
                UpdateExternalDisplayDetails();
            });
        }

        #endregion
        #endregion IPR External Machine and Cycle Details

        #region Add Note

        /// <summary>
        /// Note lookup values arrive here and replace the list, sorted by description.
        /// </summary>
        private void OnSelectedNoteValuesReceived(IList<ForeignKeyItem> list)
        {
            // The property is set so the change is raised here; while editing, the helper's
            // callback raises it again when it adds the current note.
            AutoclaveNotes = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            // Only while editing is the load's current note id passed to
            // AddMachineNoteIfNotInList.
            if(base.IsEditing)
                AutoclaveNotes.AddMachineNoteIfNotInList(Model.AutoclaveNoteId, () =>
                {
                    RaisePropertyChanged(() => AutoclaveNotes);
                });
        }

        #endregion

        #region Packs

        /// <summary>
        /// Pack view model for the unloaded packs
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingAutoclaveDTO _model;
            private bool _isLastScan;                                                               // Record last scanned item

            public PackViewModel(PackTrackingAutoclaveDTO model, bool isLastScan)
            {
                // The DTO is held by reference, so every setter below writes through to the pack
                // in Model.Packs. Non-trackable packs whose Id equals their PackId get a new Guid
                // as Id, which also changes the shared DTO and the Id later sent by
                // SavePackForAutoclave.
                _model = model;
                IsLastScan = isLastScan;

                // Assign unique code for non trackables
                if (!model.IsTrackable && model.Id == model.PackId)
                    _model.Id = Guid.NewGuid();
            }

            public PackTrackingAutoclaveDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Gets or sets the current priority.
            /// </summary>
            /// <value>The current priority.</value>
            public PackPriorityEnum CurrentPriority
            {
                get { return _model.CurrentPriority; }
                set
                {
                    if (_model.CurrentPriority != value)
                    {
                        _model.CurrentPriority = value;
                        RaisePropertyChanged(() => CurrentPriority);
                    }
                }
            }

            /// <summary>
            /// Gets or sets the pack type.
            /// </summary>
            /// <value>The pack type.</value>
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

            /// <summary>
            /// Gets or sets the unique code.
            /// </summary>
            /// <value>The unique code.</value>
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

            /// <summary>
            /// Gets or sets the user code.
            /// </summary>
            /// <value>The user code.</value>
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

            /// <summary>
            /// Gets or sets the GIAI.
            /// </summary>
            /// <value>The GIAI.</value>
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

            /// <summary>
            /// Gets or sets the description.
            /// </summary>
            /// <value>The description.</value>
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
            /// Gets or sets the quantity.
            /// </summary>
            /// <value>The quantity.</value>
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
            /// Gets the quantity of instruments.
            /// </summary>
            /// <value>The quantity of instruments.</value>
            public long QtyOfInstruments
            {
                // Returns 0 when there is no model.
                get { return _model == null ? 0 : _model.QtyOfInstruments; }
            }

            /// <summary>
            /// Gets the date time loaded.
            /// </summary>
            /// <value>The date time loaded.</value>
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

            /// <summary>
            /// Gets or sets the name of the user who loaded the pack.
            /// </summary>
            /// <value>The user name.</value>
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
            /// Gets or sets the lot number.
            /// </summary>
            /// <value>The lot number.</value>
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
            /// Gets or sets a value indicating whether the pack failed in the autoclave.
            /// </summary>
            public bool IsFailedAutoclave
            {
                get { return _model.IsFailedAutoclave; }
                set
                {
                    if (_model.IsFailedAutoclave != value)
                    {
                        _model.IsFailedAutoclave = value;
                        RaisePropertyChanged(() => IsFailedAutoclave);
                    }
                }
            }

            /// <summary>
            /// Gets or sets the fail reason.
            /// </summary>
            /// <value>The fail reason.</value>
            public string FailReason
            {
                get { return _model.FailReason; }
                set
                {
                    if (_model.FailReason != value)
                    {
                        _model.FailReason = value;
                        RaisePropertyChanged(() => FailReason);
                    }
                }
            }
            
            /// <summary>
            /// Gets or sets a value indicating whether this is the last scanned pack.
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
          
            /// <summary>
            /// Gets or sets the trolleyName.
            /// </summary>
            /// <value>The trolley name.</value>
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

            /// <summary>
            /// Equality and hash both delegate to the wrapped DTO, so two rows wrapping equal DTOs
            /// compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackViewModel;
                return other != null && this._model.Equals(other._model);
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }

        #endregion
    }
}
