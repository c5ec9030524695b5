/*
 * Drives the screen that starts, ends or cancels an extra process on a storage cabinet. Opening a
 * record locks the cabinet and fetches the extra-process record. The record's IsStart flag then
 * picks the start path or the end path, and that path invokes the navigation callback. The start
 * path fills in a default action and may first offer to rerun a process that failed before. Saving
 * asks for confirmation, sends the record, then publishes StorageCabinetLoadUpdatedEvent, and
 * leaving the view unlocks the cabinet by the id kept at entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StorageCabinet.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    [Export(typeof(IStorageCabinetExtraProcessViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class StorageCabinetExtraProcessViewModel : AddEditRecordViewModel<StorageCabinetExtraProcessDTO>, IStorageCabinetExtraProcessViewModel
    {
        #region Variables

        /// <summary>
        /// Choices for the note picker; PopulateStorageCabinetNotes replaces it as a whole, and
        /// when editing the current note is added if it is missing.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _storageCabinetNotes;
        private ObservableCollection<LookupHeaderDTO> _extraProcessActions;

        private readonly ILookupsDataService _lookupDataService;

        /// <summary>
        /// Set only when this view opens the notes popup, so OnNavigatedBackToView reloads the note
        /// list after a return from that popup and not after any other back navigation.
        /// </summary>
        private Boolean _managedNotes;
        /// <summary>
        /// The cabinet locked on entry for editing, kept so that OnViewDeactivated unlocks that
        /// same cabinet.
        /// </summary>
        private Guid _storageCabinetId;
        private readonly DelegateCommand _manageNotesCommand;
        /// <summary>
        /// Runs DoNothing, which gives a scanner's automatic Enter key a target that takes no
        /// action.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        private readonly DelegateCommand _cancelExtraProcessCommand;

        #endregion

        [ImportingConstructor]
        public StorageCabinetExtraProcessViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;

            _manageNotesCommand = new DelegateCommand(ManageNotes);
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            // Cancel depends on Model.IsStart, which changes when a record is loaded, so
            // StartExtraProcess and EndExtraProcess refresh its enabled state by hand.
            _cancelExtraProcessCommand = new DelegateCommand(CancelExtraProcess, CanCancelExtraProcess);

            Validator = new StorageCabinetExtraProcessValidator();
        }

        #region Commands & Handlers

        public ICommand SuppressScanAutoEnter { get { return _suppressScanAutoEnter; } }

        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }

        public ICommand CancelExtraProcessCommand
        {
            get { return _cancelExtraProcessCommand; }
        }

        #endregion


        #region DTO Methods

        public Boolean IsStart
        {
            get { return Model.IsStart; }
        }

        /// <summary>
        /// A null IsPass shows neither pass nor fail; true shows pass only and false shows fail
        /// only.
        /// </summary>
        public Boolean IsDisplayPass
        {
            get { return IsPass == null ? false : (Boolean)IsPass; }
        }

        public Boolean IsDisplayFail
        {
            get { return IsPass == null ? false : !(Boolean)IsPass; }
        }

        public String CabinetName
        {
            get { return Model.CabinetName; }
            set
            {
                if (Model.CabinetName != value)
                {
                    Model.CabinetName = value;
                    RaisePropertyChanged(() => CabinetName);
                }
            }
        }

        public String LotBatchNumber
        {
            get { return Model.LotBatchNumber; }
            set
            {
                if (Model.LotBatchNumber != value)
                {
                    Model.LotBatchNumber = value;
                    RaisePropertyChanged(() => LotBatchNumber);
                }
            }
        }

        public Guid? StorageCabinetNoteId
        {
            get { return Model.StorageCabinetNoteId; }
            set
            {
                if (Model.StorageCabinetNoteId != value)
                {
                    Model.StorageCabinetNoteId = value;
                    RaisePropertyChanged(() => StorageCabinetNoteId);
                }
            }
        }

        public Guid ExtraProcessActionId
        {
            get { return Model.ExtraProcessActionId; }
            set
            {
                if (Model.ExtraProcessActionId != value)
                {
                    Model.ExtraProcessActionId = value;
                    RaisePropertyChanged(() => ExtraProcessActionId);
                }
            }
        }

        public Boolean? IsPass
        {
            get { return Model.IsPass; }
            set
            {
                if (Model.IsPass != value)
                {
                    Model.IsPass = value;
                    RaisePropertyChanged(() => IsPass);
                    // The two display flags are computed from IsPass and have no setters, so their
                    // changes are raised here.
                    RaisePropertyChanged(() => IsDisplayPass);
                    RaisePropertyChanged(() => IsDisplayFail);
                }
            }
        }

        public String ExtraProcessName
        {
            get { return Model.ExtraProcessActionName; }
            set
            {
                if (Model.ExtraProcessActionName != value)
                {
                    Model.ExtraProcessActionName = value;
                    RaisePropertyChanged(() => ExtraProcessName);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> StorageCabinetNotes
        {
            get { return _storageCabinetNotes; }
            set
            {
                if (_storageCabinetNotes != value)
                {
                    _storageCabinetNotes = value;
                    RaisePropertyChanged(() => StorageCabinetNotes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ExtraProcessActions
        {
            get { return _extraProcessActions; }
            set
            {
                if (_extraProcessActions != value)
                {
                    _extraProcessActions = value;
                    RaisePropertyChanged(() => ExtraProcessActions);
                }
            }
        }

        #endregion

        #region Handlers

        private void ManageNotes()
        {
            _managedNotes = true;
            NavigateToView("PopupRegion", "StorageCabinetNoteManagementView");
        }

        /// <summary>
        /// Cancelling applies only at the end stage, so a record with IsStart true can't be
        /// cancelled.
        /// </summary>
        private Boolean CanCancelExtraProcess()
        {
            return !IsStart;
        }

        /// <summary>
        /// Marks the record cancelled and clears the result before saving. This Save() is the
        /// parameterless one, not the private Save(onSaved) below. DispatchSaveRequest picks the
        /// cancel wording when IsCancel is set and resets the flag if the user declines.
        /// </summary>
        private void CancelExtraProcess()
        {
            Model.IsCancel = true;
            IsPass = null;
            Save();
        }

        private void DoNothing()
        {
            // do nothing, just stop auto enter going through anywhere
        }

        /// <summary>
        /// Start stage: fills in a default action if none is set, refreshes whether cancel is
        /// allowed, then checks for a failed process before the callback runs.
        /// </summary>
        public void StartExtraProcess(Action callback)
        {
            Title = "Extra Process - Start Process";
            CheckDefaultAction();
            _cancelExtraProcessCommand.RaiseCanExecuteChanged();
            ExtraProcessFailedCheck(callback);
        }

        /// <summary>
        /// End stage: no default action and no rerun offer. The callback runs at once and error
        /// reporting is turned off only after it.
        /// </summary>
        public void EndExtraProcess(Action callback)
        {
            Title = "Extra Process - End Process";
            _cancelExtraProcessCommand.RaiseCanExecuteChanged();
            callback.Invoke();
            IsErrorReportingDisabled = true;
        }

        /// <summary>
        /// Called both after the record loads and after the action lookup arrives, so the default
        /// is applied by whichever comes second; the null guard covers the one that comes first. It
        /// fills only an empty action on a start record and never replaces an action already
        /// chosen.
        /// </summary>
        public void CheckDefaultAction()
        {
            // check defaults used (not set by return from lookup select)
            if (Model == null || ExtraProcessActions == null) { return; }

            if (Model.IsStart && Model.ExtraProcessActionId == Guid.Empty)
            {
                var process = ExtraProcessActions.FirstOrDefault(pi => pi.IsDefault);
                if (process != null)
                {
                    ExtraProcessActionId = process.Id;
                }
            }
        }

        /// <summary>
        /// Runs only when the cabinet's status is StorageCabinetExtraProcessFail. Yes sets the
        /// action to the last failed process id. Either answer then invokes the callback and
        /// disables error reporting, as the other branch does. The message is a heading line, a
        /// blank line, the failed process type, a blank line and the question.
        /// </summary>
        private void ExtraProcessFailedCheck(Action passedCallback)
        {
            if (Model.Status == TrackedEntityStatusEnum.StorageCabinetExtraProcessFail)
            {
                StringBuilder message = new StringBuilder();

                message.AppendFormat("The cabinet previously failed extra process:{0}{0}", Environment.NewLine);
                message.AppendFormat("{0}{1}{1}", Model.LastFailedProcessType, Environment.NewLine);
                message.Append("Would you like to rerun it?");

                RaiseConfirmInteractionRequest("Last Extra Process Failed", message.ToString(), (confirmed) =>
                    {
                        if (confirmed)
                        {
                            ExtraProcessActionId = Model.LastFailedExtraProcessId.Value;
                        }

                        passedCallback.Invoke();
                        IsErrorReportingDisabled = true;
                    });
            }
            else
            {
                passedCallback.Invoke();
                IsErrorReportingDisabled = true;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// A new model starts at the start stage; the edit path replaces it with the fetched
        /// record.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new StorageCabinetExtraProcessDTO()
            {
                IsStart = true,
            };
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // The flag is cleared before reloading so a later return from some other view doesn't
            // reload the notes again.
            if (_managedNotes)
            {
                _managedNotes = false;
                InitStorageCabinetNoteLookUp();
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Built before the base call so Model is non-null during navigation until a fetched
            // record replaces it.
            CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The lock and the fetch are sent one after the other without waiting for the lock
            // reply. If locking fails, the user sees the reason and is sent back.
            LockStorageCabinet(id);

            _storageCabinetId = id;

            DataService.DispatchRequest<GetStorageCabinetExtraProcessRequest, StorageCabinetExtraProcessResponse>(new GetStorageCabinetExtraProcessRequest { EntityId = id }, response =>
            {
                Model = response.Entity;

                if (response.Entity.IsStart)
                {
                    StartExtraProcess(callback);
                }
                else
                {
                    EndExtraProcess(callback);
                }
            });
        }

        private void LockStorageCabinet(Guid storageCabinetId)
        {
            DataService.DispatchRequest<LockStorageCabinetRequest, LockUnlockResponse>(new LockStorageCabinetRequest { StorageCabinetId = storageCabinetId }, result =>
            {
                if (!result.IsSuccess)
                {
                    RaiseNotificationRequest("Cabinet Already Locked", result.FailureReason);
                    GoBack();
                }
            });
        }

        private void UnlockStorageCabinet()
        {
            DataService.DispatchRequest<UnlockStorageCabinetRequest, LockUnlockResponse>(new UnlockStorageCabinetRequest { StorageCabinetId = _storageCabinetId });
        }

        /// <summary>
        /// Saving needs an action selected (a non-empty id) and the add/edit permission.
        /// </summary>
        public override Boolean CanSave()
        {
            return Model.ExtraProcessActionId != Guid.Empty && AuthorizationService.HasPermission(GetSavePermission());
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.StorageCabinetExtraProcessAddEdit;
        }

        /// <summary>
        /// The wording is "start" if IsStart is set, else "cancel" if IsCancel is set, else "end";
        /// when both flags are set, "start" is used. Declining resets IsCancel so a later save of
        /// the same record isn't treated as a cancel.
        /// </summary>
        protected override void DispatchSaveRequest(Action<StorageCabinetExtraProcessDTO> onSaved)
        {
            string question = "Are you sure you want to end this extra Machine Process?"; // "end"

            if (Model.IsStart)
            {
                question = "Are you sure you want to start this extra Machine Process?"; // "start"
            }
            else if (Model.IsCancel)
            {
                question = "Are you sure you want to cancel this extra Machine Process?"; // "cancel"
            }
            
            RaiseConfirmInteractionRequest("Extra Process", question, (confirmed) =>
            {
                if (confirmed)
                {
                    Save(onSaved);
                }
                else
                {
                    Model.IsCancel = false;
                }
            });
        }

        private void Save(Action<StorageCabinetExtraProcessDTO> onSaved)
        {
            // Once the reply arrives, the saved entity is handed to onSaved, then
            // StorageCabinetLoadUpdatedEvent is published with no payload so subscribers such as
            // the cabinet list reload.
            DataService.DispatchRequest<SaveStorageCabinetExtraProcessRequest, StorageCabinetExtraProcessResponse>(new SaveStorageCabinetExtraProcessRequest { Entity = Model }, response =>
            {
                onSaved.Invoke(response.Entity);
                EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
            });
        }

        protected override void OnViewDeactivated()
        {
            // The unlock reads _storageCabinetId, so it must run before the id is cleared or an
            // empty id would be sent.
            UnlockStorageCabinet();
            base.OnViewDeactivated();
            _storageCabinetId = Guid.Empty;
        }

        #endregion

        #region Overrides - MVA

        /// <summary>
        /// Replaces the action list and then reapplies the default, since the lookup can arrive
        /// after the record.
        /// </summary>
        private void PopulateExtraProcesses(IList<LookupHeaderDTO> list)
        {
            ExtraProcessActions = new ObservableCollection<LookupHeaderDTO>(list);
            CheckDefaultAction();
        }

        private void PopulateStorageCabinetNotes(IList<ForeignKeyItem> list)
        {
            // The property is set so the change is raised here; when editing, the helper
            // adds the current note if it is missing and raises the change.
            StorageCabinetNotes = new ObservableCollection<ForeignKeyItem>(list);
            // Only in edit mode does the record's current note need to be present in the list.
            if (IsEditing)
            {
                StorageCabinetNotes.AddMachineNoteIfNotInList(Model.StorageCabinetNoteId, () => { RaisePropertyChanged(() => StorageCabinetNotes); });
            }
        }
        #endregion
    }
}
