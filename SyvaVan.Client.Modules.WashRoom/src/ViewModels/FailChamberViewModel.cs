/*
 * Drives the screen that fails one chamber of a washer and records why. OnNavigatedToView takes
 * the chosen WasherChamberDTO from the region context. OnNavigateToViewForEditing then locks the
 * washer, shows a warning and, once the user agrees, loads the washer load and note lookups and
 * opens saving. The fail command asks for confirmation and then a reason; FailChamber(reason)
 * marks the model as ProcessFailed and saves. DispatchSaveRequest then copies the reason and note
 * onto the chamber DTO and sends it as a FailWasherChamberRequest. Two flags hold the shared
 * state: _allowSaveProcess lets at most one fail request out per load, and _isSuccesfulLock
 * decides whether deactivation releases the carts, the washer and the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Common.TransferObjects;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Common.Validation;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    [Export(typeof(IFailChamberViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class FailChamberViewModel : AddEditRecordViewModel<WasherLoadDTO>, IFailChamberViewModel
    {

        #region fields       
        private readonly ILookupsDataService _lookupDataService;
        /// <summary>
        /// Readonly so the bound collection instance never changes. InitPacks clears it before
        /// refilling, so a reload replaces the rows rather than appending to them.
        /// </summary>
        private readonly ObservableCollection<ItemViewModel> _items;
        private ObservableCollection<ForeignKeyItem> _washerNotes;
        private string _operator;
        private string _washerCartName;
        /// <summary>
        /// Set from the region context when the view is navigated to. DispatchSaveRequest writes
        /// the reason, process type and note onto it and sends it as the request payload. OnSaved
        /// replaces it with an empty DTO.
        /// </summary>
        private WasherChamberDTO _chamberToFailDTO;
        /// <summary>
        /// The id passed to the editing navigation. It is used for the lock request on entry and
        /// again by UnlockWasher when the view is deactivated.
        /// </summary>
        private Guid _washerId;
        /// <summary>
        /// Has no property setter; UpdateTotalQuantity writes this field and raises TotalQuantity
        /// itself.
        /// </summary>
        private long _totalQuantity;
        /// <summary>
        /// Stays false until the user accepts the entry warning. DispatchSaveRequest clears it on
        /// its first send, so a second save in the same visit dispatches nothing.
        /// </summary>
        private bool _allowSaveProcess;
        /// <summary>
        /// True means the free-text box is in use; false means the drop-down list of notes is in
        /// use. SetNoteType toggles it.
        /// </summary>
        private bool _isFreeFormatNote;
        private bool _isNoteFocused;
        /// <summary>
        /// Starts true when the lock is requested and becomes false only when the lock response
        /// reports failure. OnViewDeactivated reads it so that no unlock or end-session request is
        /// sent for a washer this screen did not lock.
        /// </summary>
        private bool _isSuccesfulLock;

        private DelegateCommand _failChamberCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _manageNotesCommand;
        private DelegateCommand _setNoteTypeCommand;
        private DelegateCommand _manageFailureNotesCommand;
        private DelegateCommand _clearNoteSelectionCommand;
        #endregion

        #region imports
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        [Import]
        public IWashAreaPrintService WashAreaPrintService { get; set; }

        #endregion fields

        #region Constructor
        [ImportingConstructor]
        public FailChamberViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _items = new ObservableCollection<ItemViewModel>();
            // Only the two note-management commands have a CanExecute, and both are tied to
            // permissions. The other four commands are always enabled.
            _manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
            _manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);
            _setNoteTypeCommand = new DelegateCommand(SetNoteType);
            _failChamberCommand = new DelegateCommand(FailChamber);
            _cancelCommand = new DelegateCommand(Cancel);
            _clearNoteSelectionCommand = new DelegateCommand(ClearNoteSelection);
        }


        #endregion Constructor

        #region display properties
        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }

        public ICommand ManageFailureNotesCommand
        {
            get { return _manageFailureNotesCommand; }
        }

        public ICommand ClearNoteSelectionCommand
        {
            get { return _clearNoteSelectionCommand; }
        }

        public ICommand SetNoteTypeCommand
        {
            get { return _setNoteTypeCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand FailChamberCommand
        {
            get { return _failChamberCommand; }
        }

        /// <summary>
        /// Notifies only on a real change. Setting it to true while it is already true raises
        /// nothing, so the view gets no new focus signal.
        /// </summary>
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
            get
            {
                // Reads whichever Model is current: the empty default one until GetWasherLoad
                // replaces it with the loaded entity.
                return Model.Name;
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
        /// Shows DisplayChamberNumber, while the load request in GetWasherLoad sends the DTO's
        /// ChamberNumber. It is valid only after OnNavigatedToView has set _chamberToFailDTO.
        /// </summary>
        public int ChamberNumber
        {
            get
            {
                return _chamberToFailDTO.DisplayChamberNumber;
            }
        }

        public long TotalQuantity
        {
            get { return _totalQuantity; }
        }

        public string WasherCartName
        {
            get
            {
                return _washerCartName;
            }
            set
            {
                if (_washerCartName != value)
                {
                    _washerCartName = value;
                    RaisePropertyChanged(() => WasherCartName);
                }
            }
        }

        public ObservableCollection<ItemViewModel> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Compares by reference, so assigning a new collection always raises a change even when
        /// its contents equal the old one. SetWasherNotes builds a fresh collection for this
        /// reason.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> WasherNotes
        {
            get
            {
                return _washerNotes;
            }
            set
            {
                if (!ReferenceEquals(_washerNotes, value))
                {
                    _washerNotes = value;
                    RaisePropertyChanged(() => WasherNotes);
                }
            }
        }

        /// <summary>
        /// Keeps the drop-down note and the free-text note mutually exclusive. Choosing an id
        /// clears NoteText, but setting the id to null leaves NoteText as it is.
        /// </summary>
        public Guid? WasherNoteId
        {
            get
            {
                return Model.WasherNoteId;
            }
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
        /// Mirrors WasherNoteId. Any non-null text, even an empty string, clears the selected note
        /// id; setting the text to null leaves the id alone.
        /// </summary>
        public string NoteText
        {
            get
            {
                return Model.NoteText;
            }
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
        /// Names the mode the toggle switches to, not the current mode. When free format is active
        /// the label reads "Drop Down Notes".
        /// </summary>
        public string NoteTypeLabel
        {
            get
            {
                if (_isFreeFormatNote)
                {
                    return "Drop Down Notes";
                }
                return "Free Format Note";
            }
        }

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
        /// Returns false only for a tunnel washer that is not on its last cycle. Every other
        /// combination of the two flags returns true.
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

        #endregion display properties

        #region private methods
        /// <summary>
        /// Recomputes from scratch over Items and raises once at the end; with no items the total
        /// is 0.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            foreach (var item in Items)
            {
                // The setting is read once per item. With it on, two packs of quantity 1 holding
                // 15 instruments plus one pack holding 10 give 15 + 15 + 10 = 40. With it off, the
                // same items give 3.
                if (SettingService.GetBooleanSetting(SettingEnum.ShowInstrumentCountInQuickLoad))
                {
                    _totalQuantity = _totalQuantity + (item.Pack.QtyOfInstruments * item.Quantity);
                }
                else
                {
                    _totalQuantity = _totalQuantity + item.Quantity;
                }
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        private string GetNoteFromList()
        {
            if (!WasherNotes.Any(n => n.Id == Model.WasherNoteId))
            {
                return string.Empty;
            }

            return WasherNotes.First(n => n.Id == Model.WasherNoteId).Description;
        }

        /// <summary>
        /// First step of the fail command. If the user declines, nothing on the model changes.
        /// </summary>
        private void FailChamber()
        {
            RaiseConfirmInteractionRequest("Fail Chamber",
                                            "Are you sure you wish to fail this chamber?",
                                            confirmed =>
                                            {
                                                if (confirmed)
                                                {
                                                    // Runs only after the user confirms; the fail itself
                                                    // continues from here.
                                                    RaiseTextRequestAndFailChamber();
                                                }
                                            });
        }

        /// <summary>
        /// Setting the process type is what lets the save go through. DispatchSaveRequest sends
        /// nothing while the type is still None, the value GetWasherLoad puts there.
        /// </summary>
        private void FailChamber(string reason)
        {
            Model.ReasonText = reason;
            Model.WasherProcessType = WasherProcessTypeEnum.ProcessFailed;
            Save(true);
        }

        /// <summary>
        /// Only confirms and navigates back. No unlock request is sent here; releasing the locks is
        /// left to OnViewDeactivated.
        /// </summary>
        public void Cancel()
        {
            RaiseConfirmInteractionRequest("Cancel",
                                            "Are you sure?",
                                            confirmed =>
                                            {
                                                if (confirmed)
                                                {
                                                    GoBack();
                                                }

                                            });
        }

        /// <summary>
        /// Switches between the free-text and drop-down modes. Focus is requested only when
        /// switching into free text.
        /// </summary>
        private void SetNoteType()
        {
            IsFreeFormatNote = !IsFreeFormatNote;
            if (_isFreeFormatNote)
            {
                IsNoteFocused = true;
            }
        }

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

        /// <summary>
        /// CanExecute for ManageNotesCommand, checked against the current operator's permission.
        /// </summary>
        public bool CanManageNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ManageMachineNotesAssignment);
        }

        /// <summary>
        /// Opens the note editor in the popup region. OnNavigatedBackToView reloads the note lookup
        /// when this view is returned to.
        /// </summary>
        private void ManageNotes()
        {
            NavigateToView("PopupRegion", "WasherNoteManagementView", null, null);
        }

        /// <summary>
        /// Both properties must be set. Setting WasherNoteId to null does not clear NoteText,
        /// because only a non-null value clears the other side. The property setters also raise
        /// change notifications that the direct Model writes would not.
        /// </summary>
        private void ClearNoteSelection()
        {
            WasherNoteId = null;
            Model.WasherNoteId = null;
            NoteText = null;
            Model.NoteText = null;
        }

        /// <summary>
        /// CanExecute for ManageFailureNotesCommand, checked against the current operator's
        /// permission.
        /// </summary>
        public bool CanManageFailureNotes()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ManageFailureNoteAssignment);
        }

        private void ManageFailureNotes()
        {
            NavigateToView("PopupRegion", "WasherFailureNoteManagementView", null, null);
        }

        /// <summary>
        /// Reads the chamber before calling the base method, so ChamberNumber and the later
        /// GetWasherLoad request already have it.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _chamberToFailDTO = GetDataFromRegionContext<WasherChamberDTO>();
            RaisePropertyChanged(() => ChamberNumber);
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// The id is the washer's id. The washer is locked before any load data is requested.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            //set the title
            Title = "Fail Chamber";

            Operator = AuthorizationService.OperatorFullName;
            // Assumed true until the lock response says otherwise, so a lock that is still pending
            // counts as held.
            _isSuccesfulLock = true;
            _washerId = id;
            DataService.DispatchRequest<LockWasherRequest, LockUnlockResponse>(new LockWasherRequest() {WasherId = _washerId},
                result =>
                {
                    // The lock failed. The callback is still invoked, the screen goes back, and a
                    // notification shows the failure reason. When the notification is dismissed,
                    // the refresh timer is restarted through the event aggregator.
                    if (result.IsSuccess == false)
                    {
                        _isSuccesfulLock = false;
                        callback.Invoke();
                        GoBack(); //navigate back to unload screen
                        RaiseNotificationRequest("Washer Already Locked", result.FailureReason,
                                                  () => EventAggregator.GetEvent<RefreshTimerControlEvent>()
                                                                       .Publish(RefreshTimerControlEnum.StartTimer));

                        // Skips the warning and the load, so nothing further happens on this
                        // visit.
                        return;
                    }

                    var message = string.Format("This process will fail the selected chamber and all preceding chambers. It will also cancel any loads currently queued." + Environment.NewLine + Environment.NewLine + "If you are moving the process forward you can still cancel the last chamber's load in the main unload screen without affecting the other chambers." + Environment.NewLine + Environment.NewLine);

                    // An extra paragraph is added only when the model has a non-blank
                    // ExternalMachineReference.
                    if (!string.IsNullOrWhiteSpace(Model.ExternalMachineReference))
                    {
                        message += string.Format("Please note this process will not update any external systems linked to this machine" + Environment.NewLine + Environment.NewLine);
                    }

                    message += "Do you wish to proceed?";

                    RaiseConfirmInteractionRequest("Fail Chamber", message,
                                                    confirmed =>
                                                    {
                                                        // Accepting loads the chamber's load and the note
                                                        // lookups and opens saving. Declining goes back
                                                        // without loading anything; any lock taken is then
                                                        // released on deactivation.
                                                        if (confirmed)
                                                        {
                                                            GetWasherLoad(id);
                                                            InitWasherNoteLookUp();
                                                            _allowSaveProcess = true;
                                                        }
                                                        else
                                                        {
                                                            GoBack();
                                                        }
                                                    });
                });
        }


        /// <summary>
        /// Refreshes the note lookup after returning, for example from one of the note-management
        /// popups, so edited notes appear.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            InitWasherNoteLookUp();
        }

        /// <summary>
        /// Requests the washer load with ChamberNumberOverride set to the chosen chamber and
        /// isRefresh set to true. The response replaces Model wholesale, and its packs are then
        /// rebuilt into Items.
        /// </summary>
        private void GetWasherLoad(Guid id)
        {
            _items.Clear();
            DataService.DispatchRequest<GetWasherLoadRequest, WasherLoadResponse>(new GetWasherLoadRequest { EntityId = id, ChamberNumberOverride = _chamberToFailDTO.ChamberNumber, isRefresh = true},
                response =>
                {
                    //add retrieved entity to model
                    Model = response.Entity;
                    // Resetting to None keeps DispatchSaveRequest from sending anything until
                    // FailChamber(reason) sets ProcessFailed.
                    Model.WasherProcessType = WasherProcessTypeEnum.None;  //set default to none to be later used in saving step
                    //Init items
                    InitPacks();
                });
        }

        protected override void CreateDefaultModel()
        {
            // Gives bindings such as Name a non-null Model before the load response arrives.
            Model = new WasherLoadDTO();
        }

        /// <summary>
        /// Saving needs the entry warning to have been accepted as well as the base conditions.
        /// </summary>
        public override bool CanSave()
        {
            return _allowSaveProcess && base.CanSave();
        }

        /// <summary>
        /// Sends only when a process type has been chosen and saving is still open. Otherwise it
        /// returns without calling onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<WasherLoadDTO> onSaved)
        {
            if (Model.WasherProcessType != WasherProcessTypeEnum.None 
                && _allowSaveProcess)
            {
                // Cleared before the request is sent, so a repeated save during the round trip
                // cannot send a second fail request.
                _allowSaveProcess = false;

                // The request carries the chamber DTO rather than the load model, so the reason,
                // process type and both note fields are copied across first.
                _chamberToFailDTO.ReasonText = Model.ReasonText;
                _chamberToFailDTO.WasherProcessType = Model.WasherProcessType;
                _chamberToFailDTO.NoteText = Model.NoteText;
                _chamberToFailDTO.WasherNoteId = Model.WasherNoteId;

                DataService.DispatchRequest<FailWasherChamberRequest, EmptyResponse>(new FailWasherChamberRequest
                {
                    Chamber = _chamberToFailDTO
                },
                result =>
                {
                    // The response is an EmptyResponse, so there is no entity to pass on and null
                    // is given to onSaved.
                    onSaved(null);
                });
            }
        }

        /// <summary>
        /// Replaces whatever entity arrives with a new empty WasherLoadDTO and resets the chamber
        /// DTO before the base handling runs.
        /// </summary>
        protected override void OnSaved(WasherLoadDTO entity)
        {
            entity = new WasherLoadDTO();
            _chamberToFailDTO = new WasherChamberDTO();
            base.OnSaved(entity);
        }

        /// <summary>
        /// A null Model, or one with UnloadToWashArea false, needs WasherFailChamber. Only a loaded
        /// model with UnloadToWashArea true needs WasherFailChamberUnloadToWashArea.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (Model == null || !Model.UnloadToWashArea)
            {
                return PermissionEnum.WasherFailChamber;
            }
            else
            {
                return PermissionEnum.WasherFailChamberUnloadToWashArea;
            }
        }

        /// <summary>
        /// Joins the cart names in name order with ", ", so carts named B and A show as "A, B". The
        /// field is written directly and the change raised once. With no carts, or a null list, the
        /// text is "No Cart Loaded".
        /// </summary>
        private void InitWasherCartName()
        {
            if (Model.WasherCarts != null && Model.WasherCarts.Any())
            {
                _washerCartName = string.Empty;

                foreach (var cart in Model.WasherCarts.OrderBy(x => x.Name))
                {
                    if (!string.IsNullOrEmpty(_washerCartName))
                        _washerCartName += ", ";
                    _washerCartName += cart.Name;
                }

                RaisePropertyChanged(() => WasherCartName);
            }
            else
            {
                WasherCartName = "No Cart Loaded";
            }
        }

        /// <summary>
        /// Lists packs newest first by DateTimeLoaded, each flagged as not the last scan. The total
        /// and the cart text are refreshed after the list is rebuilt.
        /// </summary>
        private void InitPacks()
        {
            _items.Clear();
            foreach (var pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _items.Add(new ItemViewModel(pack, false));
            }

            UpdateTotalQuantity();
            InitWasherCartName();
            RaisePropertyChanged(() => Items);
        }

        /// <summary>
        /// Releases in a fixed order: the carts, then the washer, then the session. Each request is
        /// dispatched without a callback.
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
        }

        /// <summary>
        /// Error reporting is switched back on before the refresh, so the re-read bindings see the
        /// new value.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            IsErrorReportingDisabled = false;
            this.RaisePropertyChanged(string.Empty); //refresh all bindings
        }

        protected override void OnViewLostFocus()
        {
            // Error reporting is switched off before the refresh, mirroring OnViewGotFocus.
            IsErrorReportingDisabled = true;
            this.RaisePropertyChanged(string.Empty); //refresh all bindings
            base.OnViewLostFocus();
        }


        /// <summary>
        /// Uses _washerId, which is recorded even when the lock failed. OnViewDeactivated only
        /// calls this after a lock that did not fail.
        /// </summary>
        private void UnlockWasher()
        {
            DataService.DispatchRequest<UnlockWasherRequest, LockUnlockResponse>(new UnlockWasherRequest { WasherId = _washerId });
        }

        private void LockWasherCart(Guid washerCartId)
        {
            if (Model.WasherCarts != null)
            {
                if (Model.WasherCarts != null && Model.WasherCarts.Any())
                {
                    foreach (WasherCartTrackingDTO cart in Model.WasherCarts)
                    {
                        DataService.DispatchRequest<UnlockWasherCartRequest, LockUnlockResponse>(new UnlockWasherCartRequest { WasherCartId = cart.Id });
                    }
                }
            }
        }

        /// <summary>
        /// Sends one unlock request per cart on the current Model. When the Model has no carts,
        /// nothing is sent.
        /// </summary>
        private void UnlockWasherCart()
        {
            if (Model.WasherCarts != null)
            {
                if (Model.WasherCarts != null && Model.WasherCarts.Any())
                {
                    foreach (WasherCartTrackingDTO cart in Model.WasherCarts)
                    {
                        DataService.DispatchRequest<UnlockWasherCartRequest, LockUnlockResponse>(new UnlockWasherCartRequest { WasherCartId = cart.Id });
                    }
                }
            }
        }

        /// <summary>
        /// Sent last, after both unlock requests, during deactivation.
        /// </summary>
        private void EndSession()
        {
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
        }


        /// <summary>
        /// Shows the list as a quick-pick prompt and maps the chosen id back to its description by
        /// a linear search. Cancelling does nothing. If no item matches, the chamber is still
        /// failed, with the reason "No fail reason selected"; for example, an id that is not in the
        /// list gives that text.
        /// </summary>
        private void ConfirmFail(IList<ForeignKeyItem> list)
        {
            RaiseQuickListRequest("Chamber Failure Reason",
                                  new QuickListDTO()
                                      {
                                          UserPrompt = "Failure Reason",
                                          ValueList = list
                                      },
                                  (confirmed, response) =>
                                  {
                                      if (confirmed)
                                      {
                                          var selectedValue = string.Empty;

                                          foreach (var item in list)
                                          {
                                              if (item.Id == response.SelectedValue)
                                              {
                                                  selectedValue = item.Description;
                                                  break;
                                              }
                                          }

                                          if (selectedValue.Equals(string.Empty))
                                          {
                                              FailChamber("No fail reason selected");
                                          }
                                          else
                                          {
                                              FailChamber(selectedValue);
                                          }
                                      }
                                  });
        }

        /// <summary>
        /// Replaces the drop-down source with a fresh collection built from list.
        /// </summary>
        private void SetWasherNotes(IList<ForeignKeyItem> list)
        {
            // The property is set so the change is raised here; the callback below raises it
            // again when a note is added.
            WasherNotes = new ObservableCollection<ForeignKeyItem>(list);
            // Only when editing is the model's current note id added back into the list, through
            // the extension method, whose callback raises WasherNotes again.
            if (IsEditing)
            {
                _washerNotes.AddMachineNoteIfNotInList(Model.WasherNoteId, () => RaisePropertyChanged(() => WasherNotes));
            }
        }

        #endregion


        #region ViewModels
        /// <summary>
        /// Wraps either a pack or a trolley; each constructor sets only one of them. Shared fields
        /// read from the trolley when there is no pack. Pack-only fields return null or 0 for a
        /// trolley, and their setters do nothing.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            #region fields
            private readonly PackTrackingWasherDTO _pack;
            private readonly TrolleyTrackingWasherDTO _trolley;
            private bool _isLastScan;
            #endregion fields

            #region constructor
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
            #endregion constructor

            #region public methods
            /// <summary>
            /// Null for a trolley row. UpdateTotalQuantity reads it directly, which holds here
            /// because InitPacks only builds pack rows.
            /// </summary>
            public PackTrackingWasherDTO Pack
            {
                get
                {
                    return _pack;
                }
            }

            public string PackItemType
            {
                get { return _pack.PackItemType; }
                set
                {
                    if (_pack != null && _pack.PackItemType != value)
                    {
                        _pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            /// <summary>
            /// Reads and writes whichever DTO is wrapped, and raises only when that DTO's value
            /// actually changes.
            /// </summary>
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
                    if (_pack != null ? _pack.UniqueCode != value : _trolley.UniqueCode != value)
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

            /// <summary>
            /// Pack-only: a trolley row reads null and ignores writes.
            /// </summary>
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

            /// <summary>
            /// Pack-only: a trolley row reads null and ignores writes.
            /// </summary>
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

            /// <summary>
            /// The change test checks both DTOs, but the write goes to the pack when there is one
            /// and to the trolley otherwise.
            /// </summary>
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
            /// Returns 0 for a trolley, so a trolley row adds nothing to quantity totals.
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

            /// <summary>
            /// Read-only and 0 for a trolley. UpdateTotalQuantity multiplies the pack's value by
            /// the quantity itself.
            /// </summary>
            public long QtyOfInstruments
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

            /// <summary>
            /// The nullable comparison treats null as a real value, so changing a value to null
            /// also writes and raises.
            /// </summary>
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
                    if ((_pack != null && _pack.DateTimeLoaded != value) || (_trolley != null && _trolley.DateTimeLoaded != value))
                    {
                        if (_pack != null)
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
            }

            /// <summary>
            /// Tries the pack first; a trolley is updated only when no pack update happened.
            /// </summary>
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
            /// Pack-only: a trolley row reads 0 and ignores writes.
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

            /// <summary>
            /// InitPacks always passes false, so on this screen every row starts with this flag
            /// off.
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
            #endregion public methods


            #region equals
            /// <summary>
            /// Equality is delegated to the wrapped DTO: two wrappers around equal packs, or equal
            /// trolleys, count as equal, and any object that is not an ItemViewModel is unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var baseItem = obj as ItemViewModel;
                if (baseItem != null)
                {
                    if (_pack == null)
                    {
                        return _trolley.Equals(baseItem._trolley);
                    }
                    return _pack.Equals(baseItem._pack);
                }
                return false;
            }

            /// <summary>
            /// Uses the same wrapped DTO as Equals, so equal rows produce equal hash codes.
            /// </summary>
            public override int GetHashCode()
            {
                if (_pack == null)
                {
                    return _trolley.GetHashCode();
                }
                return _pack.GetHashCode();
            }
            #endregion equals
        }

        #endregion ViewModels
    }
}
