/*
 * Drives one screen for recording non-conformances against scanned packs, in several modes: a
 * plain add by scan, an ad hoc add with typed code and description, a batch add of many packs, and
 * the edit, sign-off, reinstate and read-only views of an existing record. A pack scan goes to the
 * server, and the result fills the display fields and attaches the pack to the shared Model. A
 * reason scan or pick marks the reason as valid, and Save then confirms, optionally asks about
 * chat notifications, and sends the Model. Batch adding walks a queue of codes with the counter
 * _numberToAdd. Each step is triggered by an event published when the previous scan, save or print
 * finishes, so the same counter drives scanning, saving and printing one after another. Popups
 * answer through EventAggregator events, each subscribed just before the popup opens and
 * unsubscribed by its handler.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Client.Modules.CrossModule.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// MEF exports this view model under its interface. With KeepAlive false, Prism drops the view
    /// from its region when it is navigated away, so each visit may get a fresh instance, although
    /// OnNavigatedToView still resets every flag in case it is reused.
    /// </summary>
    [Export(typeof(INonConformanceAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class NonConformanceAddViewModel : AddEditRecordViewModel<NonConformancePackFullDTO>, INonConformanceAddViewModel
    {
        /// <summary>
        /// Loads the lookup lists and an existing record. Scan, save, note and contact requests go
        /// through the base class's DataService instead.
        /// </summary>
        private readonly ICrossModuleDataService _crossModuleDataService;

        /// <summary>
        /// MEF sets this imported property after the importing constructor has run, so the
        /// constructor must not use it. It prints single and batch cover sheets.
        /// </summary>
        [Import]
        public ICrossModulePrintService PrintService { get; set; }

        /// <summary>
        /// Creates every command and interaction request once, for the lifetime of the instance.
        /// Commands built with a CanExecute delegate are re-evaluated only when something calls
        /// RaiseCanExecuteChanged, which the property setters below do when their inputs change.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceAddViewModel(ICrossModuleDataService crossModuleDataService, INonConformanceLogNumberValidator nonConformanceLogNumberValidator)
        {
            _crossModuleDataService = crossModuleDataService;

            // Scans whatever is in ScannedCode. The same command is also executed from code: by
            // the ScannedCode setter on auto-enter and by the lookup popup's result handler.
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _reasonScanCommand = new DelegateCommand(DispatchGetReasonRequest);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            // Enabled only while a pack is attached to the Model and that pack has item lines.
            // OnSuccessfulScan raises its change once the items are loaded.
            _packItemsCommand = new DelegateCommand(ShowPackItems, CanShowPackItems);
            _selectReasonCommand = new DelegateCommand(SelectReason);
            // CanPrintCoverSheet returns true unconditionally, so this command is always enabled.
            _printCoverSheetCommand = new DelegateCommand(PrintCoverSheet, CanPrintCoverSheet);

            _updateDetailsCommand = new DelegateCommand(UpdateDetails, CanUpdateDetails);

            _addMediaCommand = new DelegateCommand(AddMedia);
            // Re-evaluated whenever SelectedMediaItem changes, because an item already marked
            // removed cannot be removed again.
            _removeMediaCommand = new DelegateCommand(RemoveMedia, CanRemoveMedia);
            // Re-evaluated when MediaList is replaced. Note that CanViewMedia reads the Model's
            // own media list, not the MediaList collection shown on screen.
            _viewMediaCommand = new DelegateCommand(ViewMedia, CanViewMedia);

            _addNoteCommand = new DelegateCommand(AddNote);

            _addNoteContactCommand = new DelegateCommand(AddNoteContact);
            // Both contact commands depend only on SelectedNoteContact, whose setter raises their
            // change.
            _removeNoteContactCommand = new DelegateCommand(RemoveNoteContact, CanRemoveNoteContact);
            _editMyContactCommand = new DelegateCommand(EditMyContact, CanEditMyContact);

            //multi add
            _packsToAdd = new ObservableCollection<PackViewModel>();
            // Enabled only while a row in PacksToAdd is selected.
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            // Its enabled state follows CanSave as well as the pack count. The
            // SaveCommandCanExecuteChanged override refreshes it whenever the base Save command is
            // refreshed.
            _multiAddNonConformanceCommand = new DelegateCommand(SaveMultiAdd, CanSaveMultiAdd);

            // Raised with an empty Notification after each batch scan result has been handled,
            // whether it was added or rejected.
            ScannedCodeValidated = new InteractionRequest<Notification>();
            ReasonCodeValidated = new InteractionRequest<Notification>();

            // Raised by SelectReason with a ReasonSelection as content. The callback reads the
            // returned Content as the chosen reason's Guid.
            _selectReasonRequest = new InteractionRequest<Confirmation>();
            _selectPackItemRequest = new InteractionRequest<Confirmation>();

            // Raised by UpdateDetails with a copy of the selected reportable row, so the dialog
            // edits the copy and not the row in the list.
            _updateDetailsRequest = new InteractionRequest<Confirmation>();

            _printCoverSheetRequest = new InteractionRequest<Confirmation>();

            // Starts empty. It is filled by a successful single scan and replaced wholesale by the
            // list the contents popup returns.
            _availablePackItems = new List<NonConformancePackItemDTO>();

            // The command parameter names the property to clear. ClearSelection acts only on the
            // name "AccountableOperatorId", and other names do nothing.
            _clearcommand = new DelegateCommand<string>(ClearSelection);

            // Built once per instance, with the injected log number validator handed to the pack
            // validator.
            Validator = new NonConformancePackValidator(nonConformanceLogNumberValidator);
        }

        #region commands

        /// <summary>
        /// Executed from the view and also from code, so anything added to the scan path runs for
        /// typed, auto-entered, looked-up and batch codes alike.
        /// </summary>
        public ICommand DoScan { get { return _scanCommand; } }

        public ICommand DoReasonScan { get { return _reasonScanCommand; } }

        public ICommand LocatePack { get { return _locatePackCommand; } }

        public ICommand PackItemsCommand { get { return _packItemsCommand; } }

        public ICommand SelectReasonCommand { get { return _selectReasonCommand; } }

        public ICommand UpdateDetailsCommand { get { return _updateDetailsCommand; } }

        /// <summary>
        /// Takes a string parameter naming the field to clear.
        /// </summary>
        public ICommand ClearSelectionCommand { get { return _clearcommand; } }

        public ICommand PrintCoverSheetCommand { get { return _printCoverSheetCommand; } }

        public ICommand AddMediaCommand { get { return _addMediaCommand; } }

        public ICommand RemoveMediaCommand { get { return _removeMediaCommand; } }

        public ICommand ViewMediaCommand { get { return _viewMediaCommand; } }

        public ICommand AddNoteCommand { get { return _addNoteCommand; } }

        public ICommand AddNoteContactCommand { get { return _addNoteContactCommand; } }

        public ICommand RemoveNoteContactCommand { get { return _removeNoteContactCommand; } }

        public ICommand EditMyContactCommand { get { return _editMyContactCommand; } }

        //multi add
        public ICommand RemovePackCommand { get { return _removePackCommand; } }

        /// <summary>
        /// Runs SaveMultiAdd, which saves one record per pack in PacksToAdd.
        /// </summary>
        public ICommand MultiAddNonConformanceCommand { get { return _multiAddNonConformanceCommand; } }

        #endregion

        #region interaction requests

        /// <summary>
        /// The notification requests are raised with empty content. They signal the view, and
        /// nothing is read back from them.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public InteractionRequest<Notification> ReasonCodeValidated { get; private set; }

        #endregion

        #region properties

        #region screen state properties

        private bool? _isInEditMode;
        /// <summary>
        /// OnNavigatedToView sets this to false first. IsNotInEditModeAndNotAdhoc reads .Value, so
        /// it needs a non-null value.
        /// </summary>
        public bool? IsInEditMode
        {
            get { return _isInEditMode; }
            // The title is picked from the new value and from _isMultiAdd as it stands at that
            // moment. A later change to _isMultiAdd does not retitle the screen.
            set
            {
                // Assigning the same value does nothing: no title change and no notification.
                if (_isInEditMode != value)
                {
                    _isInEditMode = value;
                    // Callers must assign true or false, because .Value is read here and throws on
                    // null.
                    if (!_isInEditMode.Value)
                    {
                        if (_isMultiAdd)
                        {
                            Title = "Add Non Conformance Items";
                        }
                        else
                        {
                            Title = "Add Non Conformance Item";
                        }
                    }
                    else
                    {
                        if (_isInEditMode.Value)
                        {
                            Title = "Edit Non Conformance Item";
                        }
                    }

                    // IsNotInEditModeAndNotAdhoc is derived from this flag, so it is raised here
                    // and again in the ad hoc setter.
                    RaisePropertyChanged(() => IsInEditMode);
                    RaisePropertyChanged(() => IsNotInEditModeAndNotAdhoc);
                }
            }
        }

        /// <summary>
        /// Example: a plain add by scan gives true. An ad hoc add, or any edit, gives false.
        /// </summary>
        public Boolean IsNotInEditModeAndNotAdhoc
        {
            get { return !IsInEditMode.Value && !IsInAdhocMode; }
        }

        bool _isInSignOffMode;
        /// <summary>
        /// CanSave reads this flag. In sign-off mode a save also needs the SignOff box ticked, so
        /// the Save command is refreshed on every change.
        /// </summary>
        public bool IsInSignOffMode
        {
            get { return _isInSignOffMode; }
            set
            {
                if (_isInSignOffMode != value)
                {
                    _isInSignOffMode = value;
                    RaisePropertyChanged(() => IsInSignOffMode);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Raised from the setters of both inputs. Example: the sign-off tab is visible, but a
        /// reportable row still has no reported date, so this is false.
        /// </summary>
        public bool IsSignOffAllowed
        {
            get { return IsShowSignOffTab && !IsReportingOutstanding; }
        }

        bool _isInReinstateMode;
        /// <summary>
        /// Set only during navigation. Save's question about chat notifications is skipped based on
        /// Model.IsReinstated, which is a separate flag from this screen mode.
        /// </summary>
        public bool IsInReinstateMode
        {
            get { return _isInReinstateMode; }
            set
            {
                if (_isInReinstateMode != value)
                {
                    _isInReinstateMode = value;
                    RaisePropertyChanged(() => IsInReinstateMode);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        bool _isInAdhocMode;
        /// <summary>
        /// Only a real change touches the Model. The reset to false at the start of navigation
        /// therefore never reads Model on a first visit, before one exists.
        /// </summary>
        public bool IsInAdhocMode
        {
            get { return _isInAdhocMode; }
            set
            {
                if (_isInAdhocMode != value)
                {
                    _isInAdhocMode = value;
                    // Keeps the Model's flag in step, because validation works on the Model.
                    this.Model.IsInAdhocMode = value;
                    RaisePropertyChanged(() => IsInAdhocMode);
                    RaisePropertyChanged(() => IsNotInEditModeAndNotAdhoc);
                }
            }
        }

        bool _isInReadOnlyMode;
        /// <summary>
        /// Entering read-only sets the view title. Leaving read-only does not restore an earlier
        /// title.
        /// </summary>
        public bool IsInReadOnlyMode
        {
            get { return _isInReadOnlyMode; }
            set
            {
                if (_isInReadOnlyMode != value)
                {
                    _isInReadOnlyMode = value;
                    if (_isInReadOnlyMode)
                    {
                        Title = "View Non Conformance Item";
                    }
                    RaisePropertyChanged(() => IsInReadOnlyMode);
                }
            }
        }

        /// <summary>
        /// CreateDefaultModel sets this to true for a new record. A loaded record brings its own
        /// value.
        /// </summary>
        public bool IsNewNC
        {
            get { return Model.IsNewNC; }
        }

        int _selectedTabIndex;
        /// <summary>
        /// The view binds its tab control to this index. Navigation chooses the starting tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(() => SelectedTabIndex);
                }
            }
        }

        private bool _isReportingOutstanding = false;
        /// <summary>
        /// Only CheckIfReportingOutstanding computes this value. Its setter also raises
        /// IsSignOffAllowed, which depends on it.
        /// </summary>
        public bool IsReportingOutstanding
        {
            get { return _isReportingOutstanding; }
            set
            {
                if (_isReportingOutstanding != value)
                {
                    _isReportingOutstanding = value;
                    RaisePropertyChanged(() => IsReportingOutstanding);
                    RaisePropertyChanged(() => IsSignOffAllowed);
                }
            }
        }
        #endregion

        #region scan

        int _maximumLot;
        /// <summary>
        /// Set from each pack scan to the pack's current lot. It is the upper bound offered for
        /// Lot.
        /// </summary>
        public int MaximumLot
        {
            get { return _maximumLot; }
            set
            {
                if (_maximumLot != value)
                {
                    _maximumLot = value;
                    RaisePropertyChanged(() => MaximumLot);
                }
            }
        }

        /// <summary>
        /// IsEditing comes from the base class. The value is not raised on its own, so
        /// UpdateProperties raises it after a record loads.
        /// </summary>
        public string NonConformanceRecordStatus
        {
            get
            {
                // Shows NEW RECORD until an existing record is being edited.
                if (Model == null || !IsEditing)
                {
                    return "NEW RECORD";
                }

                return Model.IsActive ? "ACTIVE RECORD" : "SIGNED OFF RECORD";
            }
        }

        string _scannedCode;
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // Applies the scan modifier. When it reports auto-enter, the scan runs
                    // immediately without the user pressing enter.
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    // Stores the code after the modifier has run, so reading ScannedCode may give
                    // back a different string than the one assigned.
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (result.IsAutoEnter)
                    {
                        //activate the code
                        DoScan.Execute(null);
                    }
                }
            }
        }

        string _scanResult;
        /// <summary>
        /// Holds the information text from the last scan. CreateConfirmationMessage also uses it as
        /// the pack description on a normal add.
        /// </summary>
        public string ScanResult
        {
            get { return _scanResult; }
            set
            {
                if (_scanResult != value)
                {
                    _scanResult = value;
                    RaisePropertyChanged(() => ScanResult);
                }
            }
        }

        ScanStatusEnum? _scanStatus;
        /// <summary>
        /// Null means no scan has been shown yet. OnNavigatedToView resets it to null.
        /// </summary>
        public ScanStatusEnum? ScanStatus
        {
            get { return _scanStatus; }
            set
            {
                if (_scanStatus != value)
                {
                    _scanStatus = value;
                    RaisePropertyChanged(() => ScanStatus);
                }
            }
        }

        string _scanMessage;
        public string ScanMessage
        {
            get { return _scanMessage; }
            set
            {
                if (_scanMessage != value)
                {
                    _scanMessage = value;
                    RaisePropertyChanged(() => ScanMessage);
                }
            }
        }

        bool _isScanFocused;
        /// <summary>
        /// Like the other focus flags, this setter does not raise a change. SetFocus raises all
        /// three together once it has set them.
        /// </summary>
        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                }
            }
        }

        /// <summary>
        /// Description, UserCode, GIAI and DefaultTransferPoint are display copies. Writing them
        /// does not change the Model that Save sends.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
        string _description;

        public string UserCode
        {
            get { return _userCode; }
            set
            {
                if (_userCode != value)
                {
                    _userCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }
        string _userCode;

        public string GIAI
        {
            get { return _GIAI; }
            set
            {
                if (_GIAI != value)
                {
                    _GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }
        string _GIAI;

        public string DefaultTransferPoint
        {
            get { return _defaultTransferPoint; }
            set
            {
                if (_defaultTransferPoint != value)
                {
                    _defaultTransferPoint = value;
                    RaisePropertyChanged(() => DefaultTransferPoint);
                }
            }
        }

        string _defaultTransferPoint;
        #endregion

        #region reason

        /// <summary>
        /// Writes through to Model.Lot. OnPackScanned decides the value from the pack's lot and any
        /// lot picked in the lookup.
        /// </summary>
        public int Lot
        {
            get { return Model.Lot; }
            set
            {
                if (Model.Lot != value)
                {
                    Model.Lot = value;
                    RaisePropertyChanged(() => Lot);
                }
            }
        }

        /// <summary>
        /// The ad hoc fields live on the Model. Each change refreshes the Save command so its state
        /// is re-read.
        /// </summary>
        public string AdhocDescription
        {
            get
            {
                return Model.AdhocDescription;
            }
            set
            {
                if (Model.AdhocDescription != value)
                {
                    Model.AdhocDescription = value;
                    RaisePropertyChanged(() => AdhocDescription);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        public string AdhocCode
        {
            get
            {
                return Model.AdhocCode;
            }
            set
            {
                if (Model.AdhocCode != value)
                {
                    Model.AdhocCode = value;
                    RaisePropertyChanged(() => AdhocCode);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Read-only status values come from the Model. UpdateProperties raises OldStatus and
        /// NewStatus after a record loads.
        /// </summary>
        public TrackedEntityStatusEnum OldStatus
        {
            get { return Model.Status; }
        }

        public TrackedEntityStatusEnum NewStatus
        {
            get { return Model.NewStatus; }
        }

        public string OldStatusDescription
        {
            get { return Model.StatusDescription; }
        }

        public string NewStatusDescription
        {
            get { return Model.NewStatusDescription; }
        }

        /// <summary>
        /// Null unless the lookup popup or a navigation parameter supplied a lot. OnPackScanned
        /// reads it to choose the starting Lot.
        /// </summary>
        int? _scannedLotNumber;

        /// <summary>
        /// The log number is stored as the Model's UniqueCode.
        /// </summary>
        public string LogNumber
        {
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => LogNumber);
                }
            }
        }

        /// <summary>
        /// Has no change notification of its own. SetFocus raises it.
        /// </summary>
        bool _isLogFocused;
        public bool IsLogFocused
        {
            get { return _isLogFocused; }
            set
            {
                if (_isLogFocused != value)
                {
                    _isLogFocused = value;
                }
            }
        }

        string _reasonCode;
        public string ReasonCode
        {
            get { return _reasonCode; }
            set
            {
                if (_reasonCode != value)
                {
                    _reasonCode = value;

                    //the reason code has changed, not yet validated
                    IsReasonCodeValid = false;

                    RaisePropertyChanged(() => ReasonCode);
                    // Refreshes Save, because CanSave needs a non-blank code that has also been
                    // validated.
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        string _reasonResult;
        /// <summary>
        /// Filled from the server: the scan's information text, or the picked reason's description.
        /// </summary>
        public string ReasonResult
        {
            get { return _reasonResult; }
            set
            {
                if (_reasonResult != value)
                {
                    _reasonResult = value;
                    RaisePropertyChanged(() => ReasonResult);
                }
            }
        }

        ScanStatusEnum? _reasonStatus;
        /// <summary>
        /// Null after a reason is picked from the list, because no scan status applies to that
        /// path.
        /// </summary>
        public ScanStatusEnum? ReasonStatus
        {
            get { return _reasonStatus; }
            set
            {
                if (_reasonStatus != value)
                {
                    _reasonStatus = value;
                    RaisePropertyChanged(() => ReasonStatus);
                }
            }
        }

        bool _isReasonCodeValid;
        /// <summary>
        /// Gates CanSave. It turns true only after a successful reason scan or a confirmed reason
        /// fetch.
        /// </summary>
        public bool IsReasonCodeValid
        {
            get { return _isReasonCodeValid; }
            set
            {
                if (_isReasonCodeValid != value)
                {
                    _isReasonCodeValid = value;
                    RaisePropertyChanged(() => IsReasonCodeValid);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        bool _isReasonFocused;
        public bool IsReasonFocused
        {
            get { return _isReasonFocused; }
            set
            {
                if (_isReasonFocused != value)
                {
                    _isReasonFocused = value;
                }
            }
        }

        /// <summary>
        /// Each long text field follows the same pattern: it writes to the Model and raises both
        /// the text and its character counter.
        /// </summary>
        public string ReasonDetails
        {
            get
            {
                return Model.ReasonDetails;
            }
            set
            {
                if (Model.ReasonDetails != value)
                {
                    Model.ReasonDetails = value;
                    RaisePropertyChanged(() => ReasonDetails);
                    RaisePropertyChanged(() => ReasonDetailsWordCount);
                }
            }
        }

        /// <summary>
        /// All the text limits are the same constant, 2000. The counter properties display them
        /// after the slash.
        /// </summary>
        public decimal ReasonDetailsMaxLength
        {
            get { return _reasonDetailsMaxLength; }
        }

        /// <summary>
        /// Example: 150 characters of reason details give "150 / 2000".
        /// </summary>
        public string ReasonDetailsWordCount
        {
            get
            {
                return GetWordCount(ReasonDetails, ReasonDetailsMaxLength);
            }
        }

        public string RootCauseDetails
        {
            get { return Model.RootCauseDetails; }
            set
            {
                if (Model.RootCauseDetails != value)
                {
                    Model.RootCauseDetails = value;
                    RaisePropertyChanged(() => RootCauseDetails);
                    RaisePropertyChanged(() => RootCauseDetailsWordCount);
                }
            }
        }

        public decimal RootCauseDetailsMaxLength
        {
            get { return _rootCauseDetailsMaxLength; }
        }

        public string RootCauseDetailsWordCount
        {
            get
            {
                return GetWordCount(RootCauseDetails, RootCauseDetailsMaxLength);
            }
        }

        public string MiscellaneousNote
        {
            get { return Model.MiscellaneousNote; }
            set
            {
                if (Model.MiscellaneousNote != value)
                {
                    Model.MiscellaneousNote = value;
                    RaisePropertyChanged(() => MiscellaneousNote);
                    RaisePropertyChanged(() => MiscellaneousNotesWordCount);
                }
            }
        }

        public decimal MiscellaneousNotesMaxLength
        {
            get { return _miscellaneousNotesMaxLength; }
        }

        public string MiscellaneousNotesWordCount
        {
            get
            {
                return GetWordCount(MiscellaneousNote, MiscellaneousNotesMaxLength);
            }
        }

        /// <summary>
        /// CreateDefaultModel sets it from the navigation context. InitViewData may later write
        /// Model.TheatreId directly, which bypasses this setter's notification.
        /// </summary>
        public Guid? TheatreId
        {
            get { return Model.TheatreId; }
            set
            {
                if (Model.TheatreId != value)
                {
                    Model.TheatreId = value;
                    RaisePropertyChanged(() => TheatreId);
                }
            }
        }

        /// <summary>
        /// None means no return location is chosen. The position-list builders reset it to None
        /// when the current choice is no longer offered.
        /// </summary>
        public NonConformNewPositionEnum ReturnListCode
        {
            get { return Model.NewPosition; }
            set
            {
                if (Model.NewPosition != value)
                {
                    Model.NewPosition = value;
                    RaisePropertyChanged(() => ReturnListCode);
                }
            }
        }

        /// <summary>
        /// Every return location from the server. It stays null until that lookup returns, and
        /// until then neither position-list builder changes ReturnList.
        /// </summary>
        IEnumerable<NonConformanceReturnLocationDTO> _fullList;

        /// <summary>
        /// Sorted by description when loaded. SelectReason hands it to the reason picker.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _reasonList;
        public ObservableCollection<ForeignKeyItem> ReasonList
        {
            get { return _reasonList; }
            set
            {
                if (_reasonList != value)
                {
                    _reasonList = value;
                    RaisePropertyChanged(() => ReasonList);
                }
            }
        }

        /// <summary>
        /// ReturnListCode is raised too, so the selected location is re-read after the items
        /// change.
        /// </summary>
        private ObservableCollection<NonConformanceReturnLocationDTO> _returnList;
        public ObservableCollection<NonConformanceReturnLocationDTO> ReturnList
        {
            get { return _returnList; }
            set
            {
                if (_returnList != value)
                {
                    _returnList = value;
                    RaisePropertyChanged(() => ReturnList);
                    RaisePropertyChanged(() => ReturnListCode);
                }
            }
        }

        private ObservableCollection<LookupHeaderDTO> _rootCauseList;
        public ObservableCollection<LookupHeaderDTO> RootCauseList
        {
            get { return _rootCauseList; }
            set
            {
                if (_rootCauseList != value)
                {
                    _rootCauseList = value;
                    RaisePropertyChanged(() => RootCauseList);
                }
            }
        }

        private ObservableCollection<LookupHeaderDTO> _actionStatusList;
        public ObservableCollection<LookupHeaderDTO> ActionStatusList
        {
            get { return _actionStatusList; }
            set
            {
                if (_actionStatusList != value)
                {
                    _actionStatusList = value;
                    RaisePropertyChanged(() => ActionStatusList);
                }
            }
        }

        private ObservableCollection<LookupHeaderDTO> _patientImpactList;
        public ObservableCollection<LookupHeaderDTO> PatientImpactList
        {
            get { return _patientImpactList; }
            set
            {
                if (_patientImpactList != value)
                {
                    _patientImpactList = value;
                    RaisePropertyChanged(() => PatientImpactList);
                }
            }
        }

        /// <summary>
        /// Filled only when the theatre workstation has more than one theatre. ShowTheatreOption is
        /// set at the same time.
        /// </summary>
        private ObservableCollection<TheatreHeaderDTO> _theatreList;
        public ObservableCollection<TheatreHeaderDTO> TheatreList
        {
            get { return _theatreList; }
            set
            {
                if (_theatreList != value)
                {
                    _theatreList = value;
                    RaisePropertyChanged(() => TheatreList);
                }
            }
        }

        private ObservableCollection<ForeignKeyItem> _operatorList;
        public ObservableCollection<ForeignKeyItem> OperatorList
        {
            get { return _operatorList; }
            set
            {
                if (_operatorList != value)
                {
                    _operatorList = value;
                    RaisePropertyChanged(() => OperatorList);
                }
            }
        }
        /// <summary>
        /// Candidate pack contents for the attached pack, each with an IsSelected flag.
        /// AddSelectedPackItems copies only the ticked ones into the Model at save time.
        /// </summary>
        List<NonConformancePackItemDTO> _availablePackItems;

        public bool ShowTheatreOption
        {
            get { return _showTheatreOption; }
            set
            {
                if (_showTheatreOption != value)
                {
                    _showTheatreOption = value;
                    RaisePropertyChanged(() => ShowTheatreOption);
                }
            }
        }
        /// <summary>
        /// Reset to false on navigation through the backing field, without a change notification.
        /// </summary>
        bool _showTheatreOption = false;

        public String ReportedBy
        {
            get { return Model.ReportedBy; }
            set
            {
                if (Model.ReportedBy != value)
                {
                    Model.ReportedBy = value;
                    RaisePropertyChanged(() => ReportedBy);
                }
            }
        }

        public Guid RootCauseId
        {
            get { return Model.RootCauseId; }
            set
            {
                if (Model.RootCauseId != value)
                {
                    Model.RootCauseId = value;
                    RaisePropertyChanged(() => RootCauseId);
                }
            }
        }

        public Guid? ActionStatusId
        {
            get { return Model.ActionStatusId; }
            set
            {
                if (Model.ActionStatusId != value)
                {
                    Model.ActionStatusId = value;
                    RaisePropertyChanged(() => ActionStatusId);
                }
            }
        }

        /// <summary>
        /// Changing patient impact re-runs the reporting check, because sign-off is blocked only
        /// for the Patient and Both impacts.
        /// </summary>
        public Guid PatientImpactId
        {
            get { return Model.PatientImpactId; }
            set
            {
                if (Model.PatientImpactId != value)
                {
                    Model.PatientImpactId = value;
                    RaisePropertyChanged(() => PatientImpactId);
                    CheckIfReportingOutstanding();
                }
            }
        }

        public Guid? AccountableOperatorId
        {
            get { return Model.AccountableOperatorId; }
            set
            {
                if (Model.AccountableOperatorId != value)
                {
                    Model.AccountableOperatorId = value;
                    RaisePropertyChanged(() => AccountableOperatorId);
                }
            }
        }

        public String PatientRef
        {
            get { return Model.PatientRef; }
            set
            {
                if (Model.PatientRef != value)
                {
                    Model.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        public Boolean AllowConcession
        {
            get { return Model.AllowConcession; }
            set
            {
                if (Model.AllowConcession != value)
                {
                    Model.AllowConcession = value;
                    // The concession object is created the first time concessions are enabled. It
                    // is kept when they are turned off again.
                    if (Model.AllowConcession && Model.PackConcession == null)
                    {
                        Model.PackConcession = new PackConcessionDTO();
                    }
                    RaisePropertyChanged(() => AllowConcession);
                    // The save state is re-read, because concession rules may apply to the record.
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Example: with no concession object the getter returns null, and an assigned date is
        /// ignored until AllowConcession has created one.
        /// </summary>
        public DateTime? ConcessionExpiryDate
        {
            get
            {
                if (Model.PackConcession != null)
                {
                    return Model.PackConcession.ConcessionExpiryDate;
                }
                return null;
            }

            set
            {
                if (Model.PackConcession != null)
                {
                    if (Model.PackConcession.ConcessionExpiryDate != value)
                    {
                        Model.PackConcession.ConcessionExpiryDate = value;
                        RaisePropertyChanged(() => ConcessionExpiryDate);
                        // HasConcessionExpired is derived from the date. AllowConcession is raised
                        // too, so its binding is re-read after any concession field changes.
                        RaisePropertyChanged(() => HasConcessionExpired);
                        RaisePropertyChanged(() => AllowConcession);
                    }
                }
            }
        }

        /// <summary>
        /// The lock option is offered only for trackable packs. OnSuccessfulScan copies IsTrackable
        /// onto the Model.
        /// </summary>
        public Boolean AllowConcessionLock
        {
            get { return Model.IsTrackable; }
        }

        /// <summary>
        /// Reads false when there is no concession object. The setter ignores values in that case.
        /// </summary>
        public Boolean LockOnConcessionExpiryDate
        {
            get
            {
                return Model.PackConcession != null && Model.PackConcession.LockOnConcessionExpiryDate;
            }
            set
            {
                if (Model.PackConcession != null && Model.PackConcession.LockOnConcessionExpiryDate != value)
                {
                    Model.PackConcession.LockOnConcessionExpiryDate = value;
                    RaisePropertyChanged(() => LockOnConcessionExpiryDate);
                    RaisePropertyChanged(() => ConcessionExpiryDate);
                    RaisePropertyChanged(() => AllowConcession);
                }
            }
        }

        /// <summary>
        /// Concession details are stored on the Model itself, not inside PackConcession, so they
        /// survive concessions being turned off.
        /// </summary>
        public String ConcessionDetails
        {
            get { return Model.ConcessionDetails; }
            set
            {
                if (Model.ConcessionDetails != value)
                {
                    Model.ConcessionDetails = value;
                    RaisePropertyChanged(() => ConcessionDetails);
                    RaisePropertyChanged(() => ConcessionWordCount);
                    RaisePropertyChanged(() => AllowConcession);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        public decimal ConcessionDetailsMaxLength
        {
            get { return _concessionDetailsMaxLength; }
        }

        public string ConcessionWordCount
        {
            get
            {
                return GetWordCount(ConcessionDetails, ConcessionDetailsMaxLength);
            }
        }

        public String ImmediateAction
        {
            get { return Model.ImmediateAction; }
            set
            {
                if (Model.ImmediateAction != value)
                {
                    Model.ImmediateAction = value;
                    RaisePropertyChanged(() => ImmediateAction);
                    RaisePropertyChanged(() => ImmediateActionWordCount);
                }
            }
        }

        public decimal ImmediateActionMaxLength
        {
            get { return _immediateActionMaxLength; }
        }

        public string ImmediateActionWordCount
        {
            get
            {
                return GetWordCount(ImmediateAction, ImmediateActionMaxLength);
            }
        }

        public String CorrectiveAction
        {
            get { return Model.CorrectiveAction; }
            set
            {
                if (Model.CorrectiveAction != value)
                {
                    Model.CorrectiveAction = value;
                    RaisePropertyChanged(() => CorrectiveAction);
                    RaisePropertyChanged(() => CorrectiveActionWordCount);
                }
            }
        }

        public decimal CorrectiveActionMaxLength
        {
            get { return _correctiveActionMaxLength; }
        }

        public string CorrectiveActionWordCount
        {
            get
            {
                return GetWordCount(CorrectiveAction, CorrectiveActionMaxLength);
            }
        }

        public String PreventativeAction
        {
            get { return Model.PreventativeAction; }
            set
            {
                if (Model.PreventativeAction != value)
                {
                    Model.PreventativeAction = value;
                    RaisePropertyChanged(() => PreventativeAction);
                    RaisePropertyChanged(() => PreventativeActionWordCount);
                }
            }
        }

        public decimal PreventativeActionMaxLength
        {
            get { return _preventativeActionMaxLength; }
        }

        public string PreventativeActionWordCount
        {
            get
            {
                return GetWordCount(PreventativeAction, PreventativeActionMaxLength);
            }
        }

        public String Effectiveness
        {
            get { return Model.Effectiveness; }
            set
            {
                if (Model.Effectiveness != value)
                {
                    Model.Effectiveness = value;
                    RaisePropertyChanged(() => Effectiveness);
                    RaisePropertyChanged(() => EffectivenessWordCount);
                }
            }
        }

        public decimal EffectivenessMaxLength
        {
            get { return _effectivenessMaxLength; }
        }

        public string EffectivenessWordCount
        {
            get
            {
                return GetWordCount(Effectiveness, EffectivenessMaxLength);
            }
        }

        /// <summary>
        /// HasTargetDatePassed is derived from this value, so it is raised here.
        /// </summary>
        public DateTime? TargetDate
        {
            get { return Model.TargetDate; }
            set
            {
                if (Model.TargetDate != value)
                {
                    Model.TargetDate = value;
                    RaisePropertyChanged(() => TargetDate);
                    RaisePropertyChanged(() => HasTargetDatePassed);
                }
            }
        }

        /// <summary>
        /// Replaced wholesale in InitViewData and UpdateProperties. UpdateDetails edits it in
        /// place.
        /// </summary>
        private ObservableCollection<PackNonConformanceReportableDTO> _reportableList;
        public ObservableCollection<PackNonConformanceReportableDTO> ReportableList
        {
            get { return _reportableList; }
            set
            {
                if (_reportableList != value)
                {
                    _reportableList = value;
                    RaisePropertyChanged(() => ReportableList);
                }
            }
        }

        //multi add
        public ObservableCollection<PackViewModel> PacksToAdd
        {
            // A get-only collection. The same instance is kept and cleared on every navigation,
            // and new packs are inserted at index 0, so the newest scan sits first.
            get { return _packsToAdd; }
        }

        /// <summary>
        /// Selecting a pack enables RemovePackCommand.
        /// </summary>
        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Selecting a row enables UpdateDetailsCommand.
        /// </summary>
        public PackNonConformanceReportableDTO SelectedReportableItem
        {
            get { return _selectedReportableItem; }
            set
            {
                if (_selectedReportableItem != value)
                {
                    _selectedReportableItem = value;
                    RaisePropertyChanged(() => SelectedReportableItem);
                    _updateDetailsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// True only for an active Model. A signed-off record hides the add-note button.
        /// </summary>
        public Boolean ShowAddNoteButton
        {
            get
            {
                return Model != null && Model.IsActive ? true : false;
            }
        }

        /// <summary>
        /// The checks run in order: no Model, then an inactive record, then editing. The first one
        /// that matches picks the message.
        /// </summary>
        public string AddNoteMessage
        {
            get
            {
                if (Model == null)
                {
                    return "Cannot add notes when adding new record";
                }

                if (!Model.IsActive)
                {
                    return "New notes cannot be added to a signed off record";
                }

                if (IsEditing)
                {
                    return "New notes will be added to the record straight away without having to select the Save button";
                }

                return "New notes will be added to the record straight away";
            }
        }

        public string AddNoteContactMessage
        {
            get
            {
                if (Model == null)
                {
                    return "Cannot add additional contacts when adding new record";
                }

                if (!Model.IsActive)
                {
                    return "Contacts cannot be amended to a signed off record";
                }

                if (IsEditing)
                {
                    return "New contacts will be added to the record straight away without having to select the Save button";
                }

                return "New contacts will be added to the record straight away";
            }
        }

        /// <summary>
        /// Empty for a missing or signed-off record. Adding or removing a contact raises it again,
        /// so the warning about an empty contact list updates.
        /// </summary>
        public string AddNoteContactNotifictionMessage
        {
            get
            {
                if (Model == null)
                {
                    return string.Empty;
                }

                if (!Model.IsActive)
                {
                    return string.Empty;
                }

                if (NoteContactList == null || !NoteContactList.Any())
                {
                    return "There is no one on the contact list, so new notes are for information only. Add Contacts before adding notes to ensure the correct parties are notified";
                }

                return "New notes added will be notified to all on the contact list straight away";
            }
        }

        /// <summary>
        /// Several paths switch the tab on: navigation in sign-off mode does so unconditionally,
        /// while a new record's scan, a batch add, an ad hoc add and loading a new record each need
        /// the general sign-off setting.
        /// </summary>
        public bool IsShowSignOffTab
        {
            get { return _isShowSignOffTab; }
            set
            {
                if (_isShowSignOffTab != value)
                {
                    _isShowSignOffTab = value;
                    RaisePropertyChanged(() => IsShowSignOffTab);
                    RaisePropertyChanged(() => IsSignOffAllowed);
                }
            }
        }

        public string SignOffDetails
        {
            get { return Model.SignOffDetails; }
            set
            {
                if (Model.SignOffDetails != value)
                {
                    Model.SignOffDetails = value;
                    RaisePropertyChanged(() => SignOffDetails);
                    RaisePropertyChanged(() => SignOffDetailsWordCount);
                }
            }
        }

        public decimal SignOffDetailsMaxLength
        {
            get { return _signOffDetailsMaxLength; }
        }

        public string SignOffDetailsWordCount
        {
            get
            {
                return GetWordCount(SignOffDetails, SignOffDetailsMaxLength);
            }
        }

        public string ReinstateDetails
        {
            get
            {
                return Model.ReinstateDetails;
            }
            set
            {
                if (Model.ReinstateDetails != value)
                {
                    Model.ReinstateDetails = value;
                    RaisePropertyChanged(() => ReinstateDetails);
                    RaisePropertyChanged(() => ReinstateDetailsWordCount);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        public decimal ReinstateDetailsMaxLength
        {
            get { return _reinstateDetailsMaxLength; }
        }

        public string ReinstateDetailsWordCount
        {
            get
            {
                return GetWordCount(ReinstateDetails, ReinstateDetailsMaxLength);
            }
        }

        /// <summary>
        /// In sign-off mode CanSave requires this to be true, so each change refreshes Save.
        /// </summary>
        public Boolean SignOff
        {
            get { return Model.IsSignedOff; }
            set
            {
                if (Model.IsSignedOff != value)
                {
                    Model.IsSignedOff = value;
                    RaisePropertyChanged(() => SignOff);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Sets Model.IsReinstated, which Save checks to skip the chat notification question.
        /// </summary>
        public Boolean Reinstate
        {
            get { return Model.IsReinstated; }
            set
            {
                if (Model.IsReinstated != value)
                {
                    Model.IsReinstated = value;
                    RaisePropertyChanged(() => Reinstate);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// DispatchSaveRequest and MultiAddSaveComplete read the backing field to decide whether
        /// printing closes the screen.
        /// </summary>
        public bool IsPrintOnSave
        {
            get { return _isPrintOnSave; }
            set
            {
                if (_isPrintOnSave != value)
                {
                    _isPrintOnSave = value;
                    RaisePropertyChanged(() => IsPrintOnSave);
                }
            }
        }
        #endregion

        #region text area helpers

        private const decimal _commentMaxLength = 2000;

        /// <summary>
        /// Each limit feeds one counter property. GetWordCount prints it after the slash.
        /// </summary>
        private const decimal _reasonDetailsMaxLength = 2000;
        private const decimal _rootCauseDetailsMaxLength = 2000;
        private const decimal _immediateActionMaxLength = 2000;
        private const decimal _correctiveActionMaxLength = 2000;
        private const decimal _preventativeActionMaxLength = 2000;
        private const decimal _effectivenessMaxLength = 2000;
        private const decimal _concessionDetailsMaxLength = 2000;
        private const decimal _miscellaneousNotesMaxLength = 2000;
        private const decimal _signOffDetailsMaxLength = 2000;
        private const decimal _reinstateDetailsMaxLength = 2000;

        /// <summary>
        /// Counts characters, not words. For example, "hello" with a limit of 2000 gives "5 /
        /// 2000". A null value counts as 0.
        /// </summary>
        private string GetWordCount(string modelProperty, decimal maxLengthProperty)
        {
            return string.Concat((modelProperty ?? string.Empty).Length, " / ", maxLengthProperty);
        }

        /// <summary>
        /// The focus setters do not raise change notifications, so all three are raised here after
        /// being set.
        /// </summary>
        private void SetFocus(FocusMode mode)
        {
            // Exactly one focus flag ends up true. Any mode other than the reason and log fields
            // falls to the scan field.
            switch (mode)
            {
                case FocusMode.ReasonField:
                    IsScanFocused = false;
                    IsReasonFocused = true;
                    IsLogFocused = false;
                    break;
                case FocusMode.LogField:
                    IsScanFocused = false;
                    IsReasonFocused = false;
                    IsLogFocused = true;
                    break;
                default:
                    IsScanFocused = true;
                    IsReasonFocused = false;
                    IsLogFocused = false;
                    break;
            }
            RaisePropertyChanged(() => IsScanFocused);
            RaisePropertyChanged(() => IsReasonFocused);
            RaisePropertyChanged(() => IsLogFocused);
        }

        public bool HasConcessionExpired
        {
            // A null date compares as false, so a missing date never counts as expired or passed.
            get { return ConcessionExpiryDate < DateTime.Today; }
        }

        /// <summary>
        /// The test is strictly earlier than today. Example: a target of yesterday gives true, and
        /// a target of today gives false.
        /// </summary>
        public bool HasTargetDatePassed
        {
            get { return TargetDate < DateTime.Today; }
        }

        #endregion

        public ObservableCollection<NonConformancePackItemDTO> NonConformancePackItems
        {
            get
            {
                // Returns a new collection on every read. Edits made to the returned collection do
                // not change the Model.
                return new ObservableCollection<NonConformancePackItemDTO>(Model.NonConformancePackItems);
            }
        }

        /// <summary>
        /// The washer and autoclave values are read-only copies of the Model's last cycle details.
        /// </summary>
        public string LastWasherName
        {
            get { return Model.LastWasherName; }
        }

        public Int64? LastWasherCycle
        {
            get { return Model.LastWasherCycle; }
        }

        public string LastAutoclaveName
        {
            get { return Model.LastAutoclaveName; }
        }

        public Int64? LastAutoclaveCycle
        {
            get { return Model.LastAutoclaveCycle; }
        }

        public DateTime CreationDate
        {
            get { return Model.CreationDate; }
        }
        public ForeignKeyItem CreationOperator
        {
            get { return Model.CreationOperator; }
        }

        public DateTime LastUpdateDate
        {
            get { return Model.LastUpdateDate; }
        }
        public ForeignKeyItem LastUpdateOperator
        {
            get { return Model.LastUpdateOperator; }
        }

        //management
        private NonConformanceMediaDTO _selectedMediaItem;
        /// <summary>
        /// Its setter refreshes RemoveMediaCommand, because a removed item cannot be removed again.
        /// </summary>
        public NonConformanceMediaDTO SelectedMediaItem
        {
            get { return _selectedMediaItem; }
            set
            {
                if (_selectedMediaItem != value)
                {
                    _selectedMediaItem = value;
                    RaisePropertyChanged(() => SelectedMediaItem);
                    _removeMediaCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Replacing the collection refreshes ViewMediaCommand. Adding to it does not.
        /// </summary>
        private ObservableCollection<NonConformanceMediaDTO> _mediaList;
        public ObservableCollection<NonConformanceMediaDTO> MediaList
        {
            get { return _mediaList; }
            set
            {
                if (_mediaList != value)
                {
                    _mediaList = value;
                    RaisePropertyChanged(() => MediaList);
                    _viewMediaCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Its setter refreshes both contact commands before raising its own change.
        /// </summary>
        private NonConformanceNoteContactDTO _selectedNoteContact;
        public NonConformanceNoteContactDTO SelectedNoteContact
        {
            get { return _selectedNoteContact; }
            set
            {
                if (_selectedNoteContact != value)
                {
                    _selectedNoteContact = value;

                    _removeNoteContactCommand.RaiseCanExecuteChanged();
                    _editMyContactCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(() => SelectedNoteContact);
                }
            }
        }

        private ObservableCollection<NonConformanceNoteDTO> _noteList;
        public ObservableCollection<NonConformanceNoteDTO> NoteList
        {
            get { return _noteList; }
            set
            {
                if (_noteList != value)
                {
                    _noteList = value;
                    RaisePropertyChanged(() => NoteList);
                }
            }
        }

        private ObservableCollection<NonConformanceNoteContactDTO> _noteContactList;
        public ObservableCollection<NonConformanceNoteContactDTO> NoteContactList
        {
            get { return _noteContactList; }
            set
            {
                if (_noteContactList != value)
                {
                    _noteContactList = value;
                    RaisePropertyChanged(() => NoteContactList);
                }
            }
        }

        /// <summary>
        /// The operator's saved contact emails, with the self entry first and then by name. It
        /// stays null until InitViewData's lookup returns, and the contact checks and EditMyContact
        /// read it.
        /// </summary>
        private List<ContactEmailDTO> _operatorContactEmail;
        /// <summary>
        /// True once the self-contact question has been answered or found unneeded. InitViewData
        /// resets it on every visit.
        /// </summary>
        bool _isSelfContactEmailChecked;
        /// <summary>
        /// True when the self-contact question was started by Save. Finishing the contact flow then
        /// calls Save again, and that second call passes straight through.
        /// </summary>
        bool _checkOnSave;

        /// <summary>
        /// The pack's position text from the last successful single scan. It is shown only in the
        /// confirmation message.
        /// </summary>
        string currentPackStatus;

        /// <summary>
        /// The scan result held while the warning popup is open. The confirmation handlers read it
        /// back and change its status.
        /// </summary>
        ScanPackNonConformDTO _scanPack;

        #endregion

        #region request interfaces

        /// <summary>
        /// The view binds these requests to its dialogs. Each Raise supplies a callback that
        /// handles the dialog's answer.
        /// </summary>
        public IInteractionRequest SelectReasonRequest { get { return _selectReasonRequest; } }

        public IInteractionRequest SelectPackItemRequest { get { return _selectPackItemRequest; } }

        public IInteractionRequest UpdateDetailsRequest { get { return _updateDetailsRequest; } }

        public IInteractionRequest PrintCoverSheetRequest { get { return _printCoverSheetRequest; } }

        #endregion

        #region scan Commands
        /// <summary>
        /// A blank code only moves focus to the scan field. Otherwise the code is sent uppercased,
        /// and the reply is routed by _isMultiAdd. AuthorizationService.ActiveModule must have a
        /// value, because .Value is read here.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            SetFocus(FocusMode.ScanField);

            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var scannedCodeToUpper = ScannedCode.ToUpper();
                DataService.DispatchRequest<ScanPackForNonConformanceRequest, NonConformanceScannedPackResponse>(new ScanPackForNonConformanceRequest
                {
                    ScannedCode = scannedCodeToUpper,
                    Module = AuthorizationService.ActiveModule.Value
                }, response =>
                {
                    if (_isMultiAdd)
                    {
                        OnPackScannedMulti(response.ScanPackResult);
                    }
                    else
                    {
                        OnPackScanned(response.ScanPackResult);
                    }
                });
            }
        }

        private void OnPackScanned(ScanPackNonConformDTO result)
        {
            // The result text, status and warning are shown for every status, failures included.
            ScanResult = result.Information;
            ScanStatus = result.Status;
            ScanMessage = result.Warning;

            if (result.Pack != null)
            {
                Description = result.Pack.Description;
                UserCode = result.Pack.UserCode;
                GIAI = result.Pack.GIAI;
                // Replaces the typed code with the pack's unique code from the result. The scan
                // modifier is applied again, without its auto-enter, so no second scan is sent.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.Pack.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DefaultTransferPoint = result.Pack.DefaultTransferPoint;

                // A lot picked through the lookup is used only when it is lower than the pack's
                // current lot. Otherwise the current lot is used. Example: with the pack at lot 5, a
                // lookup lot of 3 gives Lot 3, and a lookup lot of 7 gives Lot 5. MaximumLot is always
                // the pack's lot, which caps what can be entered.
                if (_scannedLotNumber != null &&
                    (_scannedLotNumber < result.Pack.Lot))
                {
                    Lot = (int)_scannedLotNumber;
                }
                else
                {
                    Lot = result.Pack.Lot;
                }

                MaximumLot = result.Pack.Lot;
            }

            // Drops the previous pack and its item choices before looking at the new status. A
            // failed or declined scan then leaves no pack attached to the record.
            if (Model.PackId != Guid.Empty)
            {
                Model.PackId = Guid.Empty;
                Model.PackUniqueCode = string.Empty;
                if (_availablePackItems.Any())
                {
                    _availablePackItems.Clear();
                }
            }

            // Statuses other than the three handled here leave the screen as set above.
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    OnSuccessfulScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    OnWarningScan(result);
                    break;
                case ScanStatusEnum.Failure:
                    OnFailureScan(result);
                    break;
            }
        }

        /// <summary>
        /// When a successful scan has occured, set the Pack Id and load in the available pack items
        /// </summary>
        private void OnSuccessfulScan(ScanPackNonConformDTO result)
        {
            if (_isMultiAdd)
            {
                foreach (var pack in PacksToAdd)
                {
                    pack.IsLastScan = false;
                }

                PacksToAdd.Insert(0, new PackViewModel(result, true));
                ScannedCode = string.Empty;
            }
            else
            {
                // IsTrackable and IsLoanPack must be on the Model before SetNewPositionList runs,
                // because its QA rules for write-off and dismantle read them.
                Model.PackId = result.Pack.Id;
                Model.PackUniqueCode = result.Pack.UniqueCode;
                Model.IsTrackable = result.Pack.IsTrackable;
                Model.IsLoanPack = result.Pack.IsLoanSet;
                currentPackStatus = result.Pack.Position;

                // Items are loaded only when the result carries them. Otherwise the pack stays
                // attached with no selectable contents, and PackItemsCommand stays disabled.
                if (result.PackItems != null) GetAvailablePackItems(result.PackItems);

                SetNewPositionList(result.AllowedNewPositions);

                // Now that PackId and the items are set, the contents command is re-evaluated.
                _packItemsCommand.RaiseCanExecuteChanged();

                // The sign-off tab is shown for new records only when the general sign-off setting
                // is on.
                if (Model.IsNewNC)
                {
                    if (SettingService.GetBooleanSetting(SettingEnum.GeneralSettingsNonConformSignOffOption))
                    {
                        IsShowSignOffTab = true;
                    }
                }
            }

            // A non-empty warning on a successful scan is shown before focus moves on to the
            // reason field.
            if (!string.IsNullOrEmpty(result.Warning))
            {
                // The callback runs when the notification is dismissed, so focus moves only after
                // the user has read the warning.
                RaiseNotificationRequest("Non Conform Notification", result.Warning, () => { SetScreenFocus(); });
            }
            else
            {
                SetScreenFocus();
            }
        }

        /// <summary>
        /// Refreshes every binding so the new pack details and the Model-backed fields appear, then
        /// moves focus to the reason field.
        /// </summary>
        private void SetScreenFocus()
        {
            RefreshView();
            SetFocus(FocusMode.ReasonField);
        }

        /// <summary>
        /// When the scan has a warning, request for dialog from user
        /// </summary>
        private void OnWarningScan(ScanPackNonConformDTO result)
        {
            // Fetches the warning texts for the scan's warning value. The result is kept in
            // _scanPack only when the reply arrives, just before the popup opens.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Pack,
                    Notifications = result.Notifications
                }
            },
                response =>
                {
                    _scanPack = result;
                    RaiseWarningScreen(response.Entity);
                }
            );
        }

        /// <summary>
        /// Raise the warning screen with the list of warning messages
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pack's identity onto the warning DTO so the popup can show which pack it
            // is about.
            dto.PackId = _scanPack.Pack.Id;
            dto.PackCode = _scanPack.Pack.UniqueCode;
            dto.PackDescription = _scanPack.Pack.Description;
            dto.PackUserCode = _scanPack.Pack.UserCode;
            dto.PackGIAI = _scanPack.Pack.GIAI;

            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribes before navigating, because the popup answers with a published WarningDTO.
            // A null answer means the user declined.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // The popup reads this DTO from the region context when it opens.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Once the warning screen has been confirmed, continue or fail the scan
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            // Unsubscribes first, so a second publish of the same event is not handled again by
            // this screen.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            if (dto == null)
            {
                // Declining the warning turns the scan into a failure, which plays the failure
                // sound and reports it.
                _scanPack.Status = ScanStatusEnum.Failure;
                OnFailureScan(_scanPack);
            }
            else
            {
                // Accepting the warning treats the scan as successful, with "OK" as its
                // information text.
                _scanPack.Status = ScanStatusEnum.Success;
                _scanPack.Information = "OK";

                OnSuccessfulScan(_scanPack);
            }
        }

        /// <summary>
        /// When a failure scan has occured,display a error
        /// </summary>
        private void OnFailureScan(ScanPackNonConformDTO result)
        {
            // After the message is dismissed, an add screen closes itself, while an edit screen
            // stays open with focus on the scan field.
            SoundPlayerService.PlaySound("Failure.wav");

            RaiseNotificationRequest("Unable to Non Conform Item", result.Warning, () =>
            {
                if (!IsEditing)
                {
                    GoBack();
                }
                else
                {
                    SetFocus(FocusMode.ScanField);
                }
            });
        }

        /// <summary>
        /// Only lines of the item type become selectable contents. Other line types are skipped.
        /// The original quantity is kept alongside the editable one.
        /// </summary>
        private void GetAvailablePackItems(IList<PackItemHeaderDTO> packItems)
        {
            // Appends to the current list. OnPackScanned clears the list when it drops a
            // previously attached pack.
            foreach (var item in packItems)
            {
                if (item.LineType == PackItemLineTypeEnum.Item)
                {
                    _availablePackItems.Add(new NonConformancePackItemDTO
                    {
                        IsSelected = false,
                        PackItemGIAI = item.GIAI,
                        PackItemQuantity = item.Quantity,
                        StockId = item.StockId,
                        StockDescription = item.StockDescription,
                        StockUniqueCode = item.StockCode,
                        OrignalPackItemQuantity = item.Quantity
                    });
                }
            }
        }

        /// <summary>
        /// Handles the lookup popup's result. The lookup lot is kept for OnPackScanned, and the
        /// scan is then run. A null result means the lookup was closed without a choice.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Also called directly from OnNavigatedToView with a pack built from navigation
            // parameters, when no subscription exists yet.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The modifier is applied without its auto-enter, so only the DoScan below scans.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                // Kept for OnPackScanned, which uses it only when it is lower than the pack's
                // current lot.
                _scannedLotNumber = result.LotNumber;
                DoScan.Execute(null);
            }
        }

        /// <summary>
        /// Subscribes before opening the lookup. The lookup answers with a published
        /// ScanPackLookUpResultDTO, and a null answer only unsubscribes.
        /// </summary>
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var filter = new ScanPackLookUpFilterDTO();
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }
        #endregion

        #region reason commands
        /// <summary>
        /// Marks the reason as not valid until the server confirms it. A failed lookup therefore
        /// keeps Save disabled.
        /// </summary>
        private void DispatchGetReasonRequest()
        {

            IsReasonCodeValid = false;
            SetFocus(FocusMode.ReasonField);

            if (!string.IsNullOrWhiteSpace(ReasonCode))
            {
                // The reason code is sent uppercased. Nothing is sent for a blank code, which
                // leaves the reason invalid.
                var scannedCodeToUpper = ReasonCode.ToUpper();
                DataService.DispatchRequest<ScanReasonForNonConformanceRequest, ScannedNonConformanceReasonResponse>(new ScanReasonForNonConformanceRequest
                {
                    ScannedCode = scannedCodeToUpper,
                    Module = AuthorizationService.ActiveModule.Value
                }, response =>
                {
                    OnReasonCodeScanned(response.ScanReasonResult);
                });
            }
        }

        /// <summary>
        /// Only a successful scan sets the reason id on the Model and enables saving. Other
        /// statuses leave the result text for the user.
        /// </summary>
        private void OnReasonCodeScanned(ScanNonConformanceReasonResultDTO result)
        {
            // The information text and status are shown for every result. Only success goes on to
            // change the code and the Model.
            ReasonResult = result.Information;
            ReasonStatus = result.Status;

            if (result.Status == ScanStatusEnum.Success)
            {
                // Assigning ReasonCode marks the reason invalid, so IsReasonCodeValid is set to
                // true only after it, in the same order as OnReasonCodeSelected.
                ReasonCode = result.NonConformanceReason.UniqueCode;
                IsReasonCodeValid = true;
                SetFocus(FocusMode.LogField);

                if (Model != null)
                {
                    // Both the reason id and its code are written to the Model. The code is read
                    // back when an existing record loads.
                    Model.NonConformanceReasonId = result.NonConformanceReason.Id;
                    Model.ReasonUniqueCode = result.NonConformanceReason.UniqueCode;
                }
            }
        }

        /// <summary>
        /// A picked reason only supplies an id. The full reason is then fetched so the code and
        /// description match the server.
        /// </summary>
        private void SelectReason()
        {
            // The picker receives the sorted reason list. A cancelled or empty answer changes
            // nothing.
            _selectReasonRequest.Raise(new Confirmation { Title = "Select Non Conformance Reason", Content = new ReasonSelection { Reasons = _reasonList } },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        // Clears the old reason text while the chosen reason is fetched.
                        ReasonResult = string.Empty;
                        Model.NonConformanceReasonId = (Guid)confirmation.Content;
                        DispatchGetReasonById();
                    }
                });
        }

        /// <summary>
        /// Also called from UpdateProperties, to confirm a loaded record's reason. An empty id
        /// sends nothing and leaves the reason invalid.
        /// </summary>
        private void DispatchGetReasonById()
        {
            SetFocus(FocusMode.ReasonField);

            if (Model.NonConformanceReasonId != Guid.Empty)
            {
                DataService.DispatchRequest<GetNonConformanceReasonRequest, NonConformanceReasonResponse>(new GetNonConformanceReasonRequest
                {
                    EntityId = Model.NonConformanceReasonId
                }, response =>
                {
                    OnReasonCodeSelected(response.Entity);
                });
            }
        }

        /// <summary>
        /// Assigning ReasonCode marks the reason as invalid, so IsReasonCodeValid must be set to
        /// true after it, not before.
        /// </summary>
        private void OnReasonCodeSelected(NonConformanceReasonFullDTO entity)
        {
            // The description replaces the result text. The status is cleared because this is a
            // pick, not a scan.
            ReasonResult = entity.Description;
            ReasonCode = entity.UniqueCode;
            ReasonStatus = null;
            IsReasonCodeValid = true;

            if (Model != null)
            {
                Model.ReasonUniqueCode = entity.UniqueCode;
                SetFocus(FocusMode.LogField);
            }
        }
        #endregion

        #region log number commands
        private void DispatchGetLogNumberRequest()
        {
            SetFocus(FocusMode.LogField);

            if (!string.IsNullOrWhiteSpace(LogNumber))
            {
                LogNumber.ToUpper();
            }
        }
        #endregion

        #region print commands

        private bool CanPrintCoverSheet()
        {
            return true;
        }

        private void PrintCoverSheet()
        {
            // Prints the cover sheet for the record currently in the Model.
            PrintCoverSheet(Model.Id);
        }

        /// <summary>
        /// Shows the print dialog for one record. It prints only when the dialog is confirmed with
        /// options; otherwise it reports the print as done, so a save waiting on it closes.
        /// </summary>
        private void PrintCoverSheet(Guid ncId)
        {
            if (CanPrintCoverSheet())
            {
                // Defaults offered in the dialog: the laser outputs, the workstation's laser
                // printer selected, the copies field shown, and one copy.
                var printOption = new SelectPrintOptionParams
                {
                    Printers = PrinterService.LaserOutputs,
                    SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
                    IsDisplayCopies = true,
                    Copies = 1
                };

                _printCoverSheetRequest.Raise(new Confirmation { Title = "Select Print Options", Content = printOption },
                    confirmation =>
                    {
                        if (confirmation.Confirmed && confirmation.Content != null)
                        {
                            // The dialog returns the options the user edited, and those options
                            // are used for the print.
                            printOption = (SelectPrintOptionParams)confirmation.Content;
                            PrintCoverSheetNow(printOption, ncId);
                        }
                        else
                        {
                            // A null NonConformancePrintDTO stands for a cancelled print.
                            // OnPrintingCompleted treats any publish as completion and closes the
                            // screen.
                            EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Publish(null); // cancel print
                        }
                    });
            }
        }

        /// <summary>
        /// Publishes the chosen options, or null when cancelled or confirmed without any, for
        /// OnPrintOptionsSelectedMulti to pick up.
        /// </summary>
        private void GetPrintOptions()
        {
            // Offers the same defaults as the single print. This method only collects options. The
            // caller prints each record through OnPrintOptionsSelectedMulti.
            var printOption = new SelectPrintOptionParams
            {
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
                IsDisplayCopies = true,
                Copies = 1
            };

            _printCoverSheetRequest.Raise(new Confirmation { Title = "Select Print Options", Content = printOption },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        if (confirmation.Content != null)
                        {
                            EventAggregator.GetEvent<CompositePresentationEvent<SelectPrintOptionParams>>().Publish((SelectPrintOptionParams)confirmation.Content);
                        }
                        else
                        {
                            EventAggregator.GetEvent<CompositePresentationEvent<SelectPrintOptionParams>>().Publish(null); // cancel print
                        }
                    }
                    else
                    {
                        EventAggregator.GetEvent<CompositePresentationEvent<SelectPrintOptionParams>>().Publish(null); // cancel print
                    }
                });
        }

        private void PrintCoverSheetNow(SelectPrintOptionParams options, Guid ncId)
        {
            // Sends one record's cover sheet to the print service with the chosen options.
            PrintService.PrintNonConformanceCoverSheet(ncId, options);
        }
        #endregion

        #region pack item commands

        /// <summary>
        /// Rebuilds the Model's item list from the user's current choices when a save runs and a
        /// scan has supplied items, so only ticked items are saved.
        /// </summary>
        private void AddSelectedPackItems()
        {
            // An empty list leaves the Model's items untouched. A loaded record saved without a
            // new scan therefore keeps the items it already had.
            if (_availablePackItems.Count > 0)
            {
                Model.NonConformancePackItems.Clear();

                foreach (var item in _availablePackItems)
                {
                    if (item.IsSelected)
                        Model.NonConformancePackItems.Add(item);
                }
            }
        }

        private bool CanShowPackItems()
        {
            // Example: a pack with three item lines that is attached to the Model gives true. Any
            // pack whose lines are all non-item lines gives false.
            if (Model != null && Model.PackId != Guid.Empty && _availablePackItems.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void ShowPackItems()
        {
            if (CanShowPackItems())
            {
                // Subscribes before opening the popup, which answers by publishing the list of
                // items. The current list is passed as the popup's context.
                EventAggregator.GetEvent<CompositePresentationEvent<List<NonConformancePackItemDTO>>>().Subscribe(SetSelectedNonConformancePackItems);

                NavigateToView("PopupRegion", "NonConformanceAddContentsView", null, _availablePackItems);
            }
        }

        /// <summary>
        /// Keeps the list returned by the contents popup. It replaces the available items only when
        /// the popup returns a list, and a null return leaves the previous choices untouched.
        /// </summary>
        private void SetSelectedNonConformancePackItems(List<NonConformancePackItemDTO> items)
        {
            // Unsubscribes first, so only one answer from the popup is handled.
            EventAggregator.GetEvent<CompositePresentationEvent<List<NonConformancePackItemDTO>>>().Unsubscribe(SetSelectedNonConformancePackItems);

            if (items != null)
            {
                _availablePackItems = items;
            }
        }
        #endregion

        #region multi add

        /// <summary>
        /// The subscription makes each finished scan call MultiGetNextPack, which dispatches the
        /// next queued code.
        /// </summary>
        private void MultiAddScanEachPack()
        {
            EventAggregator.GetEvent<PackScannedEvent>().Subscribe(MultiGetNextPack);

            // The countdown starts at the number of queued codes. The first call below decrements
            // it to the last index.
            _numberToAdd = _multiPackCodes.Count;
            MultiGetNextPack(Guid.Empty);
        }

        /// <summary>
        /// Steps through the queued codes by counting down, so the codes are scanned from the last
        /// index to the first. The first call comes from MultiAddScanEachPack with Guid.Empty, and
        /// each later call comes from a PackScannedEvent published once a scan finishes, whether it
        /// succeeded or failed. Example: with codes [A, B, C], _numberToAdd goes 3 → 2 → C, then 1
        /// → B, then 0 → A, and then −1 ends the run. Each successful pack is inserted at index 0,
        /// so PacksToAdd ends in the order A, B, C.
        /// </summary>
        private void MultiGetNextPack(Guid id)
        {
            // Decrements before testing. One extra call beyond the number of codes is needed to
            // reach −1 and finish, so every code gets scanned and the subscription is then
            // removed.
            _numberToAdd--;
            if (_numberToAdd < 0)
            {
                // Unsubscribes once the queue is empty. Scans made by hand later in the session
                // also publish PackScannedEvent, and they must not restart the queue.
                EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(MultiGetNextPack);

                // Clears the scan box once the queue is empty, so the user can scan further packs
                // by hand.
                ScannedCode = string.Empty;

                // The batch save button is re-evaluated only after the whole queue has been
                // scanned.
                _multiAddNonConformanceCommand.RaiseCanExecuteChanged();
                RefreshView();
                SetFocus(FocusMode.ScanField);
            }
            else
            {
                // The scan modifier is applied without its auto-enter, so only the dispatch below
                // scans the code.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(_multiPackCodes[_numberToAdd]).Code;
                RaisePropertyChanged(() => ScannedCode);
                // Reuses the normal dispatch. Because _isMultiAdd is true, the reply goes to
                // OnPackScannedMulti.
                DispatchGetPackRequest();
            }
        }

        private void OnPackScannedMulti(ScanPackNonConformDTO result)
        {
            // The last result's text and status are shown for every batch scan, as in the single
            // path.
            ScanResult = result.Information;
            ScanStatus = result.Status;
            ScanMessage = result.Warning;

            switch (result.Status)
            {
                case ScanStatusEnum.Failure:
                    OnFailureScanMulti(result);
                    break;
                case ScanStatusEnum.Success:
                // Success and warning both run the duplicate check first, so a duplicate is never
                // shown a warning screen.
                case ScanStatusEnum.Warning:
                    CheckForDuplicatePack(result);
                    break;
            }
        }

        /// <summary>
        /// Rejects a pack that is already in the batch. The match is on Pack.PackId, and the
        /// rejection goes through the failure path so the scan queue still advances.
        /// </summary>
        private void CheckForDuplicatePack(ScanPackNonConformDTO result)
        {
            // Example: if PacksToAdd already holds a pack with the same PackId, a second scan of
            // it becomes a failure with the information text "Item already added".
            if (PacksToAdd.FirstOrDefault(p => p.PackId == result.Pack.PackId) != null)
            {
                result.Status = ScanStatusEnum.Failure;
                result.Information = "Item already added";
                OnFailureScanMulti(result);
            }
            else
            {
                // Only a non-duplicate reaches this switch, so a duplicate never opens the warning
                // popup.
                switch (result.Status)
                {
                    case ScanStatusEnum.Success:
                        OnSuccessfulScanMulti(result);
                        break;
                    case ScanStatusEnum.Warning:
                        OnWarningScanMulti(result);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the pack at the top of the list, registers its allowed positions, and re-evaluates
        /// whether the batch can be saved. It then publishes PackScannedEvent so a queued
        /// multi-scan moves to its next code. If there is a warning, the publish waits until the
        /// notification is dismissed.
        /// </summary>
        private void OnSuccessfulScanMulti(ScanPackNonConformDTO result)
        {
            // Added with isLastScan false, unlike the single-scan path. Its allowed positions are
            // then recorded and the offered return locations rebuilt.
            PacksToAdd.Insert(0, new PackViewModel(result, false));
            UpdateNewPositionListVM(result.AllowedNewPositions, result.Pack.PackId);
            // Refreshes both Save commands, because CanSaveMultiAdd now sees one more pack.
            this.SaveCommandCanExecuteChanged();

            if (!string.IsNullOrEmpty(result.Warning))
            {
                StringBuilder sb = new StringBuilder();
                // Example message: a line reading "Item: " followed by the code and description, a
                // blank line, and then the warning text.
                sb.AppendFormat("Item: {0} - {1}", result.Pack.UniqueCode, result.Pack.Description);
                sb.AppendFormat("{0}{0}", Environment.NewLine);
                sb.Append(result.Warning);

                RaiseNotificationRequest(
                                        "Non Conform Notification", sb.ToString(),
                                        () =>
                                        {
                                            // Publishes first. The event runs MultiGetNextPack
                                            // straight away on this thread, and that call may
                                            // already dispatch the next queued code before the box
                                            // is cleared and focus is set.
                                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                                            ScannedCode = string.Empty;
                                            ScannedCodeValidated.Raise(new Notification());
                                            SetFocus(FocusMode.ScanField);

                                        });
            }
            else
            {
                // When no queue is running, nothing is subscribed to PackScannedEvent, so this
                // publish does nothing and only the clearing and focus steps matter.
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                ScannedCode = string.Empty;
                ScannedCodeValidated.Raise(new Notification());
                SetFocus(FocusMode.ScanField);
            }
        }

        private void OnWarningScanMulti(ScanPackNonConformDTO result)
        {
            // Same warning lookup as the single path, except that the reply opens the batch
            // version of the popup.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Pack,
                    Notifications = result.Notifications
                }
            },
                response =>
                {
                    _scanPack = result;
                    RaiseWarningScreenMulti(response.Entity);
                }
            );
        }

        /// <summary>
        /// Raise the warning screen with the list of warning messages
        /// </summary>
        private void RaiseWarningScreenMulti(WarningDTO dto)
        {
            // Copies the pack's identity onto the warning DTO for the popup, as in the single
            // path.
            dto.PackId = _scanPack.Pack.Id;
            dto.PackCode = _scanPack.Pack.UniqueCode;
            dto.PackDescription = _scanPack.Pack.Description;
            dto.PackUserCode = _scanPack.Pack.UserCode;
            dto.PackGIAI = _scanPack.Pack.GIAI;

            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribes the batch handler, so the popup's answer goes to the batch flow.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmedMulti);

            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Once the warning screen has been confirmed, continue or fail the scan
        /// </summary>
        private void WarningConfirmedMulti(WarningDTO dto)
        {
            // Unsubscribes first, so the same answer is handled only once.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmedMulti);

            if (dto == null)
            {
                // A declined warning goes through the failure path, which still advances the scan
                // queue.
                _scanPack.Status = ScanStatusEnum.Failure;
                OnFailureScanMulti(_scanPack);
            }
            else
            {
                // An accepted warning adds the pack as a success, with "OK" as its information
                // text.
                _scanPack.Status = ScanStatusEnum.Success;
                _scanPack.Information = "OK";

                OnSuccessfulScanMulti(_scanPack);
            }
        }

        /// <summary>
        /// Reports a failed batch scan. If the result has no pack, the typed code is shown instead.
        /// PackScannedEvent is still published after the message is dismissed, so one bad code does
        /// not stall the queue.
        /// </summary>
        private void OnFailureScanMulti(ScanPackNonConformDTO result)
        {
            // The failure sound plays for every rejected batch scan, duplicates included.
            SoundPlayerService.PlaySound("Failure.wav");

            StringBuilder sb = new StringBuilder();
            if (result.Pack != null)
            {
                sb.AppendFormat("Item: {0} - {1}", result.Pack.UniqueCode, result.Pack.Description);
            }
            else
            {
                // Without a pack, the message shows whatever is in the scan box at this moment.
                sb.AppendFormat("Scanned Code: {0}", ScannedCode);
            }
            // Example message: "Item: " with the code and description, a blank line, then the
            // warning and the information text, each on its own line when present.
            sb.AppendFormat("{0}{0}", Environment.NewLine);

            if (!string.IsNullOrEmpty(result.Warning))
            {
                sb.AppendFormat("{0}{1}", result.Warning, Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(result.Information))
            {
                sb.AppendFormat("{0}{1}", result.Information, Environment.NewLine);
            }

            RaiseNotificationRequest("Unable to Non Conform Item", sb.ToString(),
                                     () =>
                                     {
                                         // Publishing advances the queue once the message is
                                         // dismissed. With no queue running, nothing is subscribed
                                         // and the publish does nothing.
                                         EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                                         ScannedCodeValidated.Raise(new Notification());
                                         SetFocus(FocusMode.ScanField);
                                     });

        }

        private bool CanRemovePack()
        {
            // RemovePackCommand reads this rule, and RemovePack checks it again before acting.
            return SelectedPack != null;
        }

        /// <summary>
        /// Removing a pack also drops its allowed positions and recomputes the return locations.
        /// </summary>
        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                // Reached only if the method is called without a selection. The command's
                // CanExecute keeps the button disabled in that case.
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
                "Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                confirmed =>
                {
                    if (confirmed)
                    {
                        // The id is read before the row is removed, so the matching position
                        // entries are dropped for that pack.
                        var removeId = SelectedPack.PackId;
                        PacksToAdd.Remove(SelectedPack);
                        RemovePackFromNewPositionListVM(removeId);

                        // Removing a pack can empty the list, so the batch save button is
                        // re-evaluated.
                        _multiAddNonConformanceCommand.RaiseCanExecuteChanged();
                    }

                    // Focus is returned to the scan box whether or not the removal was confirmed.
                    IsScanFocused = true;
                });
        }

        private bool CanSaveMultiAdd()
        {
            // Example: two packs scanned, a validated reason and the add permission give true. An
            // empty batch is always false.
            return PacksToAdd != null && PacksToAdd.Any() && CanSave();
        }

        /// <summary>
        /// Copies the reportables and media into the Model once, before the save loop. Every
        /// per-pack save then sends the same lists.
        /// </summary>
        private void SaveMultiAdd()
        {
            if (IsValid)
            {
                // A fresh id list for each batch save. The later print loop reads the ids from it.
                _multiNCIds = new List<Guid>();
                // _numberToAdd is shared with the scanning and printing countdowns. Only one of
                // these loops can be running at a time.
                _numberToAdd = PacksToAdd.Count;
                // Subscribes before the first save, because every finished save publishes the
                // saved record and so drives the next one.
                EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePackFullDTO>>().Subscribe(SaveMultiAddSetPack);
                Model.Reportable = ReportableList.ToList();
                Model.MediaList = MediaList.ToList();
                // Starts the chain. The null argument is only the starting signal, and the method
                // decrements the counter to the last index.
                SaveMultiAddSetPack(null);
                return;
            }

            // Switches validation to every rule set and raises a change for all properties, so the
            // view shows every error. It then restores the save-level rule set.
            ErrorCheckRuleSet = "*";
            // An empty property name tells the view that every binding has changed, so each field
            // re-reads its validation errors.
            RaisePropertyChanged(string.Empty);
            ErrorCheckRuleSet = ValidationLevel.Save.ToString();
        }

        /// <summary>
        /// Saves one record per pack, one at a time. The handler is subscribed to the saved-record
        /// event, so each finished save triggers the next one. The same Model is sent every time
        /// with only PackId swapped, so every record shares the entered details. Saves run from the
        /// last entry of PacksToAdd to the first. Example: with 3 packs, indexes 2, 1 and 0 are
        /// saved, and the fourth call reaches −1 and completes.
        /// </summary>
        private void SaveMultiAddSetPack(NonConformancePackFullDTO ncAdded)
        {
            // The first call passes null from SaveMultiAdd. Every later call is the published
            // result of the previous save.
            _numberToAdd--;
            if (_numberToAdd < 0)
            {
                MultiAddSaveComplete();
                return;
            }

            // Overwrites the shared Model's PackId. After the run the Model holds the PackId of
            // PacksToAdd[0].
            Model.PackId = PacksToAdd[_numberToAdd].PackId;
            // The same Model object is sent on every save, with only its PackId changed.
            SaveMultiAddProcess(Model);
        }

        private void SaveMultiAddProcess(NonConformancePackFullDTO pack)
        {
            // Each save waits for its reply before the next one starts, so there is at most one
            // save request in flight at a time.
            DataService.DispatchRequest<SaveNonConformancePackRequest, NonConformancePackResponse>(new SaveNonConformancePackRequest { Entity = pack }, response =>
            {
                // Records the new id before publishing. The publish re-enters SaveMultiAddSetPack,
                // so the id list must already include this record when the next save or the
                // completion step runs.
                _multiNCIds.Add(response.Entity.Id);
                EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePackFullDTO>>().Publish(response.Entity);
            });
        }

        /// <summary>
        /// Ends the batch save. It unsubscribes the save chain, notifies QA, and then either asks
        /// for print options or leaves the screen.
        /// </summary>
        private void MultiAddSaveComplete()
        {
            // Unsubscribes the save chain before anything else, so a later save on another screen
            // cannot restart it.
            EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePackFullDTO>>().Unsubscribe(SaveMultiAddSetPack);

            // In QA, a null PackFullDTO is published after saving, as in the single save.
            if (AuthorizationService.ActiveModule == ModuleEnum.QA)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
            }

            if (_isPrintOnSave)
            {
                // With printing on, the print flow closes the screen when it finishes, so GoBack
                // is not called here.
                PrintCoverSheetsOnSave();
                return;
            }

            GoBack();
        }

        /// <summary>
        /// Builds the return locations for a single pack. In QA, the pack's allowed positions are
        /// ignored and every location is offered, except that write-off and dismantle need a
        /// trackable pack that is not a loan set. Other modules offer only the positions the scan
        /// result allows. If the location list has not loaded yet, nothing is rebuilt.
        /// </summary>
        private void SetNewPositionList(IList<NonConformNewPositionEnum> allowedNewPositions)
        {
            // Example: in QA, a loan set loses the write-off and dismantle options, and every
            // other location is offered. Outside QA, only the positions listed in
            // allowedNewPositions appear.
            var newList = new ObservableCollection<NonConformanceReturnLocationDTO>();

            if (_fullList != null)
            {
                if (AuthorizationService.ActiveModule == ModuleEnum.QA)
                {
                    foreach (var location in _fullList)
                    {
                        if (location.NewPosition == NonConformNewPositionEnum.WriteOff || location.NewPosition == NonConformNewPositionEnum.Dismantle)
                        {
                            if (Model.IsTrackable && !Model.IsLoanPack)
                            {
                                newList.Add(location);
                            }
                        }
                        else
                        {
                            newList.Add(location);
                        }
                    }
                }
                else
                {
                    foreach (var location in _fullList)
                    {
                        // Outside QA the scan result must supply a list of allowed positions,
                        // because it is read for every location.
                        if (allowedNewPositions.Contains(location.NewPosition))
                        {
                            newList.Add(location);
                        }
                    }
                }

                ReturnList = newList;
                // Clears a chosen return location that the new list does not offer.
                if (newList.FirstOrDefault(x => x.NewPosition == ReturnListCode) == null)
                {
                    ReturnListCode = NonConformNewPositionEnum.None;
                }
            }
        }

        /// <summary>
        /// Records one entry for each position this pack allows, keyed by pack id. Removing the
        /// pack later can then drop exactly its entries before the list is recomputed.
        /// </summary>
        private void UpdateNewPositionListVM(IList<NonConformNewPositionEnum> allowedNewPositions, Guid packId)
        {
            // A copy of the list is iterated. Each position adds one entry tied to this pack.
            foreach (var position in allowedNewPositions.ToList())
            {
                _allowedNewPositions.Add(new AllowedNewPositionViewModel(position, packId));
            }

            SetNewPositionListFromVM();
        }

        private void RemovePackFromNewPositionListVM(Guid packId)
        {
            // The matches are copied with ToList before any are removed, so the list is not
            // changed while it is being enumerated.
            foreach (var position in _allowedNewPositions.Where(x => x.PackId == packId).ToList())
            {
                _allowedNewPositions.Remove(position);
            }

            SetNewPositionListFromVM();
        }

        /// <summary>
        /// Rebuilds the offered return locations for a multi-pack add. Outside QA, a location is
        /// offered only when every pack in PacksToAdd allows it. It is counted by comparing the
        /// number of allowed entries for that position with the pack count. Example: with 3 packs
        /// where only 2 allow TrayBuild, the count is 2 ≠ 3, so TrayBuild is hidden. The count
        /// assumes each pack lists a position at most once.
        /// </summary>
        private void SetNewPositionListFromVM()
        {
            var newList = new ObservableCollection<NonConformanceReturnLocationDTO>();

            if (_fullList != null)
            {
                if (AuthorizationService.ActiveModule == ModuleEnum.QA)
                {
                    // Write-off and dismantle need every pack to be trackable and not a loan set.
                    // One loan set or one untracked pack removes both options for the whole batch.
                    bool allTrackable = true;
                    // Example for QA: three trackable packs and one loan set make allTrackable
                    // false, so write-off and dismantle are hidden for the whole batch.
                    foreach (var pack in PacksToAdd)
                    {
                        if (!pack.IsTrackable || pack.IsLoanPack)
                        {
                            allTrackable = false;
                            break;
                        }
                    }

                    foreach (var location in _fullList)
                    {
                        if (location.NewPosition == NonConformNewPositionEnum.WriteOff || location.NewPosition == NonConformNewPositionEnum.Dismantle)
                        {
                            if (allTrackable)
                            {
                                newList.Add(location);
                            }
                        }
                        else
                        {
                            newList.Add(location);
                        }
                    }
                }
                else
                {
                    bool allTrackable = true;
                    foreach (var pack in PacksToAdd)
                    {
                        if (!pack.IsTrackable || pack.IsLoanPack)
                        {
                            allTrackable = false;
                            break;
                        }
                    }

                    // With no packs, packCount is 0, so only positions that no entry allows match
                    // the count. allTrackable also stays true.
                    int packCount = PacksToAdd.Count;

                    foreach (var location in _fullList)
                    {
                        if (location.NewPosition == NonConformNewPositionEnum.WriteOff || location.NewPosition == NonConformNewPositionEnum.Dismantle)
                        {
                            // Write-off and dismantle need both things: every pack trackable and
                            // not a loan set, and every pack allowing the position.
                            if (allTrackable && _allowedNewPositions.Where(x => x.NCPosition == location.NewPosition).Count() == packCount)
                            {
                                newList.Add(location);
                            }
                        }
                        else if (_allowedNewPositions.Where(x => x.NCPosition == location.NewPosition).Count() == packCount)
                        {
                            newList.Add(location);
                        }
                    }
                }

                // If the chosen return location is no longer offered, it is reset to None so the
                // save cannot carry a hidden choice.
                ReturnList = newList;
                if (newList.FirstOrDefault(x => x.NewPosition == ReturnListCode) == null)
                {
                    ReturnListCode = NonConformNewPositionEnum.None;
                }
            }
        }
        #endregion

        #region report discrepancies

        bool _isPrintOnSave;

        private bool CanUpdateDetails()
        {
            // Enables UpdateDetailsCommand only while a reportable row is selected.
            return SelectedReportableItem != null;
        }

        /// <summary>
        /// Edits a copy of the row so a cancelled dialog leaves the list unchanged. A confirmed
        /// edit replaces the row at the same index, stamped with the current operator, or
        /// Guid.Empty when there is no operator id. The row is matched by ReportIssueTo id, and the
        /// last match wins.
        /// </summary>
        private void UpdateDetails()
        {
            // The dialog gets a new DTO with six fields copied from the selected row. Any field
            // not copied here is absent from the replacement row.
            _updateDetailsRequest.Raise(
                new Confirmation { Title = "Update Details", Content = new PackNonConformanceReportableDTO { Id = SelectedReportableItem.Id, IsReportable = SelectedReportableItem.IsReportable, LastUpdatedOperator = SelectedReportableItem.LastUpdatedOperator, ReportedBy = SelectedReportableItem.ReportedBy, DateReported = SelectedReportableItem.DateReported, ReportIssueTo = SelectedReportableItem.ReportIssueTo } },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Every row is scanned and the index of the last match is kept. Minus one
                        // means no match, in which case nothing is replaced.
                        int idx = -1;
                        for (var i = 0; i < ReportableList.Count; i++)
                        {
                            if (ReportableList[i].ReportIssueTo.Id == SelectedReportableItem.ReportIssueTo.Id)
                            {
                                idx = i;
                            }
                        }

                        if (idx > -1)
                        {
                            ReportableList.RemoveAt(idx);
                            // The selection is cleared before the edited copy goes in, so the old
                            // row object is no longer selected.
                            SelectedReportableItem = null;
                            ((PackNonConformanceReportableDTO)confirmation.Content).LastUpdatedOperator = new ForeignKeyItem { Id = AuthorizationService.OperatorId.HasValue ? AuthorizationService.OperatorId.GetValueOrDefault() : Guid.Empty, Description = AuthorizationService.OperatorFullName, IsActive = true };
                            ReportableList.Insert(idx, (PackNonConformanceReportableDTO)confirmation.Content);
                        }
                    }

                    // Runs even after a cancel, so the sign-off block always matches the list.
                    CheckIfReportingOutstanding();
                });
        }

        /// <summary>
        /// Only "AccountableOperatorId" is recognised. It clears the accountable operator, and any
        /// other name does nothing.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "AccountableOperatorId")
            {
                this.AccountableOperatorId = null;

            }
        }

        /// <summary>
        /// Blocks sign-off only when all three hold: a reportable row has no reported date, the
        /// prevent-sign-off setting is on, and the patient impact is Patient or Both. An empty or
        /// null list never blocks.
        /// </summary>
        private void CheckIfReportingOutstanding()
        {
            bool isReportingOutstanding = false;
            if (ReportableList != null)
            {
                // Example: one reportable row without a date, the prevent setting on, and patient
                // impact set to Both make this true. Setting the impact to a value other than
                // Patient or Both makes it false.
                if (ReportableList.Any(x => x.IsReportable == true && x.DateReported == null) && SettingService.GetBooleanSetting(SettingEnum.GeneralSettingsNonConformPreventSignIfNotReported))
                {
                    // The impact type is found by matching the Model's PatientImpactId in the
                    // loaded lookup list. No match leaves reporting not outstanding.
                    var patientImpact = PatientImpactList.FirstOrDefault(x => x.Id == this.PatientImpactId);

                    if (patientImpact != null && (patientImpact.Name == LookupNameEnum.Patient || patientImpact.Name == LookupNameEnum.Both))
                    {
                        isReportingOutstanding = true;
                    }
                }
            }

            IsReportingOutstanding = isReportingOutstanding;
        }

        #endregion

        #region media

        /// <summary>
        /// The media popup gets the record id and the NonConform source. Its result comes back
        /// through the MediaFileDTO event subscribed in OnViewActivated.
        /// </summary>
        private void AddMedia()
        {
            UriQuery query = new UriQuery();
            query.Add("id", Model.Id.ToString());
            query.Add("FromFunction", MediaSourceEnum.NonConform.ToString());

            NavigateToView("PopupRegion", "MediaAddView", query, null);
        }

        /// <summary>
        /// Media added here is pending. Cancelling the screen removes pending media on the server.
        /// </summary>
        private void OnMediaFileAdded(MediaFileDTO file)
        {
            // A null file means the media popup was closed without adding anything.
            if (file == null)
            {
                return;
            }

            // Built from the uploaded file. IsPending stays true until the record is saved, and a
            // cancel sends it for removal.
            var pendingMedia = new NonConformanceMediaDTO
            {
                Id = file.Id,
                FileType = file.FileType,
                FileName = file.FileName,
                Title = file.FileTitle,
                IsPending = true,
                IsRemoved = false
            };

            MediaList.Add(pendingMedia);
        }

        /// <summary>
        /// Remove media command cannot be used when there is no media or the selected media has already been removed
        /// </summary>
        private bool CanRemoveMedia()
        {
            return SelectedMediaItem != null && !SelectedMediaItem.IsRemoved;
        }

        /// <summary>
        /// Marks the item as removed rather than deleting it, so it stays visible in the grid. The
        /// row is removed and reinserted at the same index so the grid redraws it, and then it is
        /// selected again.
        /// </summary>
        private void RemoveMedia()
        {
            if (!CanRemoveMedia())
            {
                throw new InvalidOperationException();
            }

            //Update the Collections which automatically updates the grid
            SelectedMediaItem.IsRemoved = true;
            // The selected object is kept, because removing its row from the list may clear the
            // selection.
            var removedMedia = SelectedMediaItem;
            int? index = null;
            foreach (var item in MediaList)
            {
                if (item.Id == SelectedMediaItem.Id)
                {
                    index = MediaList.IndexOf(item);
                    break;
                }
            }
            if (index != null)
            {
                MediaList.RemoveAt((int)index);
                MediaList.Insert((int)index, removedMedia);
            }

            //Refresh the selected item to ensure it is the updated one
            SelectedMediaItem = removedMedia;
        }

        private bool CanViewMedia()
        {
            // Reads the Model's own media list, not MediaList, and also needs a saved record id.
            if (Model == null) return false;

            return Model.Id != Guid.Empty && Model.MediaList.Any();
        }

        private void ViewMedia()
        {
            if (!CanViewMedia())
            {
                throw new InvalidOperationException();
            }

            // The media popup is opened only with the record id.
            UriQuery query = new UriQuery();
            query.Add("id", Model.Id.ToString());

            NavigateToView("PopupRegion", "NonConformanceMediaView", query, null);
        }

        #endregion

        #region notes & contacts

        private void AddNote()
        {
            // The note prompt requires text, shows a character count, and is given 100 as its
            // maximum length.
            RaiseQuickTextRequest(
                "Add Note To Non Conformance Record",
                new QuickTextDTO
                {
                    UserPrompt = "Note Details",
                    MaxQuickTextLength = 100,
                    IsTextOptional = false,
                    DisplayTextCount = true,
                    ConfirmButtonText = "Save"
                },
                (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        SaveNoteToRecord(content.QuickText);
                    }
                });
        }

        /// <summary>
        /// Blank notes are dropped. A note is saved straight away against the current record and
        /// module, and the saved note is shown at the top of NoteList.
        /// </summary>
        private void SaveNoteToRecord(string note)
        {
            if (string.IsNullOrWhiteSpace(note))
            {
                return;
            }

            var newNote = new NonConformanceNoteDTO
            {
                Note = note,
                PackNonConformanceId = Model.Id,
                ModuleId = AuthorizationService.ActiveModuleId
            };

            DataService.DispatchRequest<SaveNonConformanceNoteRequest, NonConformanceNoteResponse>(new SaveNonConformanceNoteRequest { Entity = newNote },
                response =>
                {
                    NoteList.Insert(0, response.Entity);
                });
        }

        #endregion

        #region note contacts

        /// <summary>
        /// Opens the contact popup in "Add" mode with an empty contact. Its answer arrives through
        /// ContactEmailChangedEvent at AddNoteContactComplete.
        /// </summary>
        private void AddNoteContact()
        {
            var newContact = new ContactEmailDTO();

            UriQuery query = new UriQuery();
            query.Add("IsEditing", "Add");

            NavigateToView("PopupRegion", "AddEditEmailContactView", query, newContact);
        }

        /// <summary>
        /// Opens the same popup in "AddSelf" mode, with the operator's name filled in and the
        /// contact flagged as self.
        /// </summary>
        private void AddSelfNoteContact()
        {
            var newContact = new ContactEmailDTO
            {
                IsSelf = true,
                Name = AuthorizationService.OperatorFullName
            };

            UriQuery query = new UriQuery();
            query.Add("IsEditing", "AddSelf");

            NavigateToView("PopupRegion", "AddEditEmailContactView", query, newContact);
        }

        /// <summary>
        /// Handles the contact popup's result. A duplicate email is not saved, but the save flow
        /// still resumes after the message, so a Save that is waiting is not lost.
        /// </summary>
        private void AddNoteContactComplete(ContactEmailDTO data)
        {
            // A null result does nothing, so a Save waiting on the contact question does not
            // continue from here.
            if (data != null)
            {
                // Duplicates are found by exact email string match against the contacts already on
                // the record.
                var existingEmail = NoteContactList.FirstOrDefault(x => x.Email == data.Email);
                if (existingEmail != null)
                {
                    string existingContactMessage = string.Format("The selected email of {0} is already in the contact list", existingEmail.Email);
                    RaiseNotificationRequest("Selected Email Already In Contact List", existingContactMessage,
                        () =>
                        {
                            if (_checkOnSave)
                            {
                                _isSelfContactEmailChecked = true;
                                Save();
                            }
                        });
                }
                else
                {
                    SaveNoteContactChanges(data, false);
                }
            }
        }

        /// <summary>
        /// In QA any contact can be removed. Other modules can remove only contacts on the
        /// operator's own contact list.
        /// </summary>
        private bool CanRemoveNoteContact()
        {
            if (SelectedNoteContact != null)
            {
                if ((AuthorizationService.ActiveModule == ModuleEnum.QA) || (SelectedNoteContact.IsOnOperatorContactEmailList))
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveNoteContact()
        {
            if (!CanRemoveNoteContact())
            {
                return;
            }

            // The confirmation text names the contact's email and warns that its notifications
            // will stop.
            string confirmMessage = "Are you sure you want to remove this contact: " + SelectedNoteContact.Email + Environment.NewLine + Environment.NewLine + "They will no longer receive any notifications for this record";
            RaiseConfirmInteractionRequest(
                        "Remove Contact",
                        confirmMessage,
                        (bool confirmed) =>
                        {
                            if (confirmed)
                            {
                                // The selected contact is sent for removal, and the list changes
                                // only when the reply arrives.
                                DataService.DispatchRequest<RemoveNonConformanceNoteContactRequest, EmptyResponse>
                                    (
                                    new RemoveNonConformanceNoteContactRequest
                                    {
                                        Entity = SelectedNoteContact
                                    },
                                    response =>
                                    {
                                        // Removing the contact can empty the list, so the contact
                                        // notification message is raised again.
                                        NoteContactList.Remove(SelectedNoteContact);
                                        SelectedNoteContact = null;
                                        RaisePropertyChanged(() => AddNoteContactNotifictionMessage);
                                    });


                            }

                        });
        }

        private bool CanEditMyContact()
        {
            // Only contacts flagged as being on the operator's own list can be edited.
            if (SelectedNoteContact != null)
            {
                if (SelectedNoteContact.IsOnOperatorContactEmailList)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the operator-list id by email. CanEditMyContact only lets through contacts
        /// flagged as being on that list.
        /// </summary>
        private void EditMyContact()
        {
            if (!CanEditMyContact())
            {
                return;
            }

            var contact = new ContactEmailDTO { Email = SelectedNoteContact.Email, Name = SelectedNoteContact.Name, Id = _operatorContactEmail.FirstOrDefault(x => x.Email == SelectedNoteContact.Email).Id };

            UriQuery query = new UriQuery();
            query.Add("IsEditing", "Edit");

            // Opens the contact popup in "Edit" mode. Its answer arrives through
            // ContactEmailEditEvent at EditNoteContactComplete.
            NavigateToView("PopupRegion", "AddEditEmailContactView", query, contact);

        }

        /// <summary>
        /// Updates the selected row right after the request is dispatched, without waiting for the
        /// server's reply. It then swaps the row in place so the list shows the new values.
        /// </summary>
        private void EditNoteContactComplete(ContactEmailDTO data)
        {
            if (data != null)
            {
                // The change is sent as an edit of an existing contact. The row is then changed
                // locally without waiting for the reply.
                SaveNoteContactChanges(data, true);

                SelectedNoteContact.Name = data.Name;
                SelectedNoteContact.Email = data.Email;

                RefreshContactList(SelectedNoteContact);
            }
        }

        /// <summary>
        /// Saves a contact straight away, outside the main Save. A new contact is shown as one of
        /// the operator's own contacts. It is added to the operator's list when missing, using the
        /// id the server returned. If a Save is waiting on the contact check, it is resumed
        /// afterwards.
        /// </summary>
        private void SaveNoteContactChanges(ContactEmailDTO data, bool isEditExistingContact)
        {
            // The contact is saved against the current record, using the operator-list id carried
            // by the popup's contact.
            var newNoteContact = new NonConformanceNoteContactDTO
            {
                Email = data.Email,
                Name = data.Name,
                IsSelf = data.IsSelf,
                PackNonConformanceId = Model.Id,
                OperatorContactEmailId = data.Id
            };
            DataService.DispatchRequest<SaveNonConformanceNoteContactRequest, NonConformanceNoteContactResponse>
                (
                new SaveNonConformanceNoteContactRequest
                {
                    Entity = newNoteContact,
                    IsEditExistingContact = isEditExistingContact
                },
                response =>
                {
                    if (!isEditExistingContact)
                    {
                        // A newly added contact is shown unmasked and at the top of the list.
                        response.Entity.IsOnOperatorContactEmailList = true;
                        response.Entity.EmailDisplay = response.Entity.Email;
                        NoteContactList.Insert(0, response.Entity);

                        RaisePropertyChanged(() => AddNoteContactNotifictionMessage);

                        // Adds the contact to the operator's list only when no entry with the same
                        // email exists, so EditMyContact can find its id later.
                        if (_operatorContactEmail.FirstOrDefault(x => x.Email == data.Email) == null)
                        {
                            data.Id = response.Entity.OperatorContactEmailId.GetValueOrDefault();
                            _operatorContactEmail.Add(data);
                        }
                    }

                    // Resumes a Save that was waiting on the contact question. By now the flag is
                    // set, so the second Save passes through.
                    if (_checkOnSave)
                    {
                        _isSelfContactEmailChecked = true;
                        Save();
                    }
                });
        }

        /// <summary>
        /// Removes and reinserts the row at the same index so the grid shows the changed values.
        /// </summary>
        private void RefreshContactList(NonConformanceNoteContactDTO note)
        {
            // The row is matched by contact id. If no row matches, nothing changes.
            int? index = null;
            foreach (var item in NoteContactList)
            {
                if (item.Id == note.Id)
                {
                    index = NoteContactList.IndexOf(item);
                    break;
                }
            }
            if (index != null)
            {
                NoteContactList.RemoveAt((int)index);
                NoteContactList.Insert((int)index, note);
            }
        }

        /// <summary>
        /// Decides whether to offer adding the operator as a contact. If the check has already been
        /// made, it goes straight back to Save when called from saving. If the operator has a self
        /// email that is already on the record, it simply continues. If the email is not on the
        /// record, the user is asked. If there is no self email, the user is asked and then
        /// prompted to enter one.
        /// </summary>
        private void CheckForCurrentOperatorNoteContact()
        {
            if (_isSelfContactEmailChecked)
            {
                if (_checkOnSave)
                {
                    Save();
                }
                return;
            }

            // SingleOrDefault throws if the operator has more than one self entry.
            var selfEmail = _operatorContactEmail.SingleOrDefault(x => x.IsSelf);
            if (selfEmail != null)
            {
                // SingleOrDefault throws if the record lists the same email more than once.
                if (Model.NoteContactList.SingleOrDefault(x => x.Email == selfEmail.Email) == null)
                {
                    string confirmMessage = "Do you want to be added to future chat notification emails?";
                    RaiseConfirmInteractionRequest("Chat Notification", confirmMessage,
                        (bool confirmed) =>
                        {
                            if (confirmed)
                            {
                                // Agreeing reuses AddNoteContactComplete with the stored self
                                // email, so the duplicate check and the Save resumption both
                                // happen there.
                                AddNoteContactComplete(selfEmail);
                                return;
                            }

                            // Declining still counts as checked, so the next Save goes straight
                            // through.
                            _isSelfContactEmailChecked = true;
                            if (_checkOnSave)
                            {
                                Save();
                            }
                        });
                    return;
                }

                // The operator is already on the record, so no question is needed.
                _isSelfContactEmailChecked = true;
                if (_checkOnSave)
                {
                    Save();
                }
            }
            else
            {
                string confirmMessage = "Do you want to be added to future chat notification emails?" + Environment.NewLine + Environment.NewLine + "You will be prompted to add your email address if you do";
                RaiseConfirmInteractionRequest("Chat Notification", confirmMessage,
                    (bool confirmed) =>
                    {
                        if (confirmed)
                        {
                            // Opens the self-contact popup. A Save waiting on this question
                            // continues only after that popup's result is saved.
                            AddSelfNoteContact();
                            return;
                        }

                        _isSelfContactEmailChecked = true;
                        if (_checkOnSave)
                        {
                            Save();
                        }
                    });
            }
        }

        #endregion

        #region request handlers

        /// <summary>
        /// _theatreId and _note must be read from the navigation context before
        /// base.OnNavigatedToView, which creates this default model.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // The new record starts active, not notified and not signed off, with an empty item
            // list, the active module, and the theatre and note read from navigation.
            Model = new NonConformancePackFullDTO { IsNewNC = true, IsActive = true, IsNotified = false, IsSignedOff = false, NonConformancePackItems = new List<NonConformancePackItemDTO>(), ModuleId = AuthorizationService.ActiveModuleId, TheatreId = _theatreId, ReasonDetails = _note };
            // Reporting is checked against whatever ReportableList holds at this point. A null
            // list gives not outstanding.
            CheckIfReportingOutstanding();
        }

        /// <summary>
        /// Saving needs a reason code that has been validated. In sign-off mode the sign-off box
        /// must also be ticked. The user needs at least one of the permissions for the current
        /// mode.
        /// </summary>
        public override bool CanSave()
        {
            // Example: a validated reason in sign-off mode with SignOff unticked gives false.
            // Ticking SignOff then depends only on permissions.
            if (!string.IsNullOrWhiteSpace(ReasonCode) && IsReasonCodeValid)
            {
                if ((IsInSignOffMode && SignOff) || (!IsInSignOffMode))
                {
                    // One granted permission from the list is enough.
                    return GetSavePermissions().Any(p => AuthorizationService.HasPermission(p));
                }
            }

            return false;
        }

        /// <summary>
        /// Edit mode accepts any one of the edit, sign-off or reinstate permissions. Adding needs
        /// either the ad hoc add permission or the normal add permission.
        /// </summary>
        private IList<PermissionEnum> GetSavePermissions()
        {
            var permissions = new List<PermissionEnum>();

            // Reads .Value, so IsInEditMode must already be set, as OnNavigatedToView does first.
            if (IsInEditMode.Value)
            {
                permissions.Add(PermissionEnum.NCFunctionEdit);
                permissions.Add(PermissionEnum.NCFunctionSignOff);
                permissions.Add(PermissionEnum.NCFunctionReinstate);
            }
            else
            {
                if (IsInAdhocMode)
                {
                    permissions.Add(PermissionEnum.NCFunctionAddAdhoc);
                }
                else
                {
                    permissions.Add(PermissionEnum.NCFunctionAdd);
                }
            }

            return permissions;
        }

        /// <summary>
        /// In edit mode, the first Save on an active record first asks whether the current operator
        /// wants chat notifications. That flow sets _isSelfContactEmailChecked and calls Save
        /// again, and the second call reaches base.Save. Signed-off or reinstated records skip the
        /// question. New records always show a confirmation summary before saving.
        /// </summary>
        public override void Save()
        {
            // Editing a signed-off or reinstated record saves at once. Editing an active record
            // asks about notifications first. Adding always shows a confirmation.
            if (IsInEditMode.Value)
            {
                if (!_isSelfContactEmailChecked && !Model.IsSignedOff && !Model.IsReinstated)
                {
                    // Marks that the contact flow was started by Save, so it calls Save again when
                    // it ends.
                    _checkOnSave = true;
                    CheckForCurrentOperatorNoteContact();
                }
                else
                {
                    base.Save();
                }
            }
            else
            {
                // The confirmation summary is built at the moment Save is pressed. Only a
                // confirmed dialog sends the record.
                RaiseConfirmInteractionRequest(
                    "Non Conformance",
                    CreateConfirmationMessage(),
                    (bool c) =>
                    {
                        if (c)
                        {
                            base.Save();
                        }
                    }
                );
            }
        }

        private string CreateConfirmationMessage()
        {
            // Example for a normal add: the code and description lines, a blank line, the current
            // position, the new position for a trackable pack, and then the closing question.
            StringBuilder sb = new StringBuilder();

            sb.Append("Code: ");
            if (IsInAdhocMode)
            {
                sb.Append(Model.AdhocCode);
            }
            else
            {
                sb.Append(Model.PackUniqueCode);
            }
            sb.Append(Environment.NewLine);

            sb.Append("Description: ");
            if (IsInAdhocMode)
            {
                sb.Append(Model.AdhocDescription);
            }
            else
            {
                sb.Append(this.ScanResult);
            }

            if (!IsInAdhocMode)
            {
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                sb.Append("Current Position: " + currentPackStatus);

                if (Model != null)
                {
                    if (Model.IsTrackable)
                    {
                        sb.Append(Environment.NewLine);
                        // If no listed location matches the chosen position, the line ends after
                        // "New Position: " with nothing appended.
                        sb.Append("New Position: " + ReturnList.Where(r => r.NewPosition == Model.NewPosition).Select(r => r.Description).FirstOrDefault());
                        // These listed positions add a reminder to remove any old checklist or
                        // labels before packing.
                        switch (Model.NewPosition)
                        {
                            case NonConformNewPositionEnum.TrayBuild:
                            case NonConformNewPositionEnum.TrayBuildReturn:
                            case NonConformNewPositionEnum.MinicleanReturn:
                            case NonConformNewPositionEnum.StandardClean:
                            case NonConformNewPositionEnum.Other:
                                sb.Append(Environment.NewLine);
                                sb.Append(Environment.NewLine);
                                sb.Append("If this tray has been packed, any checklist or labels produced should be removed" + Environment.NewLine);
                                sb.Append("as a fresh set will be produced when it goes through packing");
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // AppendLine with Environment.NewLine writes two line breaks, which leaves a blank
            // line before the sign-off note.
            if (Model.IsSignedOff)
            {
                sb.AppendLine(Environment.NewLine);
                sb.Append("This record will be marked as signed off when it is created.");
            }

            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);
            sb.Append("Do you wish to perform Non Conformance on this item?");
            sb.Append(Environment.NewLine);
            return sb.ToString();
        }

        /// <summary>
        /// Copies the chosen items, reportables and media into the Model before sending it. After
        /// saving, QA is told about the change through a null PackFullDTO. If print on save is
        /// ticked, the print flow closes the screen instead of onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<NonConformancePackFullDTO> onSaved)
        {
            // The chosen items, reportables and media are copied into the Model first, so the
            // request carries the screen's current lists.
            AddSelectedPackItems();
            Model.Reportable = ReportableList.ToList();
            Model.MediaList = MediaList.ToList();

            DataService.DispatchRequest<SaveNonConformancePackRequest, NonConformancePackResponse>(new SaveNonConformancePackRequest { Entity = Model }, response =>
            {
                if (AuthorizationService.ActiveModule == ModuleEnum.QA)
                {
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                }

                // With printing on, onSaved is not called. Closing is left to the print flow.
                if (_isPrintOnSave)
                {
                    PrintCoverSheetOnSave(response.Entity);
                }
                else
                {
                    onSaved(response.Entity);
                }
            });
        }

        /// <summary>
        /// The screen closes only once printing reports completion.
        /// </summary>
        private void PrintCoverSheetOnSave(NonConformancePackFullDTO entity)
        {
            // Subscribes before printing, because the screen closes only when a
            // NonConformancePrintDTO is published.
            EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Subscribe(OnPrintingCompleted);
            PrintCoverSheet(entity.Id);
        }

        private void OnPrintingCompleted(NonConformancePrintDTO print)
        {
            // Unsubscribes before leaving, so a later print elsewhere does not trigger another
            // GoBack.
            EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Unsubscribe(OnPrintingCompleted);
            GoBack();
        }

        private void PrintCoverSheetsOnSave()
        {
            // Subscribes before asking, because GetPrintOptions answers by publishing the chosen
            // options or null.
            EventAggregator.GetEvent<CompositePresentationEvent<SelectPrintOptionParams>>().Subscribe(OnPrintOptionsSelectedMulti);
            GetPrintOptions();
        }

        SelectPrintOptionParams _printOptions;

        /// <summary>
        /// A null option set means printing was cancelled, so the screen closes without printing
        /// anything.
        /// </summary>
        private void OnPrintOptionsSelectedMulti(SelectPrintOptionParams options)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<SelectPrintOptionParams>>().Unsubscribe(OnPrintOptionsSelectedMulti);

            if (options == null)
            {
                GoBack();
                return;
            }

            // Kept for every print in the loop, so each record uses the same printer and copies.
            _printOptions = options;

            // Restarts the shared counter from the number of saved ids. The pack count is no
            // longer relevant at this point.
            _numberToAdd = _multiNCIds.Count();
            EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Subscribe(OnPrintingMultiAddControl);
            OnPrintingMultiAddControl(null);
        }

        /// <summary>
        /// Prints one cover sheet per saved record, one at a time. Each completed print publishes
        /// NonConformancePrintDTO, which calls this again. Ids are printed from the end of
        /// _multiNCIds backwards, so sheets come out in reverse save order. Example: with 3 ids,
        /// indexes 2, 1 and 0 print, then −1 unsubscribes and leaves the screen.
        /// </summary>
        private void OnPrintingMultiAddControl(NonConformancePrintDTO print)
        {
            // The counter was set to the number of saved ids, so the first call prints the last
            // one.
            _numberToAdd--;
            if (_numberToAdd < 0)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Unsubscribe(OnPrintingMultiAddControl);
                GoBack();
                return;
            }

            // Each print is sent with the shared options. The next step runs when a
            // NonConformancePrintDTO is published.
            PrintService.PrintNonConformanceCoverSheet(_multiNCIds[_numberToAdd], _printOptions);
        }

        /// <summary>
        /// The lookup lists load asynchronously and may arrive in any order. SetNewPositionList
        /// does nothing until the return locations have arrived.
        /// </summary>
        protected override void InitViewData()
        {
            // The base runs first. The rest fills the lookups, copies the Model's lists into
            // screen collections, and resets the contact flags for this visit.
            base.InitViewData();

            // Starts empty. A scan or a batch change builds it once _fullList has arrived.
            ReturnList = new ObservableCollection<NonConformanceReturnLocationDTO>();
            _crossModuleDataService.GetAllNonConformanceReturnLocations(
                list =>
                {
                    // Only stored here. The return list is built on the next scan or batch change.
                    _fullList = list;
                });

            _crossModuleDataService.GetNonConformanceModuleReasons(
                list =>
                {
                    // Reasons are sorted by description for the picker.
                    ReasonList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(l => l.Description));
                });

            _crossModuleDataService.GetAllRootCauses(list =>
                                                        {
                                                            RootCauseList = new ObservableCollection<LookupHeaderDTO>(list);
                                                        });

            _crossModuleDataService.GetAllNCActionStatuses(list =>
                                                    {
                                                        ActionStatusList = new ObservableCollection<LookupHeaderDTO>(list);
                                                    });

            _crossModuleDataService.GetAllPatientImpacts(list =>
                                                    {
                                                        PatientImpactList = new ObservableCollection<LookupHeaderDTO>(list);
                                                    });

            _crossModuleDataService.GetAllOperators(list =>
            {
                OperatorList = new ObservableCollection<ForeignKeyItem>(list);
            });

            _crossModuleDataService.GetOperatorContactEmails(list =>
            {
                // The self email is sorted first, then the others by name.
                _operatorContactEmail = new List<ContactEmailDTO>(list.OrderByDescending(x => x.IsSelf).ThenBy(x => x.Name));
            });

            // A missing list on the Model is treated as empty, so the screen collections always
            // exist.
            ReportableList = new ObservableCollection<PackNonConformanceReportableDTO>(Model.Reportable ?? new List<PackNonConformanceReportableDTO>());

            MediaList = new ObservableCollection<NonConformanceMediaDTO>(Model.MediaList ?? new List<NonConformanceMediaDTO>());

            NoteList = new ObservableCollection<NonConformanceNoteDTO>(Model.NoteList ?? new List<NonConformanceNoteDTO>());

            // With a Model, the contacts are copied and masked. Without one, the screen gets an
            // empty contact list.
            if (Model != null)
            {
                SetContactEmailDisplayInModel();
            }
            else
            {
                NoteContactList = new ObservableCollection<NonConformanceNoteContactDTO>(new List<NonConformanceNoteContactDTO>());
            }

            // The chat notification question is asked again on every visit.
            _isSelfContactEmailChecked = false;
            _checkOnSave = false;

            // A record with no reportables gets one empty row per report-issue-to entry. Existing
            // rows are kept as they are.
            _crossModuleDataService.GetAllReportIssueTos(list =>
                {
                    // Existing reportable rows are kept. A new record gets one blank row for each
                    // report-issue-to entry.
                    if (Model.Reportable == null || !Model.Reportable.Any())
                    {
                        ReportableList.Clear();
                        ReportableList = new ObservableCollection<PackNonConformanceReportableDTO>(list.Select(r => new PackNonConformanceReportableDTO { ReportIssueTo = new LookupHeaderDTO { Id = r.Id, Description = r.Description } }));
                    }
                });

            //check if user logged on can edit theatre list, or if has to choose theatre
            if (AuthorizationService.ActiveModule.HasValue)
            {
                // Theatre workstations may have to pick a theatre. Transfer workstations take
                // their transfer point from the server.
                switch (AuthorizationService.ActiveModule)
                {
                    case ModuleEnum.Theatre:
                        if (SettingService.GetBooleanSetting(SettingEnum.TheatreSettingsUseTheatreOptions))
                        {
                            _crossModuleDataService.GetTheatreListForWorkstation
                                    (list =>
                                    {
                                        // With several theatres the user has to choose one. With
                                        // exactly one, it is set automatically. With none, nothing
                                        // is set.
                                        if (list.Count > 1)
                                        {
                                            TheatreList = new ObservableCollection<TheatreHeaderDTO>(list.OrderBy(l => l.Name));
                                            ShowTheatreOption = true;
                                        }
                                        else if (list.Count == 1)
                                        {
                                            // With a single theatre, the Model's theatre is set
                                            // directly, without raising TheatreId.
                                            Model.TheatreId = list.Select(x => x.Id).FirstOrDefault();
                                        }
                                    });
                        }
                        break;
                    case ModuleEnum.Transfer:
                        _crossModuleDataService.GetTransferWorkstation(response =>
                        {
                            // The transfer point comes from this workstation's record on the
                            // server.
                            Model.TransferPointId = response.TransferPointId;
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Resets all screen state before the base navigation, because the view model can be reused
        /// between visits.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Comes first, because anything reading IsInEditMode.Value needs a non-null value.
            IsInEditMode = false;
            // Drops any pack contents left from an earlier visit.
            _availablePackItems.Clear();

            PacksToAdd.Clear();

            ScannedCode = null;
            ScanResult = null;
            ScanStatus = null;
            ScanMessage = null;

            // Clearing the reason code also marks the reason as invalid.
            ReasonCode = null;
            ReasonResult = null;
            ReasonStatus = null;

            // Written through the backing field, so no change is raised for it.
            _showTheatreOption = false;

            IsInSignOffMode = false;
            IsShowSignOffTab = false;
            IsInReinstateMode = false;
            IsInAdhocMode = false;
            IsInReadOnlyMode = false;
            IsPrintOnSave = false;

            // Tab indexes used here: 0 for multi-add or edit, 1 for the default, 7 for sign-off,
            // and 8 for reinstate.
            SelectedTabIndex = 1;

            _note = GetValueFromContext("Notes");
            _theatreId = GetIdFromString(GetValueFromContext("TheatreId"));

            base.OnNavigatedToView(navigationContext, callback);

            // Read after the base navigation. Multi-add takes its codes from the context and
            // starts scanning straight away.
            _isMultiAdd = GetValueFromContextBool("IsMultiAdd").GetValueOrDefault();
            if (_isMultiAdd)
            {
                // A fresh list per batch, so positions from an earlier batch do not count.
                _allowedNewPositions = new List<AllowedNewPositionViewModel>();
                SelectedTabIndex = 0;

                if (SettingService.GetBooleanSetting(SettingEnum.GeneralSettingsNonConformSignOffOption))
                {
                    IsShowSignOffTab = true;
                }

                // All the batch codes come from the repeated "UniqueCode" parameter.
                _multiPackCodes = GetMultipleValuesFromContext("UniqueCode");

                MultiAddScanEachPack();
            }
            else
            {
                // A single code passed in is scanned straight away, as if it had been chosen in
                // the lookup.
                if (navigationContext.Parameters["UniqueCode"] != null)
                {
                    ScanPackLookUpResultDTO pack = new ScanPackLookUpResultDTO { UniqueCode = navigationContext.Parameters["UniqueCode"] };

                    //set the lot number
                    if (navigationContext.Parameters["LotNumber"] != null)
                    {
                        int scannedLotNumber = 0;
                        // A lot number that cannot be parsed is ignored, and the pack's current
                        // lot is used instead.
                        if (Int32.TryParse(navigationContext.Parameters["LotNumber"], out scannedLotNumber))
                        {
                            pack.LotNumber = scannedLotNumber;
                        }
                    }
                    SetSelectedScannedCode(pack);
                }

                // Sign-off takes precedence over reinstate when both are passed.
                if (navigationContext.Parameters["SignOff"] != null)
                {
                    IsInSignOffMode = true;
                    IsShowSignOffTab = true;
                    SelectedTabIndex = 7;
                }
                else if (navigationContext.Parameters["Reinstate"] != null)
                {
                    IsInReinstateMode = true;
                    SelectedTabIndex = 8;
                }

                // Ad hoc mode is independent of sign-off and reinstate, so it can be combined with
                // either of them.
                if (navigationContext.Parameters["Adhoc"] != null)
                {
                    IsInAdhocMode = true;
                    if (SettingService.GetBooleanSetting(SettingEnum.GeneralSettingsNonConformSignOffOption))
                    {
                        IsShowSignOffTab = true;
                    }
                }

                // Read-only only changes the title and the IsInReadOnlyMode flag that the view
                // binds to.
                if (navigationContext.Parameters["IsViewOnly"] != null)
                {
                    IsInReadOnlyMode = true;
                }
            }
        }

        /// <summary>
        /// The callback runs straight away, before the record arrives. The properties are then
        /// refreshed once it has loaded.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Edit mode retitles the screen and changes the permissions that CanSave checks.
            IsInEditMode = true;

            // Keeps the sign-off or reinstate tab chosen during navigation.
            if (IsInSignOffMode == false && IsInReinstateMode == false)
            {
                SelectedTabIndex = 0;
            }

            _crossModuleDataService.GetPackNonConformanceById(id, dto =>
            {
                // The loaded record replaces the default Model. Until this reply, the screen shows
                // the default record.
                Model = dto;

                Description = dto.Description;
                UserCode = dto.UserCode;
                GIAI = dto.GIAI;
                DefaultTransferPoint = dto.DefaultTransferPoint;
                // Lot is set after Model is replaced, so the write goes to the loaded record.
                Lot = dto.Lot;

                UpdateProperties();
            });

            // The callback runs before the record arrives.
            callback();
        }

        /// <summary>
        /// These subscriptions are matched one for one in OnViewDeactivated, so popups answer only
        /// the active screen.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The session control is enabled while this screen is active and disabled again when
            // it is deactivated.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Enable);
            // Media and contact popups answer through these events. Subscribing only while active
            // keeps another screen's popup answers away from this one.
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Subscribe(OnMediaFileAdded);
            EventAggregator.GetEvent<ContactEmailChangedEvent>().Subscribe(AddNoteContactComplete);
            EventAggregator.GetEvent<ContactEmailEditEvent>().Subscribe(EditNoteContactComplete);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Disable);
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Unsubscribe(OnMediaFileAdded);
            EventAggregator.GetEvent<ContactEmailChangedEvent>().Unsubscribe(AddNoteContactComplete);
            EventAggregator.GetEvent<ContactEmailEditEvent>().Unsubscribe(EditNoteContactComplete);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Pending media is removed on the server before the screen closes. The cancel only
        /// completes after that request returns.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            //remove all pending media
            if (MediaList.Any(x => x.IsPending))
            {
                // Every pending media item is sent for removal. The cancel continues only once
                // that request returns.
                DataService.DispatchRequest<RemoveNonConformancePendingMediaRequest, EmptyResponse>(new RemoveNonConformancePendingMediaRequest { PendingRecordsToRemove = MediaList.Where(x => x.IsPending).ToList() },
                response =>
                {
                    base.OnCancelButtonSelected();
                });
            }
            else
            {
                base.OnCancelButtonSelected();
            }
        }

        /// <summary>
        /// Also refreshes the multi-add save command, because it depends on CanSave.
        /// </summary>
        protected override void SaveCommandCanExecuteChanged()
        {
            base.SaveCommandCanExecuteChanged();
            _multiAddNonConformanceCommand.RaiseCanExecuteChanged();
        }

        private void UpdateProperties()
        {
            // Goes through the setter, so the scan modifier is applied. If the modifier reports
            // auto-enter, a scan runs for the loaded pack.
            ScannedCode = Model.PackUniqueCode;

            if (Model.IsNewNC)
            {
                if (SettingService.GetBooleanSetting(SettingEnum.GeneralSettingsNonConformSignOffOption))
                {
                    IsShowSignOffTab = true;
                }
            }

            // Clears the contact selection, which also disables both contact commands.
            SelectedNoteContact = null;

            RaisePropertyChanged(() => NonConformanceRecordStatus);
            RaisePropertyChanged(() => ShowAddNoteButton);
            RaisePropertyChanged(() => ShowTheatreOption);
            RaisePropertyChanged(() => ReportedBy);

            RaisePropertyChanged(() => ScannedCode);
            RaisePropertyChanged(() => ScanResult);
            RaisePropertyChanged(() => ScanStatus);
            RaisePropertyChanged(() => ScanMessage);

            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => UserCode);
            RaisePropertyChanged(() => GIAI);
            RaisePropertyChanged(() => DefaultTransferPoint);
            RaisePropertyChanged(() => Lot);
            RaisePropertyChanged(() => MaximumLot);

            RaisePropertyChanged(() => RootCauseId);
            RaisePropertyChanged(() => ActionStatusId);
            RaisePropertyChanged(() => PatientImpactId);
            RaisePropertyChanged(() => OperatorList);
            RaisePropertyChanged(() => AccountableOperatorId);
            RaisePropertyChanged(() => PatientRef);

            RaisePropertyChanged(() => LogNumber);

            RaisePropertyChanged(() => ReasonCode);
            RaisePropertyChanged(() => ReasonResult);
            RaisePropertyChanged(() => ReasonStatus);
            RaisePropertyChanged(() => ReasonDetails);

            RaisePropertyChanged(() => RootCauseDetails);

            RaisePropertyChanged(() => AllowConcession);

            RaisePropertyChanged(() => ConcessionExpiryDate);
            RaisePropertyChanged(() => LockOnConcessionExpiryDate);

            RaisePropertyChanged(() => ImmediateAction);
            RaisePropertyChanged(() => CorrectiveAction);
            RaisePropertyChanged(() => PreventativeAction);
            RaisePropertyChanged(() => Effectiveness);
            RaisePropertyChanged(() => TargetDate);

            RaisePropertyChanged(() => ConcessionDetails);

            RaisePropertyChanged(() => TheatreId);

            RaisePropertyChanged(() => OldStatus);
            RaisePropertyChanged(() => NewStatus);
            RaisePropertyChanged(() => NonConformancePackItems);

            RaisePropertyChanged(() => AllowConcessionLock);

            RaisePropertyChanged(() => AddNoteMessage);
            RaisePropertyChanged(() => AddNoteContactMessage);
            RaisePropertyChanged(() => AddNoteContactNotifictionMessage);

            // Runs after the Model is loaded, so the check sees its reportables and patient
            // impact.
            CheckIfReportingOutstanding();

            // Writes the backing field directly so the setter does not mark the loaded reason as
            // invalid. The fetch below then confirms it and sets the description.
            _reasonCode = Model.ReasonUniqueCode;
            DispatchGetReasonById();

            // The screen collections are rebuilt from the loaded record, replacing the copies made
            // in InitViewData.
            ReportableList = new ObservableCollection<PackNonConformanceReportableDTO>(Model.Reportable);

            MediaList = new ObservableCollection<NonConformanceMediaDTO>(Model.MediaList);

            NoteList = new ObservableCollection<NonConformanceNoteDTO>(Model.NoteList);

            SetContactEmailDisplayInModel();
        }
        #endregion

        private void RefreshView()
        {
            // An empty property name tells WPF that every binding should refresh.
            RaisePropertyChanged(String.Empty);
        }

        /// <summary>
        /// Example outside QA: a contact not on the operator's list whose email domain is D is
        /// shown as "xxx@D". In QA, every email is shown in full.
        /// </summary>
        private void SetContactEmailDisplayInModel()
        {
            if (Model == null || Model.NoteContactList == null)
            {
                return;
            }

            if (AuthorizationService.ActiveModule == ModuleEnum.QA)
            {
                foreach (var note in Model.NoteContactList)
                {
                    note.EmailDisplay = note.Email;
                }
            }
            else
            {
                foreach (var note in Model.NoteContactList)
                {
                    //alter displayed email if not on operator contact list
                    if (note.IsOnOperatorContactEmailList)
                    {
                        note.EmailDisplay = note.Email;
                    }
                    else
                    {
                        var email = note.Email.Split(new char[] { '@' });
                        note.EmailDisplay = "xxx@" + email[1];
                    }
                }
            }

            // A new collection is built from the Model's list, so the view picks up the changed
            // display values.
            NoteContactList = new ObservableCollection<NonConformanceNoteContactDTO>(Model.NoteContactList);
        }

        #region parameters

        /// <summary>
        /// The view binds these requests through the public interaction-request properties.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectReasonRequest;
        private readonly InteractionRequest<Confirmation> _selectPackItemRequest;

        private readonly InteractionRequest<Confirmation> _updateDetailsRequest;
        private readonly InteractionRequest<Confirmation> _printCoverSheetRequest;

        #region multi add

        /// <summary>
        /// Read from the navigation context on every visit. It routes scan replies and the title.
        /// </summary>
        bool _isMultiAdd;
        DelegateCommand _removePackCommand;
        DelegateCommand _multiAddNonConformanceCommand;

        private ObservableCollection<PackViewModel> _packsToAdd;
        private PackViewModel _selectedPack;
        /// <summary>
        /// Countdown index shared by the batch scan, save and print loops. Each loop sets it before
        /// it starts.
        /// </summary>
        private int _numberToAdd;
        /// <summary>
        /// The codes to scan in a batch, read from the navigation context. They are scanned from
        /// the last one to the first.
        /// </summary>
        private IList<string> _multiPackCodes;
        /// <summary>
        /// Ids of the records saved in a batch, in save order. The print loop reads them back from
        /// the end.
        /// </summary>
        private IList<Guid> _multiNCIds;

        /// <summary>
        /// One entry per pack and allowed position. Counting the entries decides which return
        /// locations a whole batch can use.
        /// </summary>
        private IList<AllowedNewPositionViewModel> _allowedNewPositions;

        #endregion

        #region report discrepancies
        /// <summary>
        /// The reportable row being edited. Its setter refreshes UpdateDetailsCommand.
        /// </summary>
        private PackNonConformanceReportableDTO _selectedReportableItem;

        #endregion

        #region commands

        DelegateCommand _scanCommand;
        DelegateCommand _reasonScanCommand;
        DelegateCommand _locatePackCommand;
        DelegateCommand _packItemsCommand;
        DelegateCommand _selectReasonCommand;
        DelegateCommand _printCoverSheetCommand;
        DelegateCommand _updateDetailsCommand;
        DelegateCommand _addMediaCommand;
        DelegateCommand _removeMediaCommand;
        DelegateCommand _viewMediaCommand;
        DelegateCommand _addNoteCommand;
        DelegateCommand _addNoteContactCommand;
        DelegateCommand _removeNoteContactCommand;
        DelegateCommand _editMyContactCommand;
        DelegateCommand<string> _clearcommand;

        #endregion

        #region behaviors

        /// <summary>
        /// Backing field for IsShowSignOffTab. Its setter also raises IsSignOffAllowed.
        /// </summary>
        bool _isShowSignOffTab;

        #endregion

        #region backing fields

        /// <summary>
        /// Read from the navigation context before the default Model is built, and copied into it.
        /// </summary>
        Guid? _theatreId;

        /// <summary>
        /// Navigation notes, read before the default Model is built, that become the new record's
        /// reason details.
        /// </summary>
        string _note;

        #endregion

        #endregion

        /// <summary>
        /// Picks which input gets focus. SetFocus maps each value to the three focus flags.
        /// </summary>
        private enum FocusMode
        {
            ReasonField,
            LogField,
            ScanField
        }

        /// <summary>
        /// Content for the reason picker. SelectReason reads the dialog's Content back as a Guid
        /// rather than reading SelectedReason.
        /// </summary>
        public sealed class ReasonSelection
        {
            public IEnumerable<ForeignKeyItem> Reasons { get; set; }

            public Guid SelectedReason { get; set; }
        }


        /// <summary>
        /// Wraps one batch scan result for the list. Equality uses the scan result's Id, while
        /// duplicate checks and positions use the pack's PackId.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackNonConformDTO _model;
            private bool _isLastScan;

            public PackViewModel(ScanPackNonConformDTO model, bool isLastScan)
            {
                _model = model;
                // Goes through the property so the flag's change is raised.
                IsLastScan = isLastScan;
            }

            public ScanPackNonConformDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _model.Id; }
            }

            /// <summary>
            /// The pack identity used by the duplicate check, the position entries and each batch
            /// save.
            /// </summary>
            public Guid PackId
            {
                get { return _model.Pack.PackId; }
            }

            public String PackItemType
            {
                get { return _model.Pack.PackItemType; }
            }

            public string UniqueCode
            {
                get { return _model.Pack.UniqueCode; }
            }

            public string UserCode
            {
                get { return _model.Pack.UserCode; }
            }

            public string GIAI
            {
                get { return _model.Pack.GIAI; }
            }

            public string Description
            {
                get { return _model.Pack.Description; }
            }

            public string DefaultTransferPoint
            {
                get { return _model.Pack.DefaultTransferPoint; }
            }

            public bool IsTrackable
            {
                get { return _model.Pack.IsTrackable; }
            }

            public bool IsLoanPack
            {
                get { return _model.Pack.IsLoanSet; }
            }

            /// <summary>
            /// Marks the newest scan. The single-scan path creates rows with true, and the batch
            /// path creates them with false.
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
            /// Equality and the hash both use the scan result's Id.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackViewModel;
                return other == null ? false : _model.Id.Equals(other._model.Id);
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }

        /// <summary>
        /// One allowed return position for one pack. Removing a pack drops all of its entries by
        /// PackId.
        /// </summary>
        public sealed class AllowedNewPositionViewModel : NotificationObject
        {
            private NonConformNewPositionEnum _ncPosition;
            private Guid _packId;


            public AllowedNewPositionViewModel(NonConformNewPositionEnum ncPosition, Guid packId)
            {
                _packId = packId;
                _ncPosition = ncPosition;
            }

            public Guid PackId
            {
                get { return _packId; }
            }

            public NonConformNewPositionEnum NCPosition
            {
                get { return _ncPosition; }
            }

            /// <summary>
            /// Two entries are equal only when both the pack and the position match.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as AllowedNewPositionViewModel;
                return other == null ? false : (_packId.Equals(other._packId) && _ncPosition.Equals(other._ncPosition));
            }

            /// <summary>
            /// The hash uses only the pack id. That still fits Equals, because equal entries always
            /// share a pack id.
            /// </summary>
            public override int GetHashCode()
            {
                return _packId.GetHashCode();
            }
        }

    }
}
