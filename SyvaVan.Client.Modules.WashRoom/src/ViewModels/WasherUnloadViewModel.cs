/*
 * Runs the washer unload screen. It locks the washer, loads the washer's current load of packs or
 * trolleys, and lets the operator unload the load, leave it, cancel it, fail all of it or fail
 * single items. Each action sets a WasherProcessType on the WasherLoadDTO and saves it. Each
 * action runs as a chain of callbacks, and each step hands on to the next: confirmation dialogs,
 * release or return of the cycle in an external system, pack alert checks, one non-conformance
 * popup after another, and a lot-number choice. The chain ends in the base Save, and the
 * DispatchSaveRequest and OnSaved overrides here send the load and may print pack documents. When
 * the washer has an external machine reference, the screen also queries the IPRAPI or SteelcoAPI
 * system, offers to link or confirm an external cycle, and compares cycle numbers. The nested
 * ItemViewModel wraps a pack or a trolley for the item grid, and SelectChamberViewModel holds the
 * release profile picked for each chamber.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Events;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.External;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.External;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.External;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    [Export(typeof(IWasherUnloadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class WasherUnloadViewModel : AddEditRecordViewModel<WasherLoadDTO>, IWasherUnloadViewModel
    {
        private readonly ILookupsDataService _lookupDataService;
        private string _operator;
        /// <summary>
        /// Save gate. SetViewMode sets it true only after the model and items are built, and
        /// DispatchSaveRequest clears it when a save is sent. CanSave and DispatchSaveRequest both
        /// require it, so a second save cannot leave this screen until the model is loaded again.
        /// </summary>
        private bool _allowSaveProcess;
        /// <summary>
        /// Id of the washer this screen was opened for. CheckModelBeforeSave reloads the model when
        /// Model.Id no longer matches it, and CheckCycleNumberInSync uses it as the machine id in
        /// its lookup.
        /// </summary>
        private Guid _originalId;
        private ItemViewModel _selectedItem;
        private readonly ObservableCollection<ItemViewModel> _items;
        private ObservableCollection<ForeignKeyItem> _washerNotes;
        private string _washerCartName;
        /// <summary>
        /// Only UpdateTotalQuantity writes this. A trolley counts as one, and a pack counts as its
        /// quantity, or its quantity times its instruments when counting by instrument is enabled.
        /// </summary>
        private long _totalQuantity;
        private bool _isFreeFormatNote;
        private bool _isNoteFocused;
        /// <summary>
        /// Set true when editing starts and false only when the lock request fails.
        /// OnViewDeactivated unlocks and ends the session only while this is true, so a screen that
        /// never got the lock releases nothing.
        /// </summary>
        private bool _isSuccesfulLock;
        /// <summary>
        /// Snapshot of the failed packs taken when the operator agrees to create non-conformance
        /// records. InitailizeNonConfromanceCreation walks it one entry at a time, using
        /// _lastProcessedPack as the cursor.
        /// </summary>
        private PackTrackingWasherDTO[] failedPackList;
        /// <summary>
        /// Index of the next entry in failedPackList to offer a non-conformance popup for. It is
        /// reset to 0 before the loop starts and advanced once per popup result.
        /// </summary>
        private int _lastProcessedPack;

        // External System Properties
        private bool _siteExternalLinkEnabled;
        /// <summary>
        /// Set true once the external machine check returns a successful connection.
        /// ResetExternalData writes the field directly, so no change is raised from there.
        /// </summary>
        private bool _isConnectedExternal;
        private bool _showIPRDetails;
        private bool _showExternalDetails;
        /// <summary>
        /// Result of the last cycle number comparison. It is also set true when the operator
        /// accepts the external number as the new local cycle number.
        /// </summary>
        private bool _areCycleNumbersInSync;
        /// <summary>
        /// Set once CheckCycleNumberInSync has run. Until then ShowCycleNumberIcon stays false even
        /// when connected.
        /// </summary>
        private bool _cycleSyncChecked;
        private int _externalCycleNumber;
        /// <summary>
        /// Local cycle number that the external check reports as linked to the external machine's
        /// current cycle. It is used only in the message shown when the link belongs to another
        /// cycle.
        /// </summary>
        private int _linkedHESSDACycleNumber;
        /// <summary>
        /// Machine-level status from the IPRAPI system: engineering mode, whether a release is
        /// needed, and multi-chamber. Null until a successful check fills it or after
        /// ResetExternalData.
        /// </summary>
        private IprMachineStatusDTO _iprMachineStatusResult;
        /// <summary>
        /// Status of the external cycle for the IPRAPI system: number, times, result, failure
        /// messages, chambers and release action. Null means no matching external cycle was
        /// returned.
        /// </summary>
        private IprMachineCycleStatusDTO _iprMachineCycleStatusResult;
        /// <summary>
        /// Status from the SteelcoAPI system. Display getters treat any system other than IPRAPI as
        /// using this field.
        /// </summary>
        private SteelcoMachineStatusDTO _steelcoMachineStatusResult;
        /// <summary>
        /// Link between this local cycle and an external cycle. ResetExternalData sets it to a new
        /// empty DTO, the external check replaces it with the server's value, and null means no
        /// link exists, which makes CheckExternalCycleDetails offer a new link.
        /// </summary>
        private CycleExternalDetailDTO _externalCycleLinkDetails;
        private string _externalSystemName;
        private string _externalMachineStatusLabel;
        private string _externalMachineResultLabel;
        /// <summary>
        /// Whether the operator may release (pass) the cycle in the external system.
        /// ValidateExternalOperatorDetails sets it from release permissions, and
        /// ReleaseCycleInExternalSystem calls the external system only when it is true.
        /// </summary>
        private bool _operatorCanUnloadExternally;
        /// <summary>
        /// Whether the operator may return (fail) the cycle in the external system.
        /// ReturnCycleInExternalSystem checks it before sending a return request.
        /// </summary>
        private bool _operatorCanFailExternally;
        private IprOperatorStatusDTO _iprOperatorStatusResult;
        /// <summary>
        /// Sent with a release or return request only when OperatorPasswordRequired holds.
        /// </summary>
        private string _operatorPassword;
        /// <summary>
        /// One entry per chamber of the external cycle, built by SetDefaultReleaseProfile. Their
        /// selected profiles go into every release or return request, so the field must be filled
        /// before either request is built.
        /// </summary>
        private ObservableCollection<SelectChamberViewModel> _chambers;
        private ObservableCollection<IprForeignKeyItem> _profiles;

        // Action Commands
        private readonly DelegateCommand _failItemCommand;
        private readonly DelegateCommand _failAllCommand;
        private readonly DelegateCommand _cancelLoadCommand;
        private readonly DelegateCommand _leaveLoadCommand;
        private readonly DelegateCommand _unloadCommand;
        private readonly DelegateCommand _activeWashersCommand;
        private readonly DelegateCommand _manageNotesCommand;
        private readonly DelegateCommand _manageFailureNotesCommand;
        private readonly DelegateCommand _clearNoteSelectionCommand;
        private readonly DelegateCommand _setNoteTypeCommand;
        private readonly DelegateCommand _viewMessageCommand;
        private readonly DelegateCommand _removeExternalLinkCommand;
        private readonly DelegateCommand _addPrintoutImageCommand;

        private string _printMessage;
        /// <summary>
        /// Raised when bulk lots need printing and neither lot setting decides. The dialog hands
        /// back its choice as a bool in Confirmation.Content, which defaults to true (increment).
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectLotNumberRequest;
        /// <summary>
        /// Result of the last CheckPrinterSetting run, read by CanUnload.
        /// </summary>
        private bool _isPrinterSet;
        /// <summary>
        /// True only while no item is selected and at least one item has not failed. CanFailItem
        /// requires it to be false and CanFailAll requires it to be true, so the two fail commands
        /// are never enabled together.
        /// </summary>
        private bool _canFailAll;
        /// <summary>
        /// Count of non-conformance popups confirmed during the per-pack loop. It is used to word
        /// the summary when some popups were cancelled.
        /// </summary>
        private int _bulkNonConformSaveCnt;
        /// <summary>
        /// Count of non-conformance popups cancelled during the per-pack loop. Any value above zero
        /// makes the operator confirm before the unload continues.
        /// </summary>
        private int _bulkNonConformCancelCnt;
        /// <summary>
        /// Set when the notes management popup is opened, so that OnNavigatedBackToView reloads the
        /// note lookup once on return.
        /// </summary>
        private bool _managedNotes;

        /// <summary>
        /// Checks pack alerts and flags for the wash unload area before an unload is saved.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Prints checklists and labels for the packs once an unload that prints has been saved.
        /// </summary>
        [Import]
        public IWashAreaPrintService WashAreaPrintService { get; set; }

        /// <summary>
        /// Each command whose enablement depends on load state gets a CanExecute predicate. Those
        /// predicates read fields that change asynchronously, so RefreshProcessButtons and
        /// OnSelectedItemChanged must raise CanExecuteChanged after every such change.
        /// </summary>
        [ImportingConstructor]
        public WasherUnloadViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _items = new ObservableCollection<ItemViewModel>();
            _activeWashersCommand = new DelegateCommand(ActiveWashers);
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
            Validator = new WasherLoadValidator();
            _selectLotNumberRequest = new InteractionRequest<Confirmation>();
        }
        public ICommand ActiveWashersCommand { get { return _activeWashersCommand; } }
        public ICommand ManageNotesCommand { get { return _manageNotesCommand; } }
        public ICommand ManageFailureNotesCommand { get { return _manageFailureNotesCommand; } }
        public ICommand ClearNoteSelectionCommand { get { return _clearNoteSelectionCommand; } }
        public ICommand SetNoteTypeCommand { get { return _setNoteTypeCommand; } }
        public ICommand LeaveLoadCommand { get { return _leaveLoadCommand; } }
        public ICommand UnloadCommand { get { return _unloadCommand; } }
        public ICommand CancelLoadCommand { get { return _cancelLoadCommand; } }
        public ICommand FailAllCommand { get { return _failAllCommand; } }
        public ICommand FailItemCommand { get { return _failItemCommand; } }
        public ICommand ViewMessageCommand { get { return _viewMessageCommand; } }
        public ICommand RemoveExternalLinkCommand { get { return _removeExternalLinkCommand; } }
        public ICommand AddPrintoutImageCommand { get { return _addPrintoutImageCommand; } }
        /// <summary>
        /// True only when the washer type is the ultrasonic queue type. It selects which
        /// lot-increase rules apply and is sent with the load save.
        /// </summary>
        public bool IsUltrasonic
        {
            get
            {
                // A null WasherType makes this false, and a null WasherType also makes
                // IsTrolleyWasher false, so the load is handled as a pack washer.
                return Model.WasherType.HasValue && Model.WasherType == LookupNameEnum.QueueTypeUltraSonic;
            }
        }

        public bool IsTrolleyWasher
        {
            get
            {
                return Model.WasherType.HasValue && Model.WasherType == LookupNameEnum.WasherTypeTrolley;
            }
        }

        /// <summary>
        /// Trolley washers never allow multiple carts. Other washers follow the model's flag.
        /// </summary>
        public bool AllowMultipleCartLoad
        {
            get
            {
                return (!IsTrolleyWasher) && (Model.AllowMultipleCartLoad);
            }
        }

        /// <summary>
        /// Carts hold packs, so the cart group is shown only for washers that are not trolley
        /// washers.
        /// </summary>
        public bool IsCartGroupVisible
        {
            get { return (!IsTrolleyWasher); }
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

        public string Name
        {
            get { return Model.Name; }
        }

        /// <summary>
        /// Exposes the shared maximum cycle number so the view can bound cycle number entry.
        /// </summary>
        public int MaxCycleNumber
        {
            get
            {
                return Constants.MaxCycleNumber;
            }
        }

        public string Operator
        {
            get
            {
                return _operator;
            }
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
        /// Reads and writes the model directly. A change re-raises every process command's
        /// CanExecute, since those commands depend on CanSave.
        /// </summary>
        public int CycleNo
        {
            get
            {
                return Model.CycleNo;
            }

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
        /// Lower bound for cycle number entry, supplied by the loaded model.
        /// </summary>
        public int MinimumCycleNo
        {
            get
            {
                return Model.MinimumCycleNo;
            }
        }

        /// <summary>
        /// The model decides whether the cycle number may be changed. This property only inverts
        /// that flag for binding.
        /// </summary>
        public bool IsCycleReadOnly
        {
            get
            {
                return !Model.IsCycleChangeAllowed;
            }
        }

        /// <summary>
        /// No setter, so UpdateTotalQuantity must raise the change itself after it writes the
        /// field.
        /// </summary>
        public long TotalQuantity
        {
            get { return _totalQuantity; }
        }

        public string WasherCartName
        {
            get { return _washerCartName; }
            set
            {
                if (_washerCartName != value)
                {
                    _washerCartName = value;
                    RaisePropertyChanged(() => WasherCartName);
                }
            }
        }

        /// <summary>
        /// The order matters here. The process buttons are refreshed first, then
        /// OnSelectedItemChanged recomputes _canFailAll and raises both fail commands again, so
        /// their final state reflects the new selection.
        /// </summary>
        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    RefreshProcessButtons();
                    OnSelectedItemChanged();
                }
            }
        }

        public ObservableCollection<ItemViewModel> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Filled by OnWasherNotesLoaded, sorted by description.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> WasherNotes
        {
            get
            {
                return _washerNotes;
            }
            set
            {
                if (_washerNotes != value)
                {
                    _washerNotes = value;
                    RaisePropertyChanged(() => WasherNotes);
                }
            }

        }

        /// <summary>
        /// A drop-down note and a free-text note are exclusive. Picking a note id clears NoteText,
        /// but setting the id to null leaves the text as it is.
        /// </summary>
        public Guid? WasherNoteId
        {
            get { return Model.WasherNoteId; }
            set
            {
                if (Model.WasherNoteId != value)
                {
                    Model.WasherNoteId = value;
                    RaisePropertyChanged(() => WasherNoteId);

                    if (Model.WasherNoteId != null)
                    {
                        Model.NoteText = null;
                        RaisePropertyChanged(() => NoteText);
                    }
                }
            }
        }

        /// <summary>
        /// This is the mirror of WasherNoteId. Non-null text clears the selected note id, so after
        /// either assignment at most one of the two holds a value.
        /// </summary>
        public string NoteText
        {
            get { return Model.NoteText; }
            set
            {
                if (Model.NoteText != value)
                {
                    Model.NoteText = value;
                    RaisePropertyChanged(() => NoteText);

                    if (Model.NoteText != null)
                    {
                        Model.WasherNoteId = null;
                        RaisePropertyChanged(() => WasherNoteId);
                    }
                }
            }
        }

        /// <summary>
        /// The label names the mode the toggle switches to, not the current mode. In free-format
        /// mode the button reads "Drop Down Notes".
        /// </summary>
        public string NoteTypeLabel
        {
            get
            {
                if (_isFreeFormatNote)
                {
                    return "Drop Down Notes";
                }
                else
                {
                    return "Free Format Note";
                }
            }
        }

        /// <summary>
        /// Also raises NoteTypeLabel, because the label is derived from this flag.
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
        /// Tunnel washers may cancel only on their last cycle. Every other washer may always
        /// cancel.
        /// </summary>
        public bool IsCancelLoadAllowed
        {
            get
            {
                if (Model.IsTunnel && !Model.IsLastCycle)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// For IPRAPI this prefers the cycle's status over the machine's status and returns empty
        /// when neither was fetched. Any other external system uses the SteelcoAPI result, where
        /// Running shows "Running" and every other result shows "Stopped".
        /// </summary>
        public string ExternalMachineStatus
        {
            get
            {
                if (Model.ExternalSystem.HasValue
                    && Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                {
                    if (_iprMachineCycleStatusResult != null)
                    {
                        return _iprMachineCycleStatusResult.Status;
                    }

                    if (_iprMachineStatusResult != null)
                    {
                        return _iprMachineStatusResult.Status;
                    }

                    return string.Empty;
                }

                if (_steelcoMachineStatusResult == null)
                {
                    return string.Empty;
                }

                return _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Running ? "Running" : "Stopped";
            }
        }

        /// <summary>
        /// Live results take priority over the stored link. When an IPRAPI cycle result is missing,
        /// or no SteelcoAPI status was fetched, this falls back to the result stored on the model's
        /// external link, or to empty when there is no link.
        /// </summary>
        public string ExternalResult
        {
            get
            {
                if (Model.ExternalSystem.HasValue
                    && Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                {
                    if (_iprMachineCycleStatusResult != null)
                    {
                        return _iprMachineCycleStatusResult.Result;
                    }
                }
                else if (_steelcoMachineStatusResult != null)
                {
                    return _steelcoMachineStatusResult.ResultEnum.ToString();
                }

                if (Model != null && Model.CycleExternalDetail != null)
                {
                    return Model.CycleExternalDetail.ExternalCycleResult;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Several chambers are listed in chamber order. For example, chamber 2 on profile "B" and
        /// chamber 1 on profile "A" give "A, B". With one chamber, this returns that chamber's
        /// profile name.
        /// </summary>
        public string ProfilesUsed
        {
            get
            {
                if (_iprMachineCycleStatusResult == null)
                {
                    return string.Empty;
                }

                if (_iprMachineCycleStatusResult.Chambers.Count > 1)
                {
                    return string.Join(", ", _iprMachineCycleStatusResult.Chambers.OrderBy(x => x.ChamberNo).Select(c => c.ProfileName));
                }

                return _iprMachineCycleStatusResult.Chambers.First().ProfileName;
            }
        }

        /// <summary>
        /// Shows only the first message, with "..." added when there are more. For example, three
        /// messages give "first message...". ViewMessage shows the full list.
        /// </summary>
        public string FailureMessage
        {
            get
            {
                if (Model.ExternalSystem.HasValue && Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                {
                    if (_iprMachineCycleStatusResult == null)
                    {
                        return string.Empty;
                    }

                    int messageCount = _iprMachineCycleStatusResult.FailureMessages.Count;

                    if (messageCount == 0)
                    {
                        return string.Empty;
                    }

                    if (messageCount == 1)
                    {
                        return _iprMachineCycleStatusResult.FailureMessages.First();
                    }

                    return _iprMachineCycleStatusResult.FailureMessages.First() + "...";
                }

                if (_steelcoMachineStatusResult == null || string.IsNullOrWhiteSpace(_steelcoMachineStatusResult.FailureReason))
                {
                    return string.Empty;
                }

                return _steelcoMachineStatusResult.FailureReason;
            }
        }

        /// <summary>
        /// The getter needs both flags, so hiding external details also hides IPR details without
        /// clearing _showIPRDetails. The setter has no equality check and always re-raises every
        /// derived display property.
        /// </summary>
        public bool ShowIPRDetails
        {
            get
            {
                return _showIPRDetails && _showExternalDetails;
            }

            set
            {
                _showIPRDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        /// <summary>
        /// Controls whether any external cycle data is shown. Clearing it also makes
        /// ShowIPRDetails, ShowFailureMessage and ShowConnectionIcon false.
        /// </summary>
        public bool ShowExternalDetails
        {
            get
            {
                return _showExternalDetails;
            }

            set
            {
                _showExternalDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        /// <summary>
        /// Shows the chamber column only for a multi-chamber IPRAPI machine while IPR details are
        /// shown.
        /// </summary>
        public bool ShowChamberColumn
        {
            get
            {
                return ShowIPRDetails && _iprMachineStatusResult.IsMultiChamber;
            }
        }

        /// <summary>
        /// True when an IPRAPI cycle has failed, or when the SteelcoAPI status is Stopped_Alarm or
        /// Stopped_PowerFailure, and only while external details are shown.
        /// </summary>
        public bool ShowFailureMessage
        {
            get
            {
                return _showExternalDetails && ((_iprMachineCycleStatusResult != null && _iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed) ||
                    (_steelcoMachineStatusResult != null && (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Stopped_Alarm || _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Stopped_PowerFailure)));
            }
        }

        /// <summary>
        /// Gate for every external release or return. It requires IPR details shown, a machine that
        /// requires release, a cycle with no release action recorded yet, and an existing link.
        /// FailedOperatorRequest and ValidateExternalOperatorDetails clear ShowIPRDetails to turn
        /// it off.
        /// </summary>
        public bool CycleNeedingRelease
        {
            get
            {
                return ShowIPRDetails && _iprMachineStatusResult != null && _iprMachineStatusResult.IsReleaseRequired && _iprMachineCycleStatusResult.ReleaseAction == null && _externalCycleLinkDetails != null;
            }
        }

        /// <summary>
        /// Offering an alternative release profile makes sense only for a failed cycle that still
        /// needs release.
        /// </summary>
        public bool CanReleaseWithAlternativeProfile
        {
            get
            {
                return CycleNeedingRelease && _iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed;
            }
        }

        /// <summary>
        /// A password is asked for only when a release is pending and the operator status fetched
        /// from the IPRAPI system says one is needed.
        /// </summary>
        public bool OperatorPasswordRequired
        {
            get
            {
                return CycleNeedingRelease && _iprOperatorStatusResult != null && _iprOperatorStatusResult.IsPasswordRequired;
            }
        }

        /// <summary>
        /// Uses the same sources as FailureMessage. It is true when there is at least one IPRAPI
        /// failure message or a non-blank SteelcoAPI failure reason.
        /// </summary>
        public bool CanViewMessage()
        {
            return (_iprMachineCycleStatusResult != null && _iprMachineCycleStatusResult.FailureMessages.Any()) ||
                (_steelcoMachineStatusResult != null && !string.IsNullOrWhiteSpace(_steelcoMachineStatusResult.FailureReason));
        }

        /// <summary>
        /// Chooses the source by external system. IPRAPI shows every failure message on its own
        /// line, and any other system shows the single SteelcoAPI reason.
        /// </summary>
        public void ViewMessage()
        {
            if (Model.ExternalSystem.HasValue && Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
            {
                RaiseNotificationRequest("Failure Messages", string.Join(Environment.NewLine, _iprMachineCycleStatusResult.FailureMessages));
            }
            else
            {
                RaiseNotificationRequest("Failure Message", _steelcoMachineStatusResult.FailureReason);
            }
        }

        public string OperatorPassword
        {
            get
            {
                return _operatorPassword;
            }

            set
            {
                _operatorPassword = value;
                RaisePropertyChanged(() => OperatorPassword);
            }
        }

        /// <summary>
        /// Set in GetExternalMachineUnloadDetails to name the external system in the status
        /// caption.
        /// </summary>
        public string ExternalMachineStatusLabel
        {
            get
            {
                return _externalMachineStatusLabel;
            }

            set
            {
                _externalMachineStatusLabel = value;
                RaisePropertyChanged(() => ExternalMachineStatusLabel);
            }
        }

        /// <summary>
        /// Set in GetExternalMachineUnloadDetails to name the external system in the result
        /// caption.
        /// </summary>
        public string ExternalMachineResultLabel
        {
            get
            {
                return _externalMachineResultLabel;
            }

            set
            {
                _externalMachineResultLabel = value;
                RaisePropertyChanged(() => ExternalMachineResultLabel);
            }
        }

        /// <summary>
        /// Replaced as a whole by SetDefaultReleaseProfile, with no equality check, so every
        /// assignment raises a change.
        /// </summary>
        public ObservableCollection<SelectChamberViewModel> Chambers
        {
            get
            {
                return _chambers;
            }

            set
            {
                _chambers = value;
                RaisePropertyChanged(() => Chambers);
            }
        }

        /// <summary>
        /// Filled from the profile list request. Each SelectChamberViewModel is given this
        /// collection as its choices.
        /// </summary>
        public ObservableCollection<IprForeignKeyItem> Profiles
        {
            get
            {
                return _profiles;
            }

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
        /// Also raises ShowCycleNumberIcon and IsRemoveExternalLinkVisible, which depend on the
        /// connection state.
        /// </summary>
        public bool IsConnectedExternal
        {
            get
            {
                return _isConnectedExternal;
            }

            set
            {
                if (_isConnectedExternal != value)
                {
                    _isConnectedExternal = value;
                    RaisePropertyChanged(() => IsConnectedExternal);
                    RaisePropertyChanged(() => ShowCycleNumberIcon);
                    RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                }
            }
        }

        public bool AreCycleNumbersInSync
        {
            get
            {
                return _areCycleNumbersInSync;
            }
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
        /// Shown only when external details are visible, the site setting for this system is on,
        /// and the washer has an external machine reference.
        /// </summary>
        public bool ShowConnectionIcon
        {
            get
            {
                return ShowExternalDetails && _siteExternalLinkEnabled && !string.IsNullOrWhiteSpace(Model.ExternalMachineReference);
            }
        }

        /// <summary>
        /// Adds two conditions to the connection icon: a live connection, and a cycle number
        /// comparison that has already run.
        /// </summary>
        public bool ShowCycleNumberIcon
        {
            get
            {
                return ShowConnectionIcon && IsConnectedExternal && _cycleSyncChecked;
            }
        }

        /// <summary>
        /// Number of the external cycle. It is taken from the fetched cycle status, or from the
        /// saved link after linking, and compared against the local cycle number.
        /// </summary>
        public int ExternalCycleNumber
        {
            get
            {
                return _externalCycleNumber;
            }
            set
            {
                _externalCycleNumber = value;
                RaisePropertyChanged(() => ExternalCycleNumber);
            }
        }

        #region Process Item

        /// <summary>
        /// Needs a selected item that has not already failed, an open save gate, and _canFailAll
        /// false. Selecting an item always makes _canFailAll false.
        /// </summary>
        private bool CanFailItem()
        {
            return SelectedItem != null && !SelectedItem.IsFailedWash && CanSave() && !_canFailAll;
        }

        /// <summary>
        /// Confirmed requests go on to RaiseTextRequestAndFailItem. Declining clears the selection,
        /// which recomputes _canFailAll and re-enables fail all when items remain unfailed.
        /// </summary>
        private void FailItem()
        {
            RaiseConfirmInteractionRequest("Fail Item",
                                           "Are you sure you wish to fail the selected item?",
                                           confirmed =>
                                           {
                                               if (confirmed)
                                               {
                                                   RaiseTextRequestAndFailItem();
                                               }
                                               else
                                               {
                                                   SelectedItem = null;
                                               }
                                           });
        }

        /// <summary>
        /// Marks the selected pack failed on screen and saves that pack on its own right away,
        /// separate from the load save. It then clears the selection so the fail commands are
        /// re-evaluated.
        /// </summary>
        private void FailPack(string reason)
        {
            SelectedItem.FailReason = reason;
            SelectedItem.IsFailedWash = true;
            SavePackForWasher(SelectedItem, PackProcessTypeEnum.Failed);
            SelectedItem = null;
        }

        /// <summary>
        /// Trolley version of FailPack. The reason and failed flag are written through
        /// ItemViewModel into the trolley DTO before the request is built.
        /// </summary>
        private void FailTrolley(string reason)
        {
            SelectedItem.FailReason = reason;
            SelectedItem.IsFailedWash = true;
            SaveTrolleyForWasher(SelectedItem, PackProcessTypeEnum.Failed);
            SelectedItem = null;
        }

        /// <summary>
        /// Builds a pack process request tied to this load's id, chamber and chamber cycle,
        /// carrying the item's reason text. No response callback is given, so the screen does not
        /// wait for the result.
        /// </summary>
        private void SavePackForWasher(ItemViewModel item, PackProcessTypeEnum processType)
        {
            ProcessPackWasherDTO dto = new ProcessPackWasherDTO()
            {
                Id = item.Pack.Id,
                PackId = item.Pack.PackId,
                IsTrackable = item.Pack.IsTrackable,
                LotNumber = item.Pack.LotNumber,
                Quantity = item.Quantity,
                ParentEntityId = Model.Id,
                ProcessType = processType,
                ChamberNumber = Model.ChamberNumber,
                ReasonText = item.FailReason,
                CycleId = Model.ChamberCycleId
            };

            DataService.DispatchRequest<SaveWasherPackRequest, WasherPackResponse>(new SaveWasherPackRequest() { Entity = dto, ProcessType = processType });
        }

        /// <summary>
        /// Sends a single trolley's process result for this load. A trolley carries no pack, lot
        /// number or quantity.
        /// </summary>
        private void SaveTrolleyForWasher(ItemViewModel item, PackProcessTypeEnum processType)
        {
            ProcessTrolleyWasherDTO dto = new ProcessTrolleyWasherDTO()
            {
                Id = item.Trolley.Id,
                ParentEntityId = Model.Id,
                ProcessType = processType,
                ChamberNumber = Model.ChamberNumber,
                ReasonText = item.FailReason,
                CycleId = Model.ChamberCycleId
            };

            DataService.DispatchRequest<SaveWasherTrolleyRequest, WasherTrolleyResponse>(new SaveWasherTrolleyRequest() { Entity = dto, ProcessType = processType });
        }
        #endregion

        #region Actions
        /// <summary>
        /// Example: packs with quantity 3 and 5 instruments, and quantity 1 and 2 instruments,
        /// total 3×5 + 1×2 = 17 with counting by instrument on, or 3 + 1 = 4 with it off. Trolley
        /// washers count only items that carry a trolley.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            if (IsTrolleyWasher)
            {
                _totalQuantity = Items.Count(x => x.Trolley != null);
            }
            else
            {
                foreach (ItemViewModel item in Items)
                {
                    // The setting is read once per item, so it cannot change the result part way
                    // through a pass.
                    if (SettingService.GetBooleanSetting(SettingEnum.EnableCountingByInstrumentForNTP))
                    {
                        _totalQuantity += (item.Pack.QtyOfInstruments * item.Quantity);
                    }
                    else
                    {
                        _totalQuantity += item.Quantity;
                    }
                }
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        /// <summary>
        /// Leaving the load is marked OutOfLoop, or EmptyOutOfLoop when no items are shown.
        /// CheckModelBeforeSave runs first so the flag is set on the model of the washer this
        /// screen opened.
        /// </summary>
        private void LeaveLoad()
        {
            CheckModelBeforeSave(() =>
            {
                Model.WasherProcessType = WasherProcessTypeEnum.OutOfLoop;

                if (Items == null || Items.Count == 0)
                {
                    Model.WasherProcessType = WasherProcessTypeEnum.EmptyOutOfLoop;
                }

                Save(true);
            });
        }

        /// <summary>
        /// When the printers are ready, Unload is allowed whenever CanSave holds. When they are not, only a trolley
        /// washer holding at least one trolley may unload, because trolley washers never print on
        /// unload (see CanPrintDocumentOnUnload). Even then CanSave must hold. A pack load with a
        /// printer set to screen can never be unloaded from here.
        /// </summary>
        private bool CanUnload()
        {
            if (!_isPrinterSet)
            {
                if (IsTrolleyWasher)
                {
                    if (Items.Any(x => x.Trolley != null))
                    {
                        return CanSave();
                    }
                }

                return false;
            }

            return CanSave();
        }

        /// <summary>
        /// Throws if called while the command is disabled. When a printout image is required but
        /// missing, a reason is asked for first. After that, trolley washers skip the pack alert
        /// check, and pack washers run it after any external release.
        /// </summary>
        private void Unload()
        {
            if (!CanUnload())
            {
                throw new InvalidOperationException();
            }

            // CheckImageOnUnload continues the same path once a reason is typed. Cancelling that
            // prompt stops the unload.
            if (IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                CheckImageOnUnload();
            }
            else
            {
                if (IsTrolleyWasher == true)
                {
                    ReleaseCycleInExternalSystem(() => { UnloadSaveRequest(); });
                }
                else
                {
                    ReleaseCycleInExternalSystem(() => { GetPackAlertsOnUnload(); });
                }
            }
        }

        /// <summary>
        /// The typed reason is stored as a CycleImageDTO with NoImage set, which satisfies the
        /// image requirement. This is the same object Unload checks for, so a second attempt does
        /// not ask again.
        /// </summary>
        private void CheckImageOnUnload()
        {
            string text = $"No printout image or document has been added.{Environment.NewLine}{Environment.NewLine}Please add the file or confirm why one cannot be added.";

            RaiseQuickTextRequest("Pass Load",
                new QuickTextDTO
                {
                    UserPrompt = text,
                    MaxQuickTextLength = 250,
                    QuickText = string.Empty,
                    IsTextOptional = false
                },
                (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        Model.CycleImage = new CycleImageDTO() { Note = content.QuickText, NoImage = true };
                        if (IsTrolleyWasher == true)
                        {
                            ReleaseCycleInExternalSystem(() => { UnloadSaveRequest(); });
                        }
                        else
                        {
                            ReleaseCycleInExternalSystem(() => { GetPackAlertsOnUnload(); });
                        }
                    }
                });
        }

        /// <summary>
        /// Calls the external system only when a release is pending and the operator may release.
        /// Otherwise the next step runs at once. On the unload path the process type has not been
        /// set to Unload yet, so the result sent is "Pass" unless the type is already Failed.
        /// </summary>
        private void ReleaseCycleInExternalSystem(Action callback)
        {
            if (CycleNeedingRelease && _operatorCanUnloadExternally)
            {
                DataService.DispatchRequest<ReleaseCycleRequest, EmptyResponse>(
                    new ReleaseCycleRequest()
                    {
                        cycleDetails = new IprUpdateCycleDTO()
                        {
                            Id = _iprMachineCycleStatusResult.Id,
                            Result = Model.WasherProcessType == WasherProcessTypeEnum.Failed ? "Fail" : "Pass",
                            UnloadingIPROperatorId = _iprOperatorStatusResult.Id,
                            UnloadingIPROperatorPassword = OperatorPasswordRequired ? _operatorPassword : null,
                            Notes = CreateNoteForIPR(),
                            IsExtraProcess = false,
                            Chambers = _chambers.Select(x => x.IprUpdateCycleChamberDTO).ToList()
                        }
                    },
                    (EmptyResponse response) => { callback(); });
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// Uses the free-format text or the selected drop-down note's description, whichever mode
        /// is active. For a failed load, it adds a "Failure Reason:" block. For example, note
        /// "Door" and reason "Alarm" give "Door", a blank line, "Failure Reason:" and "Alarm".
        /// </summary>
        private string CreateNoteForIPR()
        {
            string ipreNote = IsFreeFormatNote ? Model.NoteText : GetNoteFromList();

            if (Model.WasherProcessType == WasherProcessTypeEnum.Failed)
            {
                ipreNote = ipreNote + Environment.NewLine + Environment.NewLine + "Failure Reason:" + Environment.NewLine + Model.ReasonText;
            }

            return ipreNote;
        }

        /// <summary>
        /// Returns an empty string when no entry's Id equals the selected note id. This includes
        /// the case where no note is selected.
        /// </summary>
        private string GetNoteFromList()
        {
            if (!WasherNotes.Any(n => n.Id == Model.WasherNoteId))
            {
                return string.Empty;
            }

            return WasherNotes.First(n => n.Id == Model.WasherNoteId).Description;
        }

        /// <summary>
        /// Makes sure the model belongs to the washer this screen opened before the alert check
        /// reads its packs.
        /// </summary>
        private void GetPackAlertsOnUnload()
        {
            CheckModelBeforeSave(() =>
            {
                ProcessPackAlertsOnUnload();
            }
            );
        }

        /// <summary>
        /// Only packs that carry an alert or flag and have not failed are sent for checking in the
        /// wash unload area. With none, or when the service allows the unload, the unload goes
        /// ahead. Otherwise the packs it returns are failed as part of the load.
        /// </summary>
        private void ProcessPackAlertsOnUnload()
        {
            List<Guid> lockedPacks = Model.Packs.Where(p => p.IsAlertOrFlagAssigned && p.IsFailedWash == false).Select(id => id.PackDetailId).ToList();

            if (lockedPacks.Count > 0)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement()
                {
                    PackDetailIds = lockedPacks,
                    ScannedArea = ScannedAreaEnum.WASH_UNLOAD,
                    ListCallback = (canProceed, info, Lockedpacks) =>
                    {
                        if (!canProceed && Lockedpacks.Count > 0)
                        {
                            FailItemsLockedByAlert(Lockedpacks, info);
                        }
                        else
                        {
                            UnloadSaveRequest();
                        }
                    }
                });
            }
            else
            {
                UnloadSaveRequest();
            }
        }

        /// <summary>
        /// Maps each returned pack detail id back to its PackId in Model.IdList and skips ids not
        /// found in the load. The service's info text becomes the reason. The matching on-screen
        /// items keep their IsFailedWash value. Later, PrintDocumentOnUnload uses IdList to print
        /// documents for these packs even if they are marked failed.
        /// </summary>
        private void FailItemsLockedByAlert(List<Guid> LockedPacks, string info)
        {
            Model.ReasonText = info;
            Model.IdList = new List<Guid>();

            foreach (Guid id in LockedPacks)
            {
                PackTrackingWasherDTO itemToFail = Model.Packs.FirstOrDefault(x => x.PackDetailId == id);

                if (itemToFail != null)
                {
                    Model.IdList.Add(itemToFail.PackId);
                }
            }

            UnloadSaveRequest();
        }

        /// <summary>
        /// Any pack already marked failed triggers the non-conformance offer first. A trolley load
        /// normally has no packs, so it goes straight to the print check.
        /// </summary>
        private void UnloadSaveRequest()
        {
            if (Model.Packs.Any(x => x.IsFailedWash))
            {
                CheckForNonConformancePackFailCreation();
            }
            else
            {
                UnloadSaveAndPrintCheck();
            }
        }

        /// <summary>
        /// Sets the Unload process type that DispatchSaveRequest and OnSaved test. Washers that
        /// print on unload go through lot number handling first, and all others save directly.
        /// </summary>
        private void UnloadSaveAndPrintCheck()
        {
            Model.WasherProcessType = WasherProcessTypeEnum.Unload;

            if (CanPrintDocumentOnUnload())
            {
                UnloadSaveAndPrintRequest();
            }
            else
            {
                Save(true);
            }
        }

        /// <summary>
        /// Offered only when the setting allows picking a non-conformance list on pack fail and the
        /// operator has the assign permission. Accepting snapshots the failed packs and resets the
        /// cursor and counters before the loop starts.
        /// </summary>
        private void CheckForNonConformancePackFailCreation()
        {
            if (SettingService.GetBooleanSetting(SettingEnum.AllowSelectionOfNCListOnPackFail) &&
                AuthorizationService.HasPermission(PermissionEnum.AllowPermissionToAssignNC))
            {
                RaiseConfirmInteractionRequest("Non-conformance", "Would you like to add non-conformance record for failed item(s)?",
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            failedPackList = Model.Packs.Where(x => x.IsFailedWash == true).ToArray();
                            _lastProcessedPack = 0;
                            _bulkNonConformCancelCnt = 0;
                            _bulkNonConformSaveCnt = 0;
                            InitailizeNonConfromanceCreation();
                        }
                        else
                        {
                            UnloadSaveAndPrintCheck();
                        }
                    });
            }
            else
            {
                UnloadSaveAndPrintCheck();
            }
        }

        /// <summary>
        /// Loop driven by popup results. Each pass opens one popup, and OnNCPackFailChecked
        /// advances and calls back in here. At the end, if any popup was cancelled, the operator
        /// chooses Unload or Review, and Review leaves the screen open without saving. Example:
        /// three failed packs with two saved give "...created for 2 items only."
        /// </summary>
        private void InitailizeNonConfromanceCreation()
        {
            if (_lastProcessedPack >= failedPackList.Count())
            {
                if (_bulkNonConformCancelCnt > 0)
                {
                    string NCMessage = "No non-conformance records have been created.";

                    if (_bulkNonConformSaveCnt > 0)
                    {
                        NCMessage = "Non-conformance records have been created for " + _bulkNonConformSaveCnt.ToString() + " items only.";
                    }

                    NCMessage = NCMessage + Environment.NewLine + Environment.NewLine + "Please review before unloading as this was your selected choice";
                    RaiseConfirmInteractionRequest("Non-Conformance", NCMessage, "Unload", "Review",
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                UnloadSaveAndPrintCheck();
                            }
                        });
                }
                else
                {
                    UnloadSaveAndPrintCheck();
                }
            }
            else
            {
                PackTrackingWasherDTO trackedPack = failedPackList[_lastProcessedPack];

                if (trackedPack != null)
                {
                    CreatePackNonConformance(trackedPack.PackId, trackedPack.IsTrackable, trackedPack.FailReason);
                }
            }
        }

        /// <summary>
        /// Subscribes before navigating so the popup's result event reaches OnNCPackFailChecked.
        /// The handler unsubscribes, which keeps one subscription per open popup.
        /// </summary>
        private void CreatePackNonConformance(Guid packId, bool isTrackable, string failReason)
        {
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Subscribe(OnNCPackFailChecked);
            var info = new NonConformanceBulkPackFailDTO
            {
                ParentId = Model.Id,
                ChamberCycleId = Model.ChamberCycleId,
                ChamberNumber = Model.ChamberNumber,
                IsWasher = true,
                ModuleReference = AuthorizationService.ActiveModule.Value,
                FailAll = false,
                PackId = packId,
                IsTrackable = isTrackable,
                ReasonDetails = failReason
            };

            NavigateToView(RegionNames.PopupRegion, "NonConformanceBulkPackFailView", null, info);
        }

        /// <summary>
        /// Unsubscribes first, then counts the outcome. Advancing the cursor before re-entering the
        /// loop moves it on to the next failed pack or to the summary.
        /// </summary>
        private void OnNCPackFailChecked(bool isChecked)
        {
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Unsubscribe(OnNCPackFailChecked);

            if (isChecked == true)
            {
                _bulkNonConformSaveCnt++;
            }
            else
            {
                _bulkNonConformCancelCnt++;
            }

            _lastProcessedPack++;
            InitailizeNonConfromanceCreation();
        }

        /// <summary>
        /// When lot numbers are assigned by the wash room, each pack prints from its lot number
        /// plus one if it qualifies, or from its current lot number otherwise. For example, a
        /// qualifying pack on lot 7 prints from 8. A qualifying pack with quantity above 1 counts
        /// as a bulk lot and brings in the incrementing choice below.
        /// </summary>
        private void UnloadSaveAndPrintRequest()
        {
            bool hasBulkLots = false;

            if (SettingService.GetStringSetting(SettingEnum.NTPLotNumberAssignedBy) == ModuleEnum.WashRoom.ToString())
            {
                foreach (PackTrackingWasherDTO pack in Model.Packs)
                {
                    if (ShouldLotIncrease(pack))
                    {
                        pack.PrintFromLotNumber = pack.LotNumber + 1;

                        if (pack.Quantity > 1)
                        {
                            hasBulkLots = true;
                        }
                    }
                    else
                    {
                        pack.PrintFromLotNumber = pack.LotNumber;
                    }
                }
            }
            else
            {
                foreach (PackTrackingWasherDTO pack in Model.Packs)
                {
                    pack.PrintFromLotNumber = pack.LotNumber;
                }
            }

            if (hasBulkLots == true)
            {
                // The increase setting is checked before the maintenance setting, so it wins when
                // both are on. With neither setting on, the operator chooses, and cancelling that
                // dialog saves nothing.
                if (SettingService.GetBooleanSetting(SettingEnum.EnableLotIncreaseOnUnload))
                {
                    Model.IsNTPLotNumberIncrementing = true;
                    Save();
                }
                else if (SettingService.GetBooleanSetting(SettingEnum.EnableLotMaintenanceOnUnload))
                {
                    Model.IsNTPLotNumberIncrementing = false;
                    Save();
                }
                else
                {
                    _selectLotNumberRequest.Raise(new Confirmation() { Title = "Select Lot Number Choice For Non Trackable Printing", Content = true }, (confirmation) =>
                    {
                        if (confirmation.Confirmed)
                        {
                            Model.IsNTPLotNumberIncrementing = (bool)confirmation.Content;
                            Save();
                        }
                    });
                }
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// Ultrasonic washers use their own rule set, and all other washers use the standard rules.
        /// </summary>
        private bool ShouldLotIncrease(PackTrackingWasherDTO pack)
        {
            if (IsUltrasonic)
            {
                return ShouldUltrasonicLotIncrease(pack);
            }

            return ShouldStandardLotIncrease(pack);
        }

        /// <summary>
        /// Outside ultrasonic washers, a pack with no machine wash method set always increases. A
        /// missing manual or ultrasonic wash method blocks the increase. A trackable pack whose lot
        /// process is set to anything other than NvalneNixable also does not increase. The order of
        /// these checks decides the result when several apply.
        /// </summary>
        private bool ShouldStandardLotIncrease(PackTrackingWasherDTO pack)
        {
            if (pack.PackMachineWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return true;
            }
            else if (pack.PackManualWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return false;
            }
            else if (pack.PackUltrasonicWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return false;
            }
            else if (pack.IsTrackable && pack.LotNumberProcess != LotNumberProcessEnum.NotSet && pack.LotNumberProcess != LotNumberProcessEnum.NvalneNixable)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors the standard rules, with the ultrasonic method taking the role of the machine
        /// method. Machine or manual method unset gives false, ultrasonic method unset gives true,
        /// and a trackable pack whose lot process is neither Ultrasonic nor NotSet gives false. A
        /// pack with only its machine and ultrasonic methods unset increases on a standard washer
        /// but not here.
        /// </summary>
        private bool ShouldUltrasonicLotIncrease(PackTrackingWasherDTO pack)
        {
            if (pack.PackMachineWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return false;
            }
            else if (pack.PackManualWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return false;
            }
            else if (pack.PackUltrasonicWashMethod == LookupNameEnum.WashMethodNotSet)
            {
                return true;
            }
            else if (pack.IsTrackable && pack.LotNumberProcess != LotNumberProcessEnum.Ultrasonic && pack.LotNumberProcess != LotNumberProcessEnum.NotSet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancelling is blocked while the cycle is linked to an external cycle, and it also needs
        /// the cancel permission and an open save gate.
        /// </summary>
        private bool CanCancelLoad()
        {
            return !IsCycleExternallyLinked
                   && AuthorizationService.HasPermission(PermissionEnum.WashRoomLoadWasherCancelLoadBtn)
                   && CanSave();
        }

        /// <summary>
        /// Throws when called while the command is disabled.
        /// </summary>
        private void CancelLoad()
        {
            if (!CanCancelLoad())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Cancel Load", "Are you sure you wish to cancel the load? All items will be removed.",
                confirmed =>
                {
                    if (confirmed)
                    {
                        CancelLoadSaveRequest();
                    }
                });
        }

        /// <summary>
        /// CancelLoad marks the reloaded or current model CancelLoad and saves it. The confirmation
        /// text warns that all items are removed.
        /// </summary>
        private void CancelLoadSaveRequest()
        {
            CheckModelBeforeSave(() =>
            {
                Model.WasherProcessType = WasherProcessTypeEnum.CancelLoad;
                Save(true);
            });
        }

        /// <summary>
        /// Uses _canFailAll, so fail all is disabled while an item is selected or once every item
        /// has failed.
        /// </summary>
        public bool CanFailAll()
        {
            return _canFailAll && CanSave();
        }

        /// <summary>
        /// As with unload, a required but missing printout image asks for a reason before anything
        /// else.
        /// </summary>
        private void FailAll()
        {
            if (IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                CheckImageOnFailAll();
            }
            else
            {
                FailAllConfirm();
            }
        }

        /// <summary>
        /// After a reason is given, this goes straight to the fail reason request without the
        /// separate confirmation. The prompt itself already asks whether to fail the entire load.
        /// </summary>
        private void CheckImageOnFailAll()
        {
            string text = $"Are you sure you wish to fail the entire load?{Environment.NewLine}{Environment.NewLine}If so, as no printout image or document has been added please either{Environment.NewLine}- CANCEL this prompt and add a file{Environment.NewLine} - or confirm why one cannot be added.";

            RaiseQuickTextRequest("Fail Load",
                new QuickTextDTO
                {
                    UserPrompt = text,
                    MaxQuickTextLength = 250,
                    QuickText = string.Empty,
                    IsTextOptional = false
                },
                (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        Model.CycleImage = new CycleImageDTO() { Note = content.QuickText, NoImage = true };
                        RaiseTextRequestAndFailLoad();
                    }
                });
        }

        private void FailAllConfirm()
        {
            RaiseConfirmInteractionRequest("Fail Load",
                                           "Are you sure you wish to fail the entire load?",
                                           confirmed =>
                                           {
                                               if (confirmed)
                                               {
                                                   RaiseTextRequestAndFailLoad();
                                               }
                                           });
        }

        /// <summary>
        /// The reason and Failed type are set on the checked model. Trolley washers save at once,
        /// skipping the non-conformance offer and the external return. Pack washers go through
        /// both.
        /// </summary>
        private void FailLoad(string reason)
        {
            CheckModelBeforeSave(() =>
            {
                Model.ReasonText = reason;
                Model.WasherProcessType = WasherProcessTypeEnum.Failed;

                if (IsTrolleyWasher)
                {
                    Save(true);
                }
                else
                {
                    CheckForNonConformanceFailAllCreation();
                }
            });
        }

        /// <summary>
        /// Subscribes before branching, because the popup path reports through the event. The two
        /// direct paths call the handler with true, which unsubscribes again.
        /// </summary>
        private void CheckForNonConformanceFailAllCreation()
        {
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Subscribe(OnNCFailAllChecked);

            if (SettingService.GetBooleanSetting(SettingEnum.AllowSelectionOfNCListOnPackFail) &&
                AuthorizationService.HasPermission(PermissionEnum.AllowPermissionToAssignNC))
            {
                RaiseConfirmInteractionRequest("Non-conformance", "Would you like to add non-conformance record for all failed items?",
                    confirmed =>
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

        /// <summary>
        /// A single popup covers the whole load. FailAll is set, no pack id is given, and the
        /// model's reason is passed as the details.
        /// </summary>
        private void CreatePackNCFailALL()
        {
            var info = new NonConformanceBulkPackFailDTO
            {
                ParentId = Model.Id,
                ChamberCycleId = Model.ChamberCycleId,
                ChamberNumber = Model.ChamberNumber,
                IsWasher = true,
                ModuleReference = AuthorizationService.ActiveModule.Value,
                FailAll = true,
                ReasonDetails = Model.ReasonText
            };

            NavigateToView(RegionNames.PopupRegion, "NonConformanceBulkPackFailView", null, info);
        }

        /// <summary>
        /// A true result returns the cycle in the external system and then saves. A false result
        /// means no records were made, and the operator chooses Fail All to go on or Review to stop
        /// without saving.
        /// </summary>
        private void OnNCFailAllChecked(bool isChecked)
        {
            EventAggregator.GetEvent<PackNonConformanceForFailEvent>().Unsubscribe(OnNCFailAllChecked);

            if (isChecked == true)
            {
                ReturnCycleInExternalSystem(() => { Save(true); });
            }
            else
            {
                string NCMessage = "No non-conformance records have been created." + Environment.NewLine + Environment.NewLine + "Please review as this was your selected choice.";

                RaiseConfirmInteractionRequest("Non-Conformance", NCMessage, "Fail All", "Review",
                     confirmed =>
                     {
                         if (confirmed)
                         {
                             ReturnCycleInExternalSystem(() => { Save(true); });
                         }
                     });
            }
        }

        /// <summary>
        /// Counterpart of ReleaseCycleInExternalSystem, gated by the return permission and sending
        /// a ReturnCycleRequest. On the fail-all path the process type is already Failed, so the
        /// result sent is "Fail".
        /// </summary>
        private void ReturnCycleInExternalSystem(Action callback)
        {
            if (CycleNeedingRelease && _operatorCanFailExternally)
            {
                DataService.DispatchRequest<ReturnCycleRequest, EmptyResponse>(
                    new ReturnCycleRequest()
                    {
                        cycleDetails = new IprUpdateCycleDTO()
                        {
                            Id = _iprMachineCycleStatusResult.Id,
                            Result = Model.WasherProcessType == WasherProcessTypeEnum.Failed ? "Fail" : "Pass",
                            UnloadingIPROperatorId = _iprOperatorStatusResult.Id,
                            UnloadingIPROperatorPassword = OperatorPasswordRequired ? _operatorPassword : null,
                            Notes = CreateNoteForIPR(),
                            IsExtraProcess = false,
                            Chambers = _chambers.Select(x => x.IprUpdateCycleChamberDTO).ToList()
                        }
                    },
                    (EmptyResponse response) => { callback(); });
            }
            else
            {
                callback();
            }
        }

        private void ActiveWashers()
        {
            NavigateToView(RegionNames.PopupRegion, "ActiveWashersView");
        }

        /// <summary>
        /// Switching into free-format mode also moves focus to the note text box.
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
        /// Runs just before saving and drops the value belonging to the inactive note mode, so only
        /// the note the operator can see is saved.
        /// </summary>
        private void ClearSpecificNote()
        {
            if (Model == null)
            {
                return;
            }

            if (_isFreeFormatNote)
            {
                Model.WasherNoteId = null;
            }
            else
            {
                Model.NoteText = null;
            }
        }

        public bool CanManageNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.WashRoomLoadWasherManageNotesBtn);
        }

        /// <summary>
        /// Flags the popup so that returning to this view reloads the note list with any edits.
        /// </summary>
        private void ManageNotes()
        {
            _managedNotes = true;
            NavigateToView(RegionNames.PopupRegion, "WasherNoteManagementView");
        }

        /// <summary>
        /// The property setters raise change notifications. The direct model writes then make sure
        /// both values are null whatever the setters' clearing rules did.
        /// </summary>
        private void ClearNoteSelection()
        {
            WasherNoteId = null;
            Model.WasherNoteId = null;
            NoteText = null;
            Model.NoteText = null;
        }

        public bool CanManageFailureNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.WashRoomLoadWasherFailureNotesBtn);
        }

        private void ManageFailureNotes()
        {
            NavigateToView(RegionNames.PopupRegion, "WasherFailureNoteManagementView");
        }

        /// <summary>
        /// When the model requires a cycle image, Unload and FailAll demand either a file or a
        /// written reason.
        /// </summary>
        public bool IsAddTicketPrintoutVisible
        {
            get
            {
                return Model != null && Model.CycleImageRequired;
            }
        }

        /// <summary>
        /// Replacing an existing image needs a confirmation. Declining keeps the current one.
        /// </summary>
        private void AddImage()
        {
            if (Model.CycleImage != null)
            {
                RaiseConfirmInteractionRequest("Image Already Assigned", "Do you want to replace the already added image with a new one?", c =>
                {
                    if (c)
                    {
                        AddMedia();
                    }
                });
            }
            else
            {
                AddMedia();
            }
        }

        /// <summary>
        /// Opens the media popup for the washer cycle with a document type filter. The chosen file
        /// comes back through the MediaFileDTO event that OnViewActivated subscribes to
        /// OnMediaFileAdded.
        /// </summary>
        private void AddMedia()
        {
            UriQuery query = new UriQuery();

            query.Add("FromFunction", MediaSourceEnum.CycleWasher.ToString());
            query.Add("AllowedDocumentTypes", "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.pro)|*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.ppt;*.pptx;*.pro");

            NavigateToView(RegionNames.PopupRegion, "MediaAddFileView", query);
        }

        /// <summary>
        /// A null file is ignored. Otherwise a new CycleImageDTO replaces any earlier image or
        /// no-image reason.
        /// </summary>
        private void OnMediaFileAdded(MediaFileDTO file)
        {
            if (file == null)
            {
                return;
            }

            Model.CycleImage = new CycleImageDTO()
            {
                FileType = file.FileType,
                FileStream = file.FileStream,
                FileName = file.FileName,
                Note = file.Note,
                IsResized = file.IsImageResized
            };
        }

        public bool IsRemoveExternalLinkVisible
        {
            get
            {
                return IsCycleExternallyLinked;
            }
        }

        /// <summary>
        /// A cycle counts as linked only when the model carries an external detail. The pending
        /// link in _externalCycleLinkDetails is not enough.
        /// </summary>
        public bool IsCycleExternallyLinked
        {
            get
            {
                return Model != null && Model.CycleExternalDetail != null;
            }
        }

        private bool CanRemoveExternalLink()
        {
            return IsCycleExternallyLinked;
        }

        /// <summary>
        /// Throws when no link exists. Otherwise it shows the linked external cycle number and
        /// start time, adds the end time and result when the cycle has finished, and unlinks only
        /// after confirmation, passing no confirm process.
        /// </summary>
        private void RemoveExternalLink()
        {
            if (!CanRemoveExternalLink())
            {
                throw new InvalidOperationException();
            }

            string linkMessage = _externalSystemName + " linked cycle is " + Model.CycleExternalDetail.ExternalMachineCycleNo.ToString() + " which started at " + Model.CycleExternalDetail.StartTime.ToString("dd/MM/yyyy HH:mm:ss");

            if (Model.CycleExternalDetail.EndTime.HasValue)
            {
                linkMessage = linkMessage + " and finished " + Model.CycleExternalDetail.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss") + " with a result of " + Model.CycleExternalDetail.ExternalCycleResult;
            }

            linkMessage = linkMessage + Environment.NewLine + Environment.NewLine + "Do you wish to remove the current link?";

            RaiseConfirmInteractionRequest("Cycle Link Details", linkMessage, cirResult =>
            {
                if (cirResult)
                {
                    RemoveExternalLink(Model.CycleExternalDetail.Id, null);
                }
            });
        }

        /// <summary>
        /// A default model is set first so bindings have something to read while requests are
        /// pending. If the lock fails, the screen marks itself unlocked, finishes navigation, goes
        /// back, and restarts the refresh timer once the notice is closed. OnViewActivated stopped
        /// that timer.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            CreateDefaultModel();
            Title = "Unload Washer";
            Operator = AuthorizationService.OperatorFullName;
            _originalId = id;
            _isSuccesfulLock = true;

            DataService.DispatchRequest<LockWasherRequest, LockUnlockResponse>(new LockWasherRequest() { WasherId = id }, result =>
            {
                if (!result.IsSuccess)
                {
                    _isSuccesfulLock = false;
                    callback();
                    GoBack();
                    RaiseNotificationRequest("Washer Already Locked", result.FailureReason, () =>
                    {
                        EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
                    });
                }
                else
                {
                    // Clears the previous load's items and external state before the new load
                    // arrives, so nothing from an earlier washer shows meanwhile.
                    _items.Clear();
                    ResetExternalData();

                    DataService.DispatchRequest<GetWasherLoadRequest, WasherLoadResponse>(new GetWasherLoadRequest { EntityId = id, isUnloading = true },
                        response =>
                        {
                            Model = response.Entity;
                            // Reset to NotSet so no save is sent until an action picks a process
                            // type.
                            Model.WasherProcessType = WasherProcessTypeEnum.NotSet;
                            SetViewMode(callback);
                            // Trolley loads decide from their trolleys and other loads from their
                            // packs. For example, two packs with one already failed still allow
                            // fail all.
                            _canFailAll = Model.Trolleys.Any() ? Model.Trolleys.Any(x => !x.IsFailedWash) : Model.Packs.Any(x => !x.IsFailedWash);
                            _failAllCommand.RaiseCanExecuteChanged();
                            _failItemCommand.RaiseCanExecuteChanged();

                            // External checks run only for washers with an external machine
                            // reference, and only after the view mode is set.
                            if (!string.IsNullOrWhiteSpace(Model.ExternalMachineReference))
                            {
                                CheckExternalMachineDetails();
                            }
                        });
                }
            });
        }

        /// <summary>
        /// Only a return from the notes popup reloads the note list. The flag is cleared first so
        /// the reload happens once.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            if (_managedNotes)
            {
                _managedNotes = false;
                InitWasherNoteLookUp();
            }
        }

        protected override void CreateDefaultModel()
        {
            Model = new WasherLoadDTO();
        }

        /// <summary>
        /// Adds the save gate to the base rules, so every command that uses CanSave is disabled
        /// while a save is in flight or before the load has loaded.
        /// </summary>
        public override bool CanSave()
        {
            return _allowSaveProcess && base.CanSave();
        }

        /// <summary>
        /// When the shown model no longer belongs to the washer this screen opened, it is fetched
        /// again. The action then runs through SetViewMode's callback, after the items and save
        /// gate have been rebuilt.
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

        /// <summary>
        /// Sends nothing unless an action set a process type and the gate is open, so onSaved is
        /// not called otherwise. The gate closes before sending, so a repeated click cannot save
        /// twice.
        /// </summary>
        protected override void DispatchSaveRequest(Action<WasherLoadDTO> onSaved)
        {
            if (Model.WasherProcessType != WasherProcessTypeEnum.NotSet && _allowSaveProcess)
            {
                _allowSaveProcess = false;
                RefreshProcessButtons();
                // The pack and trolley lists are replaced with empty ones before sending, so the
                // request carries only the load header. The on-screen items keep their own pack
                // references, which PrintDocumentOnUnload reads later.
                Model.Packs = new List<Common.TransferObjects.Inventory.PackTrackingWasherDTO>();
                Model.Trolleys = new List<Common.TransferObjects.Despatch.TrolleyTrackingWasherDTO>();

                // Runs just before the model is sent, so only the note that belongs to the active
                // mode is saved.
                ClearSpecificNote();

                DataService.DispatchRequest<SaveWasherLoadRequest, WasherLoadResponse>(new SaveWasherLoadRequest() { Entity = Model, IsUltraSonicWasher = IsUltrasonic },
                    response =>
                    {
                        onSaved(response.Entity);
                    });
            }
        }

        /// <summary>
        /// An unload on a washer that prints goes through PrintDocumentOnUnload, which calls
        /// base.OnSaved itself. Every other save passes a blank load with a NotSet process type to
        /// the base, not the server's entity.
        /// </summary>
        protected override void OnSaved(WasherLoadDTO entity)
        {
            if (Model.WasherProcessType == WasherProcessTypeEnum.Unload && CanPrintDocumentOnUnload())
            {
                PrintDocumentOnUnload(entity);
            }
            else
            {
                entity = new WasherLoadDTO() { WasherProcessType = WasherProcessTypeEnum.NotSet };
                base.OnSaved(entity);
            }
        }

        /// <summary>
        /// Loads that unload to the wash area need a separate unload permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (Model == null || !Model.UnloadToWashArea)
            {
                return PermissionEnum.WashRoomLoadWasherUnloadBtn;
            }

            return PermissionEnum.WashRoomLoadWasherUnloadToWashAreaBtn;
        }

        /// <summary>
        /// Raises the model-derived properties, picks the note mode from whether note text exists,
        /// rebuilds the items, and warns about printer settings. It opens the save gate last, so no
        /// command is enabled before the items exist.
        /// </summary>
        private void SetViewMode(Action callback)
        {
            RaisePropertyChanged(() => CycleNo);
            RaisePropertyChanged(() => IsCycleReadOnly);
            RaisePropertyChanged(() => MinimumCycleNo);
            RaisePropertyChanged(() => AllowMultipleCartLoad);
            RaisePropertyChanged(() => IsAddTicketPrintoutVisible);

            if (!string.IsNullOrEmpty(Model.NoteText))
            {
                IsFreeFormatNote = true;
                RaisePropertyChanged(() => NoteText);
            }
            else
            {
                IsFreeFormatNote = false;
            }

            if (IsTrolleyWasher == true)
            {
                InitTrolleys();
            }
            else
            {
                InitPacks();
            }


            if (CheckPrinterSetting() == false)
            {
                RaiseNotificationRequest("Printer setting", _printMessage);
            }

            _allowSaveProcess = true;
            RefreshProcessButtons();
            callback();
        }

        /// <summary>
        /// Raises CanExecuteChanged on every process command except the notes, image and active
        /// washers commands, whose predicates do not depend on load state.
        /// </summary>
        private void RefreshProcessButtons()
        {
            _failItemCommand.RaiseCanExecuteChanged();
            _failAllCommand.RaiseCanExecuteChanged();
            _cancelLoadCommand.RaiseCanExecuteChanged();
            _unloadCommand.RaiseCanExecuteChanged();
            _leaveLoadCommand.RaiseCanExecuteChanged();
            _removeExternalLinkCommand.RaiseCanExecuteChanged();
            _viewMessageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Cart names are listed in alphabetical order and joined with ", ". For example, carts "B"
        /// and "A" give "A, B". With no carts, the text is "No Cart Loaded".
        /// </summary>
        private void InitWasherCartName()
        {
            if (Model.WasherCarts != null && Model.WasherCarts.Any())
            {
                // Builds the text in the field and raises the change once at the end, so the view
                // does not refresh once per cart.
                _washerCartName = string.Empty;

                foreach (WasherCartTrackingDTO washer in Model.WasherCarts.OrderBy(x => x.Name))
                {
                    if (string.IsNullOrEmpty(_washerCartName) ==false)
                    {
                        _washerCartName += ", "; 
                    }

                    _washerCartName += washer.Name;
                }

                RaisePropertyChanged(() => WasherCartName);
            }
            else
            {
                WasherCartName = "No Cart Loaded";
            }
        }

        /// <summary>
        /// Items are listed newest load first, and none is marked as the last scan. Total quantity
        /// and cart names are refreshed from the new list.
        /// </summary>
        private void InitPacks()
        {
            _items.Clear();

            foreach (PackTrackingWasherDTO pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _items.Add(new ItemViewModel(pack, false));
            }

            UpdateTotalQuantity();
            InitWasherCartName();
        }

        /// <summary>
        /// Trolley loads get no cart name, because the cart group is hidden for trolley washers.
        /// </summary>
        private void InitTrolleys()
        {
            _items.Clear();

            foreach (TrolleyTrackingWasherDTO trolley in Model.Trolleys.OrderByDescending(x => x.DateTimeLoaded))
            {
                _items.Add(new ItemViewModel(trolley, false));
            }

            UpdateTotalQuantity();
        }

        /// <summary>
        /// Runs only for washers that print on unload. A pack counts for checklists or labels only
        /// when it has not failed and has something of that kind to print, or when the override
        /// setting counts every non-failed pack. Each printer left set to screen adds a line to the
        /// message. Washers that do not print always pass.
        /// </summary>
        private bool CheckPrinterSetting()
        {
            bool isOk = true;
            _printMessage = "";

            if (CanPrintDocumentOnUnload())
            {
                bool printSpecifiedDocuments = SettingService.GetBooleanSetting(SettingEnum.WashroomPrintSpecifedNoDocOverride);

                if (Items.Where(x => x.IsFailedWash == false && x.Pack != null && (printSpecifiedDocuments || x.Pack.NoOfCheckLists > 0)).Any())
                {
                    if (PrinterService.IsDefaultLaserToScreen())
                    {
                        _printMessage += "Laser printer needs to be set to print Checklists on unload.";
                        isOk = false;
                    }
                }

                if (Items.Where(x => x.IsFailedWash == false && x.Pack != null &&
                                    (printSpecifiedDocuments || (x.Pack.NoOfMainLabels > 0 || x.Pack.NoOfSecondaryLabels > 0))).Any())
                {
                    if (PrinterService.IsDefaultLabelToScreen())
                    {
                        if (string.IsNullOrEmpty(_printMessage) == false)
                        {
                            _printMessage += Environment.NewLine;
                        }

                        _printMessage += "Label printer needs to be set to print labels on unload.";
                        isOk = false;
                    }
                }
            }

            _isPrinterSet = isOk;
            return isOk;
        }

        /// <summary>
        /// The note lookup is loaded with the rest of the view's data.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            InitWasherNoteLookUp();
        }

        /// <summary>
        /// Reloads with the refresh flag. Unlike the first load, this does not reset
        /// WasherProcessType or recompute _canFailAll, and the action callback runs after
        /// SetViewMode.
        /// </summary>
        private void RefreshModel(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetWasherLoadRequest, WasherLoadResponse>(true,
                new GetWasherLoadRequest
                {
                    EntityId = id,
                    isUnloading = true,
                    isRefresh = true
                },
                response =>
                {
                    Model = response.Entity;
                    SetViewMode(callback);
                });
        }

        /// <summary>
        /// Stops the refresh timer while this screen is open and listens for files added through
        /// the media popup.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Subscribe(OnMediaFileAdded);
        }

        /// <summary>
        /// Carts are unlocked before the washer, and both read ids from the current model. The
        /// session ends only if this screen took the lock. The refresh timer restarts whether or
        /// not the lock succeeded.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            if (_isSuccesfulLock)
            {
                UnlockWasherCart();
                UnlockWasher();
                EndSession();
            }

            base.OnViewDeactivated();
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Unsubscribe(OnMediaFileAdded);
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        /// <summary>
        /// Refreshes every binding after error reporting is turned back on, so validation errors
        /// show again.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            IsErrorReportingDisabled = false;
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Error reporting is switched off before the refresh, so bindings re-read while this view
        /// is not focused show no validation errors.
        /// </summary>
        protected override void OnViewLostFocus()
        {
            IsErrorReportingDisabled = true;
            RaisePropertyChanged(string.Empty);
            base.OnViewLostFocus();
        }

        private void UnlockWasher()
        {
            DataService.DispatchRequest<UnlockWasherRequest, LockUnlockResponse>(new UnlockWasherRequest() { WasherId = Model.Id });
        }

        /// <summary>
        /// An empty id sends no lock request.
        /// </summary>
        private void LockWasherCart(Guid washerCartId)
        {
            if (washerCartId != Guid.Empty)
            {
                DataService.DispatchRequest<LockWasherCartRequest, LockUnlockResponse>(new LockWasherCartRequest() { WasherCartId = washerCartId, IsLoadedIntoWasher = true });
            }
        }

        /// <summary>
        /// Sends one unlock request per cart on the current model. With no carts it sends nothing.
        /// </summary>
        private void UnlockWasherCart()
        {
            if (Model.WasherCarts != null && Model.WasherCarts.Any())
            {
                foreach (WasherCartTrackingDTO washer in Model.WasherCarts)
                {
                    DataService.DispatchRequest<UnlockWasherCartRequest, LockUnlockResponse>(new UnlockWasherCartRequest() { WasherCartId = washer.Id });
                }
            }
        }

        private void EndSession()
        {
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
        }

        /// <summary>
        /// With nothing selected, fail all depends on whether any item is still unfailed. With an
        /// item selected, fail all is always off, so only fail item can apply.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            if (_selectedItem == null)
            {
                _canFailAll = _items.Any(x => !x.IsFailedWash);
            }
            else
            {
                _canFailAll = false;
            }

            _failAllCommand.RaiseCanExecuteChanged();
            _failItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Raises every property derived from the external data, because each one mixes several
        /// fields that arrive at different times.
        /// </summary>
        private void UpdateExternalDisplayDetails()
        {
            RaisePropertyChanged(() => ShowIPRDetails);
            RaisePropertyChanged(() => ShowExternalDetails);
            RaisePropertyChanged(() => CycleNeedingRelease);
            RaisePropertyChanged(() => ShowFailureMessage);
            RaisePropertyChanged(() => OperatorPasswordRequired);
            RaisePropertyChanged(() => ShowChamberColumn);
            RaisePropertyChanged(() => CanReleaseWithAlternativeProfile);
            RaisePropertyChanged(() => OperatorPassword);
            RaisePropertyChanged(() => Chambers);
            RaisePropertyChanged(() => ProfilesUsed);
            RaisePropertyChanged(() => FailureMessage);
            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
            RaisePropertyChanged(() => ExternalResult);
            RaisePropertyChanged(() => ExternalMachineStatus);
            RaisePropertyChanged(() => ShowConnectionIcon);
            RaisePropertyChanged(() => ShowCycleNumberIcon);
        }

        /// <summary>
        /// Puts the screen back into a not-linked state and writes fields directly, then raises all
        /// derived properties once. The link details become an empty DTO rather than null.
        /// </summary>
        private void ResetExternalData()
        {
            _siteExternalLinkEnabled = false;
            _isConnectedExternal = false;
            _cycleSyncChecked = false;
            _areCycleNumbersInSync = false;
            _showIPRDetails = false;
            _showExternalDetails = false;
            _operatorPassword = null;
            _chambers = null;
            _iprMachineStatusResult = null;
            _iprMachineCycleStatusResult = null;
            _steelcoMachineStatusResult = null;
            _externalCycleLinkDetails = new CycleExternalDetailDTO();
            UpdateExternalDisplayDetails();
        }

        /// <summary>
        /// The API setting must be active for the machine's own system. For example, an IPRAPI
        /// machine with only the SteelcoAPI setting on is not checked. Comparing with true treats a
        /// null setting value as off.
        /// </summary>
        private void CheckExternalMachineDetails()
        {
            bool iprApiEnabled = SettingService.GetSettingDTO(SettingEnum.iPR_Provisional_Cycle_API_Active).BooleanValue == true;
            bool steelcoApiEnabled = SettingService.GetSettingDTO(SettingEnum.Steelco_Provisional_Cycle_API_Active).BooleanValue == true;

            if (Model.ExternalSystem.HasValue && ((iprApiEnabled && Model.ExternalSystem.Value == LookupNameEnum.IPRAPI) || (steelcoApiEnabled && Model.ExternalSystem.Value == LookupNameEnum.SteelcoAPI)))
            {
                _siteExternalLinkEnabled = true;
                GetExternalMachineUnloadDetails();
            }
        }

        /// <summary>
        /// Sends the existing link id when one exists. If the connection fails, it only notifies,
        /// and external details stay hidden. If it succeeds, it stores every result, and then
        /// either handles a missing IPRAPI cycle or sets the external cycle number and checks the
        /// link.
        /// </summary>
        private void GetExternalMachineUnloadDetails()
        {
            Guid? cycleExternalDetailId = null;

            if (Model.CycleExternalDetail != null)
            {
                cycleExternalDetailId = Model.CycleExternalDetail.Id;
            }

            _externalSystemName = Model.ExternalSystem.Value == LookupNameEnum.IPRAPI ? "IPR" : "Steelco";
            ExternalMachineStatusLabel = $"{_externalSystemName} Cycle Status:";
            ExternalMachineResultLabel = $"{_externalSystemName} Cycle Result:";

            DataService.DispatchRequest<GetExternalMachineCheckRequest, ExternalMachineCheckResponse>(
                new GetExternalMachineCheckRequest()
                {
                    MachineId = Model.Id,
                    ExternalMachineId = Model.ExternalMachineReference,
                    CycleExternalDetailId = cycleExternalDetailId,
                    IsLoad = false,
                    ExternalSystem = Model.ExternalSystem.Value
                },
                (ExternalMachineCheckResponse response) =>
                {
                    if (!response.Entity.IsSuccessfulConnection())
                    {
                        RaiseNotificationRequest($"{_externalSystemName} Application Connection Failed", $"The {_externalSystemName} machine status check failed, please contact your administrator.");
                    }
                    else
                    {
                        IsConnectedExternal = true;
                        _linkedHESSDACycleNumber = response.Entity.LinkedHESSDACycleNumber;
                        _iprMachineStatusResult = response.Entity.IPRMachineStatusDTO;
                        _iprMachineCycleStatusResult = response.Entity.IPRMachineCycleStatusDTO;
                        _externalCycleLinkDetails = response.Entity.CycleExternalDetailDTO;
                        _steelcoMachineStatusResult = response.Entity.SteelcoMachineStatusDTO;
                        RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                        RefreshProcessButtons();

                        if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                        {
                            if (_iprMachineCycleStatusResult == null)
                            {
                                NoExternalCycleFound();
                            }
                            else
                            {
                                // Profiles load in the background. CheckExternalCycleDetails does
                                // not wait for them, so the chambers may arrive after the link
                                // prompts.
                                GetExternalProfileList();
                                ExternalCycleNumber = (int)_iprMachineCycleStatusResult.CycleNo;
                                CheckExternalCycleDetails();
                            }
                        }
                        else
                        {
                            ExternalCycleNumber = _steelcoMachineStatusResult.CycleNo;
                            CheckExternalCycleDetails();
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Offers to carry on without a link. Declining leaves the screen. Continuing clears the
        /// external state, so the unload proceeds as if no external system existed.
        /// </summary>
        private void NoExternalCycleFound()
        {
            StringBuilder displayMessage = new StringBuilder();
            displayMessage.Append($"No {_externalSystemName} cycle was found to match with this HESSDA cycle.");
            displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");

            if (_iprMachineStatusResult != null)
            {
                if (_iprMachineStatusResult.AdjustedCycleNumber != null)
                {
                    displayMessage.Append($"A cycle number adjustment is pending for the machine in IPR, which will only be applied on Washer Load");
                }
                else
                {
                    displayMessage.Append("If the Washer has been run, please check it has run correctly.");
                }
            }
            else
            {
                displayMessage.Append("If the Washer has been run, please check it has run correctly.");
            }

            displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
            displayMessage.Append($"You may still unload this cycle in HESSDA but it will not be linked to any {_externalSystemName} cycle.");
            displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
            displayMessage.Append($"Do you wish to continue?");

            RaiseConfirmInteractionRequest($"{_externalSystemName} Cycle Not Found", displayMessage.ToString(),
                cirResult =>
                {
                    if (!cirResult)
                    {
                        GoBack();
                    }
                    else
                    {
                        ResetExternalData();
                    }
                });
        }

        /// <summary>
        /// Decides from the fetched link. No link offers a new one. A link to this cycle is
        /// confirmed if provisional, or shown with a cycle number check if not. A link to another
        /// cycle warns differently depending on whether that cycle has ended, and continuing drops
        /// the link on this screen.
        /// </summary>
        private void CheckExternalCycleDetails()
        {
            if (_externalCycleLinkDetails != null)
            {
                if (_externalCycleLinkDetails.CycleId == Model.ChamberCycleId)
                {
                    if (_externalCycleLinkDetails.Provisional == true)
                    {
                        LinkExternalCycle(true);
                    }
                    else
                    {
                        Model.CycleExternalDetail = _externalCycleLinkDetails;
                        ShowExternalDetails = true;
                        
                        if (Model.ExternalSystem == LookupNameEnum.IPRAPI)
                        {
                            ShowIPRDetails = true;
                        }
                        
                        RefreshProcessButtons();
                        CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                    }
                }
                else
                {
                    if (_externalCycleLinkDetails.EndTime == null)
                    {
                        StringBuilder displayMessage = new StringBuilder();
                        displayMessage.Append($"No {_externalSystemName} Cycle was found to match with this HESSDA cycle.");
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");

                        if (Model.ExternalSystem == LookupNameEnum.IPRAPI)
                        {
                            displayMessage.Append($"The IPR data shows the Washer is still running under cycle {_iprMachineCycleStatusResult.CycleNo} which started at {_iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss")}. This was linked to HESSDA cycle {_linkedHESSDACycleNumber.ToString()}");
                        }
                        else
                        {
                            displayMessage.Append($"The Steelco data shows the Washer is still running under cycle {_steelcoMachineStatusResult.CycleNo} which started at {_steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss")}. This was linked to HESSDA cycle {_linkedHESSDACycleNumber.ToString()}");
                        }
                        
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                        displayMessage.Append($"Please check the Washer has run correctly.");
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                        displayMessage.Append($"You may still unload this cycle in HESSDA but it will not be linked to any {_externalSystemName} cycle.");
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                        displayMessage.Append($"Do you wish to continue?");

                        RaiseConfirmInteractionRequest($"{_externalSystemName} Cycle Not Linked To This Cycle", displayMessage.ToString(),
                            cirResult =>
                            {
                                if (!cirResult)
                                {
                                    GoBack();
                                }
                                else
                                {
                                    // Drops the link only on this screen. No unlink request is
                                    // sent for the other cycle's link.
                                    RemoveExistingExternalLink();
                                }
                            });
                    }
                    else
                    {
                        StringBuilder displayMessage = new StringBuilder();
                        displayMessage.Append($"No {_externalSystemName} Cycle was found to match with this HESSDA cycle.");
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                        displayMessage.Append($"Please check the Washer has run correctly.");
                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");

                        if (Model.ExternalSystem == LookupNameEnum.IPRAPI)
                        {
                            displayMessage.Append($"You may still unload this cycle in HESSDA but it will not be linked to an IPR cycle.");
                        }
                        else
                        {
                            displayMessage.Append($"You may still unload this cycle in HESSDA but it will not be linked to a Steelco cycle.");
                        }

                        displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                        displayMessage.Append($"Do you wish to continue?");

                        RaiseConfirmInteractionRequest($"{_externalSystemName} Cycle Not Found", displayMessage.ToString(),
                            cirResult =>
                            {
                                if (!cirResult)
                                {
                                    GoBack();
                                }
                                else
                                {
                                    RemoveExistingExternalLink();
                                }
                            });
                    }
                }
            }
            else
            {
                LinkExternalCycle(false);
            }
        }

        /// <summary>
        /// A SteelcoAPI status with no data found in its database gets no prompt, only a display
        /// refresh. Otherwise the prompt describes the external cycle and explains what declining
        /// means.
        /// </summary>
        private void LinkExternalCycle(bool isProvisional)
        {
            if (Model.ExternalSystem.Value == LookupNameEnum.SteelcoAPI && !_steelcoMachineStatusResult.DataFoundOnSteelcoDatabase)
            {
                RefreshProcessButtons();
                UpdateExternalDisplayDetails();
            }
            else
            {
                StringBuilder displayMessage = new StringBuilder();

                if (isProvisional)
                {
                    displayMessage.AppendLine($"The {_externalSystemName} cycle was linked provisionally as it was outside the normal link criteria.");
                }
                else
                {
                    displayMessage.AppendLine($"No {_externalSystemName} cycle has been linked to this HESSDA cycle, but the following {_externalSystemName} cycle has been identified as a potential link.");
                }

                displayMessage.Append($"Please check the details below for the {_externalSystemName} cycle and confirm if it should be linked to this HESSDA load");
                displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");

                if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                {
                    displayMessage.Append($"IPR machine is {_iprMachineCycleStatusResult.Status} under cycle {_iprMachineCycleStatusResult.CycleNo} which started at {_iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss")}");

                    if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.Finished)
                    {
                        displayMessage.Append($" and finished {_iprMachineCycleStatusResult.EndTime.Value.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss")}{Environment.NewLine}The result was {_iprMachineCycleStatusResult.Result}");
                    }
                }
                else
                {
                    displayMessage.Append($"Steelco machine is {(_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Running ? "running" : "stopped")} under cycle {_steelcoMachineStatusResult.CycleNo} which started at {_steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss")}");

                    if (_steelcoMachineStatusResult.ResultEnum != SteelcoMachineResultEnum.Running)
                    {
                        displayMessage.Append($" and finished {_steelcoMachineStatusResult.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss")}{Environment.NewLine}The result was {_steelcoMachineStatusResult.ResultEnum.ToString()}");
                    }
                }

                displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");

                if (isProvisional)
                {
                    displayMessage.AppendLine($"Please check the Washer and confirm if the correct {_externalSystemName} cycle has been linked to this HESSDA load.");
                    displayMessage.AppendLine($"If not the link will be removed, but you may still unload this cycle in HESSDA, although it will not be linked to this {_externalSystemName} cycle");
                }
                else
                {
                    displayMessage.AppendLine($"Please check the Washer and confirm if this is the correct {_externalSystemName} cycle to link to this HESSDA load.");
                    displayMessage.AppendLine($"If not you may still unload this cycle in HESSDA, but it will not be linked to this {_externalSystemName} cycle");
                }

                displayMessage.Append($"{Environment.NewLine}");
                displayMessage.Append($"Do you wish to link the {_externalSystemName} cycle with this load?");

                RaiseConfirmInteractionRequest($"Link {_externalSystemName} cycle to HESSDA load", displayMessage.ToString(), "Link", "Don't Link",
                    (cirResult) =>
                    {
                        if (cirResult)
                        {
                            // Confirming a provisional link sends UserConfirmProvisional and marks
                            // the link confirmed. It then shows the details and runs the cycle
                            // number check.
                            if (isProvisional)
                            {
                                DataService.DispatchRequest<ConfirmExternalCycleDetailRequest, EmptyResponse>(
                                    new ConfirmExternalCycleDetailRequest()
                                    {
                                        CycleExternalDetailId = _externalCycleLinkDetails.Id,
                                        ConfirmProcess = CycleExternalConfirmLinkEnum.UserConfirmProvisional
                                    },
                                    (EmptyResponse saveResponse) =>
                                    {
                                        _externalCycleLinkDetails.Provisional = false;
                                        Model.CycleExternalDetail = _externalCycleLinkDetails;
                                        RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                                        _removeExternalLinkCommand.RaiseCanExecuteChanged();
                                        ShowExternalDetails = true;

                                        if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                                        {
                                            ShowIPRDetails = true;
                                        }

                                        RefreshProcessButtons();
                                        ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;
                                        CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                                    }
                                );
                            }
                            else
                            {
                                // A new link is marked LinkMad with UserConfirm and filled from
                                // whichever external status applies. The server's saved entity
                                // then replaces the local DTO, so the link id is available for a
                                // later unlink.
                                _externalCycleLinkDetails = new CycleExternalDetailDTO()
                                {
                                    CycleNo = Model.CycleNo,
                                    WasherId = Model.Id,
                                    CycleId = Model.ChamberCycleId,
                                    LinkType = CycleExternalLinkEnum.LinkMad,
                                    LinkConfirmProcess = CycleExternalConfirmLinkEnum.UserConfirm
                                };

                                if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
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

                                DataService.DispatchRequest<SaveExternalCycleDetailRequest, ExternalCycleDetailResponse>(new SaveExternalCycleDetailRequest() { Entity = _externalCycleLinkDetails },
                                    (ExternalCycleDetailResponse saveResponse) =>
                                    {
                                        Model.CycleExternalDetail = saveResponse.Entity;
                                        _externalCycleLinkDetails = saveResponse.Entity;
                                        RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                                        _removeExternalLinkCommand.RaiseCanExecuteChanged();
                                        ShowExternalDetails = true;

                                        if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                                        {
                                            ShowIPRDetails = true;
                                        }

                                        RefreshProcessButtons();
                                        ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;
                                        CheckCycleNumberInSync(ExternalCycleNumber, Model.CycleNo);
                                    }
                                );
                            }
                        }
                        else
                        {
                            // Declining a provisional link unlinks it on the server with
                            // UserCancelProvisional. In every declined case, the machine state is
                            // still reported through ValidateMachineDetails.
                            if (isProvisional)
                            {
                                RemoveExternalLink(_externalCycleLinkDetails.Id, CycleExternalConfirmLinkEnum.UserCancelProvisional);
                            }
                            else
                            {
                                if (_externalCycleLinkDetails != null)
                                {
                                    CycleExternalDetailDTO cancelLinkDto = new CycleExternalDetailDTO()
                                    {
                                        CycleNo = Model.CycleNo,
                                        WasherId = Model.Id,
                                        CycleId = Model.ChamberCycleId,
                                        LinkType = CycleExternalLinkEnum.LinkMad,
                                        LinkConfirmProcess = CycleExternalConfirmLinkEnum.UserCancel
                                    };

                                    if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                                    {
                                        cancelLinkDto.ExternalMachineCycleNo = _iprMachineCycleStatusResult.CycleNo;
                                        cancelLinkDto.ExternalMachineCycleId = _iprMachineCycleStatusResult.Id;
                                        cancelLinkDto.StartTime = _iprMachineCycleStatusResult.StartTime;
                                        cancelLinkDto.EndTime = _iprMachineCycleStatusResult.EndTime;
                                        cancelLinkDto.ExternalCycleResult = _iprMachineCycleStatusResult.Result;
                                        cancelLinkDto.ExternalFailureReason = string.Join(", ", _iprMachineCycleStatusResult.FailureMessages);
                                    }
                                    else
                                    {
                                        cancelLinkDto.ExternalMachineCycleNo = _steelcoMachineStatusResult.CycleNo;
                                        cancelLinkDto.StartTime = _steelcoMachineStatusResult.StartTime;
                                        cancelLinkDto.EndTime = _steelcoMachineStatusResult.EndTime;
                                        cancelLinkDto.ExternalCycleResult = _steelcoMachineStatusResult.ResultEnum.ToString();
                                        cancelLinkDto.ExternalFailureReason = _steelcoMachineStatusResult.FailureReason;
                                        cancelLinkDto.ExternalMachineCycleRef = _steelcoMachineStatusResult.MachineCycleRef;
                                    }

                                    DataService.DispatchRequest<SaveExternalCycleDetailRequest, ExternalCycleDetailResponse>(new SaveExternalCycleDetailRequest() { Entity = cancelLinkDto }, (ExternalCycleDetailResponse saveResponse) => { });
                                }
                            }

                            RefreshProcessButtons();
                            ValidateMachineDetails();
                        }
                    });
            }
        }

        /// <summary>
        /// Clears the link on this screen only, without a server request, then reports machine
        /// state for the now unlinked cycle.
        /// </summary>
        private void RemoveExistingExternalLink()
        {
            _externalCycleLinkDetails = null;
            Model.CycleExternalDetail = null;
            RefreshProcessButtons();
            UpdateExternalDisplayDetails();
            ValidateMachineDetails();
        }

        /// <summary>
        /// Marks the check done before comparing, so the cycle number icon can appear. Matching
        /// numbers go straight to ValidateMachineDetails. A mismatch looks up, synchronously, a
        /// local cycle with the external number on this washer, so the message can warn about
        /// duplicate numbers.
        /// </summary>
        private void CheckCycleNumberInSync(long externalCycleNumber, int hessdaCycleNumber)
        {
            _cycleSyncChecked = true;
            RaisePropertyChanged(() => ShowCycleNumberIcon);
            string tooltipStatus = string.Empty;

            if (Model.ExternalSystem == LookupNameEnum.IPRAPI)
            {
                tooltipStatus = _iprMachineStatusResult.StatusEnum.ToString();
            }
            else
            {
                tooltipStatus = _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Running ? "Running" : "Stopped";
            }

            if (externalCycleNumber == hessdaCycleNumber)
            {
                AreCycleNumbersInSync = true;
                ValidateMachineDetails();
            }
            else
            {
                AreCycleNumbersInSync = false;
                // The external number is cast to int, since the local cycle number is an int.
                int hessdaNewCycleNumber = (int)externalCycleNumber;
                MachineCycleDetailResponse cycleExistDetails = DataService.DispatchRequest<GetMachineCycleDetailRequest, MachineCycleDetailResponse>(
                    new GetMachineCycleDetailRequest()
                    {
                        MachineType = TrackedEntityTypeEnum.WasherLoad,
                        MachineId = _originalId,
                        CycleNo = hessdaNewCycleNumber
                    });

                StringBuilder displayMessage = new StringBuilder();
                displayMessage.Append($"HESSDA and {_externalSystemName} cycle numbers do not match{Environment.NewLine}{Environment.NewLine}");
                displayMessage.AppendLine($"HESSDA cycle number: {hessdaCycleNumber.ToString()}");
                displayMessage.AppendLine($"{_externalSystemName} cycle number: {externalCycleNumber.ToString()}");
                displayMessage.AppendLine($"{_externalSystemName} Machine Status: {tooltipStatus}{Environment.NewLine}");

                if (cycleExistDetails.IsSuccess == true)
                {
                    string loadOrUnload = string.Empty;                                        
                    string endReasonOrStatus = string.Empty;
                    string statusOrResult = "result";

                    // An unload date is preferred and reported as the result. When only a load
                    // date exists, the wording changes to status.
                    if (cycleExistDetails.Entity.UnloadDate != null)
                    {
                        loadOrUnload = " at " + cycleExistDetails.Entity.UnloadDate.Value.ToString("dd MMM HH:mm");
                    }
                    else if (cycleExistDetails.Entity.LoadDate != null)
                    {
                        loadOrUnload = " at " + cycleExistDetails.Entity.LoadDate.Value.ToString("dd MMM HH:mm");
                        statusOrResult = "status";
                    }

                    if (string.IsNullOrEmpty(cycleExistDetails.Entity.LastStatusDescription) == false)
                    {
                        endReasonOrStatus = $"with a {statusOrResult} of " + cycleExistDetails.Entity.LastStatusDescription;
                    }

                    displayMessage.Append($"NOTE - there is already an existing HESSDA cycle with this cycle number{loadOrUnload}   {Environment.NewLine}{endReasonOrStatus}{Environment.NewLine}");
                    displayMessage.AppendLine("If the cycle number is updated, it will mean there will be duplicate cycle numbers");
                }
                else
                {
                    displayMessage.Append("Note - there is no existing HESSDA cycle that has this cycle number");
                }

                displayMessage.AppendLine(Environment.NewLine);
                bool updateCaseCycleNumber = SettingService.GetBooleanSetting(SettingEnum.AutoUpdateCaseCycleNumber);
                bool updateCaseCycleNumberReq = AuthorizationService.HasPermission(PermissionEnum.AllowUpdateCaseCycleNumberOnExtCycle);

                // The operator is asked unless automatic updating is on and the operator lacks the
                // permission. In that case the message is information only.
                if (updateCaseCycleNumber == false || updateCaseCycleNumberReq == true)
                {
                    displayMessage.Append($"Do you want HESSDA to update it's cycle number to {hessdaNewCycleNumber.ToString()}?");

                    RaiseConfirmInteractionRequest($"{_externalSystemName} Cycle Number", displayMessage.ToString(), (confirmed) =>
                    {
                        // Example: local 41 and external 43. Accepting keeps 41 in
                        // OriginalCycleNo, sets the cycle number to 43, and flags the save to
                        // force the cycle number update.
                        if (confirmed)
                        {
                            Model.OriginalCycleNo = Model.CycleNo;
                            Model.CycleNo = hessdaNewCycleNumber;
                            Model.ForceUpdateHESSDACycle = true;
                            Model.ForceUpdateProcess = CycleExternalLinkEnum.LinkMad;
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
                    displayMessage.AppendLine("This is for information, as you do not have the required permission");
                    displayMessage.Append("to update the cycle number in this process");

                    RaiseNotificationRequest($"{_externalSystemName} Cycle Number", displayMessage.ToString(), () =>
                    {
                        ValidateMachineDetails();
                    });
                }
            }
        }

        /// <summary>
        /// Reports only when a link exists. For IPRAPI, it first starts the operator permission
        /// check when a release is pending, then adds warnings for engineering mode, a running
        /// cycle or a failed cycle. For SteelcoAPI, it warns when the machine is running or in
        /// alarm. An empty message shows nothing.
        /// </summary>
        private void ValidateMachineDetails()
        {
            StringBuilder displayMessage = new StringBuilder();

            if (_externalCycleLinkDetails != null)
            {
                if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                {
                    if (CycleNeedingRelease)
                    {
                        GetIPRExternalOperatorDetails();
                    }

                    if (_iprMachineStatusResult.IsInEngineeringMode)
                    {
                        displayMessage.Append($"The machine in IPR is currently in engineering mode. Please check IPR has the correct setting.{Environment.NewLine}{Environment.NewLine}");
                    }

                    if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.Running)
                    {
                        displayMessage.Append("This machine is still running in IPR.");

                        if (_iprMachineStatusResult.IsReleaseRequired)
                        {
                            displayMessage.Append($" You may still unload this machine in HESSDA but you will need to release the cycle through IPR.{Environment.NewLine}{Environment.NewLine}");
                        }
                        else
                        {
                            displayMessage.Append($" You may still unload this machine in HESSDA.{Environment.NewLine}{Environment.NewLine}");
                        }
                    }
                    else if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed)
                    {
                        displayMessage.Append($"The cycle in IPR has failed. Below are the reasons why:{Environment.NewLine}" + string.Join(Environment.NewLine, _iprMachineCycleStatusResult.FailureMessages));
                    }
                }
                else
                {
                    if (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Running)
                    {
                        displayMessage.Append($"This machine is currently running in Steelco. You may still unload this machine in HESSDA.{Environment.NewLine}{Environment.NewLine}");
                    }
                    else if (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Stopped_Alarm)
                    {
                        displayMessage.Append($"The cycle in Steelco has failed. Below is the reason why:{Environment.NewLine}{Environment.NewLine}{_steelcoMachineStatusResult.FailureReason}");
                    }
                }
            }

            if (displayMessage.Length > 0)
            {
                RaiseNotificationRequest($"{_externalSystemName} Information", displayMessage.ToString());
            }
        }

        /// <summary>
        /// Both permissions are cleared first, so while the request is pending, or if it fails, no
        /// release or return is sent. The operator's username is sent as the scanned code.
        /// </summary>
        private void GetIPRExternalOperatorDetails()
        {
            _operatorCanFailExternally = false;
            _operatorCanUnloadExternally = false;

            Action errorCallback = () => { FailedOperatorRequest(); };

            DataService.DispatchRequest<GetExternalOperatorRequest, GetOperatorStatusResponse>(
                false,
                new GetExternalOperatorRequest()
                {
                    OperatorScannedCode = AuthorizationService.OperatorUsername,
                    MachineType = TrackedEntityTypeEnum.WasherLoad,
                    IsExtraProcess = false
                },
                response =>
                {
                    _iprOperatorStatusResult = response.IprOperatorStatusResult;
                    ValidateExternalOperatorDetails();
                },
                errorCallback);
        }

        /// <summary>
        /// Hiding IPR details turns CycleNeedingRelease off, so a later unload or fail does not
        /// contact the external system.
        /// </summary>
        private void FailedOperatorRequest()
        {
            string displayMessage = $"The operator check on IPR failed.{Environment.NewLine}{Environment.NewLine}You may still end this cycle in HESSDA but will need to release the cycle through IPR.";
            ShowIPRDetails = false;
            RaiseNotificationRequest("IPR Operator Check", displayMessage, () => UpdateExternalDisplayDetails());
        }

        /// <summary>
        /// A successful cycle maps to the Ok and ReturnOK permissions, and a failed cycle to Fail
        /// and ReturnFail. Any other result leaves both false. With both permissions, only the
        /// display is refreshed. With neither, IPR details are hidden. With one, the message says
        /// which action will still update the external system.
        /// </summary>
        private void ValidateExternalOperatorDetails()
        {
            if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Success)
            {
                _operatorCanUnloadExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.Ok);
                _operatorCanFailExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReturnOK);
            }
            else if (_iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Failed)
            {
                _operatorCanUnloadExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.Fail);
                _operatorCanFailExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.ReturnFail);
            }

            if (_operatorCanUnloadExternally && _operatorCanFailExternally)
            {
                UpdateExternalDisplayDetails();
            }
            else
            {
                StringBuilder displayMessage = new StringBuilder($"You do not have the correct permission in IPR to");

                if (!_operatorCanFailExternally && !_operatorCanUnloadExternally)
                {
                    displayMessage.Append($" release this cycle.");
                    displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                    displayMessage.Append("You may still end this cycle in HESSDA but will need to release the cycle through IPR.");
                    ShowIPRDetails = false;
                }
                else if (!_operatorCanUnloadExternally)
                {
                    displayMessage.Append($" release this cycle although you can return it.");
                    displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                    displayMessage.Append("If you fail the cycle in HESSDA, it will update IPR as a returned cycle.");
                    displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                    displayMessage.Append("If you unload the cycle in HESSDA you will still need to release the cycle through IPR.");
                }
                else if (!_operatorCanFailExternally)
                {
                    displayMessage.Append($" return this cycle although you can release it.");
                    displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                    displayMessage.Append("If you unload the cycle in HESSDA, it will update IPR as a released cycle.");
                    displayMessage.Append($"{Environment.NewLine}{Environment.NewLine}");
                    displayMessage.Append("If you fail the cycle in HESSDA you will still need to return the cycle through IPR.");
                }

                RaiseNotificationRequest("IPR Operator Permission", displayMessage.ToString(), () => UpdateExternalDisplayDetails());
            }
        }

        /// <summary>
        /// Once the profile list arrives, each chamber's default is set and the display refreshed,
        /// because ShowChamberColumn and Chambers depend on it.
        /// </summary>
        private void GetExternalProfileList()
        {
            DataService.DispatchRequest<GetWasherNormalProfileListRequest, GetProfileListResponse>(
                true,
                new GetWasherNormalProfileListRequest(),
                response =>
                {
                    Profiles = new ObservableCollection<IprForeignKeyItem>(response.IprProfileList);
                    SetDefaultReleaseProfile();
                    UpdateExternalDisplayDetails();
                });
        }

        /// <summary>
        /// Each chamber preselects the profile whose name matches its current profile, or
        /// Guid.Empty when there is no match or the list is empty.
        /// </summary>
        private void SetDefaultReleaseProfile()
        {
            if (Profiles != null)
            {
                Chambers = new ObservableCollection<SelectChamberViewModel>(
                    _iprMachineCycleStatusResult.Chambers.Select(c => new SelectChamberViewModel(c, Profiles)));
            }
            else
            {
                Chambers = new ObservableCollection<SelectChamberViewModel>(
                    _iprMachineCycleStatusResult.Chambers.Select(c => new SelectChamberViewModel(c, new ObservableCollection<IprForeignKeyItem>())));
            }
        }

        /// <summary>
        /// Unlinks on the server with LinkMad and the given confirm process. Only after the
        /// response does it clear the link and hide the external details.
        /// </summary>
        private void RemoveExternalLink(Guid externalCycleId, CycleExternalConfirmLinkEnum? confirmProcess = null)
        {
            DataService.DispatchRequest<UnlinkExternalCycleDetailRequest, EmptyResponse>(
                new UnlinkExternalCycleDetailRequest()
                {
                    CycleExternalDetailId = externalCycleId,
                    UnlinkProcess = CycleExternalLinkEnum.LinkMad,
                    ConfirmProcess = confirmProcess
                },
                (EmptyResponse saveResponse) =>
                {
                    Model.CycleExternalDetail = null;
                    _externalCycleLinkDetails = null;
                    ShowExternalDetails = false;

                    if (Model.ExternalSystem.Value == LookupNameEnum.IPRAPI)
                    {
                        ShowIPRDetails = false;
                    }

                    RefreshProcessButtons();
                });
        }

        /// <summary>
        /// Trolley washers never print on unload. Other washers follow the print-marked-documents
        /// setting.
        /// </summary>
        private bool CanPrintDocumentOnUnload()
        {
            return !IsTrolleyWasher && SettingService.GetBooleanSetting(SettingEnum.WashroomPrintMarkedDocs);
        }

        /// <summary>
        /// Resets the process type first. Documents are chosen from the on-screen items, because
        /// DispatchSaveRequest emptied Model.Packs. A pack qualifies if it is unfailed, or failed
        /// by an alert and listed in IdList, and has something to print or is covered by the
        /// override. The base completion runs whether or not anything was printed.
        /// </summary>
        private void PrintDocumentOnUnload(WasherLoadDTO entity)
        {
            Model.WasherProcessType = WasherProcessTypeEnum.NotSet;

            bool printSpecifiedDocuments = SettingService.GetBooleanSetting(SettingEnum.WashroomPrintSpecifedNoDocOverride);

            if (CanPrintDocumentOnUnload())
            {
                List<PackTrackingWasherDTO> washerDocumentsList = _items.Where(x =>
                                        (x.IsFailedWash == false || (Model?.IdList != null && Model.IdList.Contains(x.Pack == null ? Guid.Empty : x.Pack.PackId))) && x.Pack != null &&
                                        (printSpecifiedDocuments ||
                                            x.Pack.NoOfCheckLists > 0 || x.Pack.NoOfMainLabels > 0 || x.Pack.NoOfSecondaryLabels > 0 ||
                                            x.Pack.NoOfPriorityLabels > 0 || x.Pack.NoOfMissingItemsLabels > 0 || x.Pack.NoOfFreeFormatLabels > 0 ||
                                            x.Pack.NoOfHeavyLabels > 0 || x.Pack.HasItemActionLabelsToPrint))
                                    .Select(x => x.Pack).ToList();

                if (washerDocumentsList != null && washerDocumentsList.Count() > 0)
                {
                    WashAreaPrintService.UnloadPrintRequest(washerDocumentsList, Model.IsNTPLotNumberIncrementing, printSpecifiedDocuments);
                }

                base.OnSaved(new WasherLoadDTO());
            }
        }

        public IInteractionRequest SelectLotNumberRequest
        {
            get { return _selectLotNumberRequest; }
        }

        /// <summary>
        /// The reason is found by matching the selected id in the original list. With no match, the
        /// reason is "No fail reason selected". The item is then failed as a trolley or a pack
        /// depending on the washer.
        /// </summary>
        private void SelectItemFailReason(IList<ForeignKeyItem> list)
        {
            RaiseQuickListRequest("Wash Failure Reason",
                new QuickListDTO
                {
                    UserPrompt = "Failure Reason",
                    ValueList = list
                },
                (confirmed, response) =>
                {
                    if (confirmed)
                    {
                        string reason = string.Empty;

                        foreach (ForeignKeyItem item in list)
                        {
                            if (item.Id == response.SelectedValue)
                            {
                                reason = item.Description;
                                break;
                            }
                        }

                        if (reason.Equals(string.Empty))
                        {
                            reason = "No fail reason selected";
                        }

                        if (IsTrolleyWasher)
                        {
                            FailTrolley(reason);
                        }
                        else
                        {
                            FailPack(reason);
                        }
                    }
                });
        }

        /// <summary>
        /// Shown sorted by description, but still matched against the unsorted list by id, so the
        /// order does not affect which reason is used.
        /// </summary>
        private void SelectLoadFailReason(IList<ForeignKeyItem> list)
        {
            RaiseQuickListRequest("Wash Failure Reason",
                new QuickListDTO
                {
                    UserPrompt = "Failure Reason",
                    ValueList = list.OrderBy(x => x.Description)
                },
                (confirmed, response) =>
                {
                    if (confirmed)
                    {
                        string reason = string.Empty;

                        foreach (ForeignKeyItem item in list)
                        {
                            if (item.Id == response.SelectedValue)
                            {
                                reason = item.Description;
                                break;
                            }
                        }

                        if (reason.Equals(string.Empty))
                        {
                            FailLoad("No fail reason selected");
                        }
                        else
                        {
                            FailLoad(reason);
                        }
                    }
                });
        }

        /// <summary>
        /// Sorted by description. While editing, the model's current note id is passed to
        /// ListExtensions.AddMachineNoteIfNotInList, with a callback that raises the change again.
        /// </summary>
        private void OnWasherNotesLoaded(IList<ForeignKeyItem> list)
        {
            WasherNotes = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                ListExtensions.AddMachineNoteIfNotInList(_washerNotes, Model.WasherNoteId, () =>
                {
                    RaisePropertyChanged(() => WasherNotes);
                });
            }
        }

        /// <summary>
        /// Grid row wrapping either a pack or a trolley, set through the constructor and never
        /// changed. Pack-only properties return neutral defaults for trolleys. Shared properties
        /// read the trolley whenever no pack is held.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            private readonly PackTrackingWasherDTO _pack;
            private readonly TrolleyTrackingWasherDTO _trolley;
            private bool _isLastScan;

            public ItemViewModel(PackTrackingWasherDTO pack, bool isLastScan)
            {
                _pack = pack;
                IsLastScan = isLastScan;
            }

            public ItemViewModel(TrolleyTrackingWasherDTO trolley, bool isLastScan)
            {
                _trolley = trolley;
                IsLastScan = isLastScan;
            }

            public PackTrackingWasherDTO Pack
            {
                get { return _pack; }
            }

            public TrolleyTrackingWasherDTO Trolley
            {
                get { return _trolley; }
            }

            /// <summary>
            /// Trolleys have no priority and always report Normal. Setting a priority on a trolley
            /// row does nothing.
            /// </summary>
            public PackPriorityEnum CurrentPriority
            {
                get
                {
                    if (_pack == null)
                    {
                        return PackPriorityEnum.Normal;
                    }

                    return _pack.CurrentPriority;
                }
                set
                {
                    if (_pack != null && _pack.CurrentPriority != value)
                    {
                        _pack.CurrentPriority = value;
                        RaisePropertyChanged(() => CurrentPriority);
                    }
                }
            }

            /// <summary>
            /// Trolley rows show "TROLLEY" as their type, and the setter ignores them.
            /// </summary>
            public string PackItemType
            {
                get
                {
                    if (_pack == null)
                    {
                        return "TROLLEY";
                    }


                    return _pack.PackItemType;
                }
                set
                {
                    if (_pack != null && _pack.PackItemType != value)
                    {
                        _pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UniqueCode
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.UniqueCode;
                    }

                    return _pack.UniqueCode;
                }
                set
                {
                    if ((_pack != null && _pack.UniqueCode != value) || (_trolley != null && _trolley.UniqueCode != null))
                    {
                        if (_pack != null)
                        {
                            _pack.UniqueCode = value;
                        }
                        else
                        {
                            _trolley.UniqueCode = value;
                        }

                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string UserCode
            {
                get
                {
                    if (_pack == null)
                    {
                        return null;
                    }

                    return _pack.UserCode;
                }
                set
                {
                    if (_pack != null && _pack.UserCode != value)
                    {
                        _pack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string GIAI
            {
                get
                {
                    if (_pack == null)
                    {
                        return null;
                    }

                    return _pack.GIAI;
                }
                set
                {
                    if (_pack != null && _pack.GIAI != value)
                    {
                        _pack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            public string Description
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.Description;
                    }

                    return _pack.Description;
                }
                set
                {
                    if ((_pack != null && _pack.Description != value) || (_trolley != null && _trolley.Description != value))
                    {
                        if (_pack != null)
                        {
                            _pack.Description = value;
                        }
                        else
                        {
                            _trolley.Description = value;
                        }

                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            /// <summary>
            /// Trolleys report 0, and UpdateTotalQuantity counts trolley washers separately by
            /// trolley.
            /// </summary>
            public int Quantity
            {
                get
                {
                    if (_pack == null)
                    {
                        return 0;
                    }

                    return _pack.Quantity;
                }
                set
                {
                    if (_pack != null && _pack.Quantity != value)
                    {
                        _pack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public Int64 QtyOfInstruments
            {
                get
                {
                    if (_pack == null)
                    {
                        return 0;
                    }

                    return _pack.QtyOfInstruments;
                }
            }

            public DateTime? DateTimeLoaded
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.DateTimeLoaded;
                    }

                    return _pack.DateTimeLoaded;
                }
                set
                {
                    if (_pack != null && _pack.DateTimeLoaded != value)
                    {
                        _pack.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                    else if (_trolley != null && _trolley.DateTimeLoaded != value)
                    {
                        _trolley.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string UserLoadedName
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.UserLoadedName;
                    }

                    return _pack.UserLoadedName;
                }
                set
                {
                    if (_pack != null && _pack.UserLoadedName != value)
                    {
                        _pack.UserLoadedName = value;
                        RaisePropertyChanged(() => UserLoadedName);
                    }
                    else if (_trolley != null && _trolley.UserLoadedName != value)
                    {
                        _trolley.UserLoadedName = value;
                        RaisePropertyChanged(() => UserLoadedName);
                    }
                }
            }

            /// <summary>
            /// Trolleys have no lot number, so 0 is returned and writes are ignored.
            /// </summary>
            public int LotNumber
            {
                get
                {
                    if (_pack == null)
                    {
                        return 0;
                    }

                    return _pack.LotNumber;
                }
                set
                {
                    if (_pack != null && _pack.LotNumber != value)
                    {
                        _pack.LotNumber = value;
                        RaisePropertyChanged(() => LotNumber);
                    }
                }
            }

            public string CartName
            {
                get
                {
                    if (_pack == null)
                    {
                        return string.Empty;
                    }

                    return _pack.CartName;
                }
                set
                {
                    if (_pack.CartName != value)
                    {
                        _pack.CartName = value;
                        RaisePropertyChanged(() => CartName);
                    }
                }
            }

            /// <summary>
            /// Trolley rows read and write the trolley's failed flag. CanFailItem and the fail-all
            /// calculations use this property.
            /// </summary>
            public bool IsFailedWash
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.IsFailedWash;
                    }

                    return _pack.IsFailedWash;
                }
                set
                {
                    if (_pack != null && _pack.IsFailedWash != value)
                    {
                        _pack.IsFailedWash = value;
                        RaisePropertyChanged(() => IsFailedWash);
                    }
                    else if (_trolley != null && _trolley.IsFailedWash != value)
                    {
                        _trolley.IsFailedWash = value;
                        RaisePropertyChanged(() => IsFailedWash);
                    }
                }
            }

            public string FailReason
            {
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.FailReason;
                    }

                    return _pack.FailReason;
                }
                set
                {
                    if (_pack != null && _pack.FailReason != value)
                    {
                        _pack.FailReason = value;
                        RaisePropertyChanged(() => FailReason);
                    }
                    else if (_trolley != null && _trolley.FailReason != value)
                    {
                        _trolley.FailReason = value;
                        RaisePropertyChanged(() => FailReason);
                    }
                }
            }

            public bool IsLastScan
            {
                get
                {
                    return _isLastScan;
                }
                set
                {
                    if (_isLastScan != value)
                    {
                        _isLastScan = value;
                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }

            public UltraSonicWashStatusEnum UltraSonicWashStatus
            {
                get
                {
                    if (_pack == null)
                    {
                        return UltraSonicWashStatusEnum.NotRequired;
                    }

                    return _pack.UltraSonicWashStatus;
                }
                set
                {
                    if (_pack != null && _pack.UltraSonicWashStatus != value)
                    {
                        _pack.UltraSonicWashStatus = value;
                        RaisePropertyChanged(() => UltraSonicWashStatus);
                    }
                }
            }

            /// <summary>
            /// Two statuses get readable text. Any other status shows its enum name.
            /// </summary>
            public string UltraSonicWashStatusDescription
            {
                get
                {
                    switch (UltraSonicWashStatus)
                    {
                        case UltraSonicWashStatusEnum.NotRequired:
                            return "Not Required";
                        case UltraSonicWashStatusEnum.ItemNotTracked:
                            return "Item Not Tracked";
                        default:
                            return UltraSonicWashStatus.ToString();
                    }
                }
            }

            /// <summary>
            /// Two rows are equal when they wrap equal pack or trolley DTOs, and the hash code
            /// follows the same DTO, so collection lookups match rows by the data they wrap.
            /// </summary>
            public override bool Equals(object obj)
            {
                ItemViewModel item = obj as ItemViewModel;

                if (item != null)
                {
                    return _pack == null ? _trolley.Equals(item._trolley) : _pack.Equals(item._pack);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _pack == null ? _trolley.GetHashCode() : _pack.GetHashCode();
            }
        }

        /// <summary>
        /// One chamber of the external cycle, with the release profile the operator picked for it.
        /// Its IprUpdateCycleChamberDTO feeds release and return requests.
        /// </summary>
        public class SelectChamberViewModel : NotificationObject
        {
            private IprCycleChamberStatusDTO _chamber;
            private Guid _selectedProfileId;

            private ObservableCollection<IprForeignKeyItem> _availableProfiles;

            [Import]
            protected IEventAggregator EventAggregator { get; set; }

            /// <summary>
            /// Preselects the profile whose name matches the chamber's current profile. With no
            /// match or no profiles, the selection is Guid.Empty.
            /// </summary>
            public SelectChamberViewModel(IprCycleChamberStatusDTO chamber, ObservableCollection<IprForeignKeyItem> availableProfiles)
            {
                _chamber = chamber;
                AvailableProfiles = availableProfiles;

                if (availableProfiles.Any())
                {
                    IprForeignKeyItem profile = availableProfiles.FirstOrDefault(x => x.Name == chamber.ProfileName);

                    if (profile != null)
                    {
                        SelectedProfileId = profile.Id;
                    }
                    else
                    {
                        SelectedProfileId = Guid.Empty;
                    }
                }
                else
                {
                    SelectedProfileId = Guid.Empty;
                }
            }

            public IprCycleChamberStatusDTO Chambers
            {
                get
                {
                    return _chamber;
                }
            }

            public Guid Id
            {
                get { return _chamber.Id; }
            }

            public long ChamberNo
            {
                get { return _chamber.ChamberNo; }
            }

            public Guid SelectedProfileId
            {
                get
                {
                    return _selectedProfileId;
                }
                set
                {
                    if (_selectedProfileId != value)
                    {
                        _selectedProfileId = value;
                        RaisePropertyChanged(() => SelectedProfileId);
                    }
                }
            }

            public ObservableCollection<IprForeignKeyItem> AvailableProfiles
            {
                get
                {
                    return _availableProfiles;
                }

                set
                {
                    if (_availableProfiles != value)
                    {
                        _availableProfiles = value;
                        RaisePropertyChanged(() => AvailableProfiles);
                    }
                }
            }

            /// <summary>
            /// Builds a new DTO on every read, so each request carries the profile selected at that
            /// moment, which may be Guid.Empty.
            /// </summary>
            public IprUpdateCycleChamberDTO IprUpdateCycleChamberDTO
            {
                get
                {
                    return new IprUpdateCycleChamberDTO()
                    {
                        Id = _chamber.Id,
                        ChamberNo = _chamber.ChamberNo,
                        IPRReleaseProfileId = SelectedProfileId
                    };
                }
            }

            /// <summary>
            /// Two objects are equal when their Id values match. Equals(object) and GetHashCode
            /// both go through Id as well.
            /// </summary>
            public bool Equals(ITransferObject other)
            {
                if (other == null) return false;
                if (ReferenceEquals(this, other)) return true;
                return other.Id.Equals(Id);
            }

            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ITransferObject);
            }

            public override string ToString()
            {
                return Id.ToString();
            }
        }
        #endregion
    }
}
