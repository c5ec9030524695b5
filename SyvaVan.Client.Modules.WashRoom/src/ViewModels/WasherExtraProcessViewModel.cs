/*
 * Drives the screen that starts, ends or cancels an extra process on a single washer. Navigating
 * with a washer id locks that washer and fetches its process record. The server's IsStart flag
 * then sets start or end mode, the title, whether cancel is enabled and whether a cycle printout
 * is asked for. The action and note lookups load apart from the record, so the default action is
 * applied by whichever of the two arrives last. Every save passes a confirmation prompt and then
 * publishes a washer load update; deactivation unlocks the washer by its stored id and drops the
 * media subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Starts, ends or cancels an extra process on one washer (opened from SelectWasherView with
    /// the washer's id), keeping the washer locked while the view is open. Ending a process sets
    /// its cycle number and may need the cycle printout.
    /// </summary>
    [Export(typeof(IWasherExtraProcessViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WasherExtraProcessViewModel : AddEditRecordViewModel<WasherExtraProcessDTO>, IWasherExtraProcessViewModel
    {
        /// <summary>
        /// Source of the extra process actions and washer notes that InitViewData loads.
        /// </summary>
        private readonly ILookupsDataService _lookupDataService;
        private readonly DelegateCommand _manageNotesCommand;
        private readonly DelegateCommand _cancelExtraProcessCommand;
        private readonly DelegateCommand _cycleDecreaseCommand;
        private readonly DelegateCommand _cycleIncreaseCommand;
        private readonly DelegateCommand _addPrintoutImageCommand;

        private ObservableCollection<ForeignKeyItem> _washerNotes;
        private ObservableCollection<LookupHeaderDTO> _extraProcessActions;
        /// <summary>
        /// Set only when the note management popup opens, so a return from the media popup does not
        /// reload the notes.
        /// </summary>
        private bool _managedNotes;
        /// <summary>
        /// Kept from navigation so OnViewDeactivated can unlock the same washer; it is Guid.Empty
        /// again after deactivation.
        /// </summary>
        private Guid _washerId;

        [ImportingConstructor]
        public WasherExtraProcessViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;

            _manageNotesCommand = new DelegateCommand(ManageNotes);
            // Its can-execute depends on IsStart, so it is queried again once the server model
            // arrives.
            _cancelExtraProcessCommand = new DelegateCommand(CancelExtraProcess, CanCancelExtraProcess);
            _cycleDecreaseCommand = new DelegateCommand(CycleNumberDecreased);
            _cycleIncreaseCommand = new DelegateCommand(CycleNumberIncreased);
            _addPrintoutImageCommand = new DelegateCommand(AddImage);

            Validator = new WasherExtraProcessValidator();
        }

        #region Commands

        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }

        public ICommand CancelExtraProcessCommand
        {
            get { return _cancelExtraProcessCommand; }
        }

        public ICommand CycleDecreaseCommand
        {
            get { return _cycleDecreaseCommand; }
        }

        public ICommand CycleIncreaseCommand
        {
            get { return _cycleIncreaseCommand; }
        }

        public ICommand AddPrintoutImageCommand
        {
            get { return _addPrintoutImageCommand; }
        }

        #endregion

        #region Properties

        public bool IsStart
        {
            get { return Model.IsStart; }
        }

        public string WasherName
        {
            get { return Model.WasherName; }
        }

        public int CycleNo
        {
            get { return Model.CycleNo; }
        }

        public bool IsAddTicketPrintoutVisible
        {
            // True only in end mode when the model flags the cycle image as required; the change
            // is raised after the server model loads, since only then are both flags known.
            get { return !IsStart && Model != null && Model.CycleImageRequired; }
        }

        public Guid ExtraProcessActionId
        {
            get { return Model.ExtraProcessActionId; }
            // CheckDefaultAction and the failed-process rerun both set the action through this
            // setter, so the view's selection follows them.
            set
            {
                if (Model.ExtraProcessActionId != value)
                {
                    Model.ExtraProcessActionId = value;
                    RaisePropertyChanged(() => ExtraProcessActionId);
                }
            }
        }

        public Guid? WasherNoteId
        {
            get { return Model.WasherNoteId; }
            set
            {
                if (Model.WasherNoteId != value)
                {
                    Model.WasherNoteId = value;
                    RaisePropertyChanged(() => WasherNoteId);
                }
            }
        }

        public string LotBatchNumber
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

        public bool? IsPass
        {
            get { return Model.IsPass; }
            set
            {
                if (Model.IsPass != value)
                {
                    Model.IsPass = value;
                    RaisePropertyChanged(() => IsPass);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> WasherNotes
        {
            get { return _washerNotes; }
            set
            {
                if (_washerNotes != value)
                {
                    _washerNotes = value;
                    RaisePropertyChanged(() => WasherNotes);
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
            // The notes are reloaded on return from the popup.
            _managedNotes = true;
            NavigateToView(RegionNames.PopupRegion, ViewNames.WasherNoteManagementView);
        }

        /// <summary>
        /// A cancel is offered only while ending a process, to holders of the cancel permission.
        /// </summary>
        private bool CanCancelExtraProcess()
        {
            return !IsStart && AuthorizationService.HasPermission(PermissionEnum.Eprocess_Add_Cancel);
        }

        private void CancelExtraProcess()
        {
            // A cancelled process records neither pass nor fail.
            Model.IsCancel = true;
            IsPass = null;
            // Save leads into DispatchSaveRequest with IsCancel set, which skips the printout
            // demand and asks the cancel question; a declined prompt resets IsCancel.
            Save();
        }

        private void CycleNumberIncreased()
        {
            // The number changes by one on the model itself; raising CycleNo makes the view read
            // it again, as the property has no setter.
            Model.CycleNo += 1;
            RaisePropertyChanged(() => CycleNo);
        }

        private void CycleNumberDecreased()
        {
            Model.CycleNo -= 1;
            RaisePropertyChanged(() => CycleNo);
        }

        /// <summary>
        /// An image already attached is replaced only once the operator agrees.
        /// </summary>
        private void AddImage()
        {
            if (Model.CycleImage != null)
            {
                // The file popup opens only on a yes; a no keeps the current image.
                RaiseConfirmInteractionRequest("Image Already Assigned", "Do you want to replace the already added image with a new one?", confirmed =>
                {
                    if (confirmed)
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

        private void AddMedia()
        {
            // The popup is told it was opened for an extra process and which files it may offer,
            // as a file dialog filter of a label and patterns separated by '|'.
            var query = new UriQuery
            {
                { "FromFunction", MediaSourceEnum.ExtraProcess.ToString() },
                { "AllowedDocumentTypes", "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.pro)|*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.ppt;*.pptx;*.pro" }
            };
            // The chosen file comes back through the MediaFileDTO event handled by
            // OnMediaFileAdded, which is subscribed only while this view is active.
            NavigateToView(RegionNames.PopupRegion, ViewNames.MediaAddFileView, query);
        }

        /// <summary>
        /// A null file means nothing was chosen; any image already attached is kept.
        /// </summary>
        private void OnMediaFileAdded(MediaFileDTO file)
        {
            if (file == null)
            {
                return;
            }

            // Any earlier image is replaced; IsImageResized is carried over as IsResized.
            Model.CycleImage = new CycleImageDTO
            {
                FileType = file.FileType,
                FileStream = file.FileStream,
                FileName = file.FileName,
                Note = file.Note,
                IsResized = file.IsImageResized
            };
        }

        /// <summary>
        /// A washer whose last extra process failed offers to rerun that process.
        /// </summary>
        private void ExtraProcessFailedCheck(Action callback)
        {
            // Both checks are needed: the flag alone gives no action id to preselect.
            if (Model.IsLastProcessFailed && Model.LastFailedExtraProcessId.HasValue)
            {
                var message = new StringBuilder();
                // The prompt reads the header line and a blank line, then the failed process type
                // and a blank line, then the rerun question.
                message.AppendFormat("The washer previously failed extra process:{0}{0}", Environment.NewLine);
                message.AppendFormat("{0}{1}{1}", Model.LastFailedProcessType, Environment.NewLine);
                message.Append("Would you like to rerun it?");

                RaiseConfirmInteractionRequest("Last Extra Process Failed", message.ToString(), confirmed =>
                {
                    if (confirmed)
                    {
                        // Preselects the failed action and replaces any default that
                        // CheckDefaultAction chose earlier in the same response.
                        ExtraProcessActionId = Model.LastFailedExtraProcessId.Value;
                    }

                    // The navigation callback runs whatever the answer, so the view opens either
                    // way.
                    callback();
                });
            }
            else
            {
                callback();
            }
        }

        private void CheckDefaultAction()
        {
            // Leaves the choice alone unless the model and the action list are both present, the
            // screen is in start mode and no action is set yet; this keeps an action list that
            // arrives late from overwriting a rerun choice.
            if (Model == null || ExtraProcessActions == null || !Model.IsStart || Model.ExtraProcessActionId != Guid.Empty)
            {
                return;
            }

            // The first action flagged IsDefault wins; if none is flagged the action stays
            // Guid.Empty and CanSave stays false.
            var process = ExtraProcessActions.FirstOrDefault(a => a.IsDefault);
            if (process != null)
            {
                ExtraProcessActionId = process.Id;
            }
        }

        #endregion

        #region Overrides

        protected override void CreateDefaultModel()
        {
            // IsStart is true by default until the server's record replaces this model.
            Model = new WasherExtraProcessDTO { IsStart = true };
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The action list handler also applies the default action, because the washer record
            // may already have loaded.
            AddAsyncInitAction(callback => _lookupDataService.GetAllWasherExtraProcessActions(callback, false), PopulateExtraProcesses);
            InitWasherNoteLookUp();
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // The flag is cleared before the reload, so the next return from any popup does not
            // reload again.
            if (_managedNotes)
            {
                _managedNotes = false;
                InitWasherNoteLookUp();
            }
        }

        /// <summary>
        /// The washer is locked first; if another session holds it the user is told and sent back.
        /// The server's model then says whether a process starts or ends.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Stored at once, before any reply, so deactivation can unlock this washer even if the
            // replies have not come back.
            _washerId = id;

            // The record fetch below does not wait for this reply; on a failed lock the user sees
            // the reason and is sent back.
            DataService.DispatchRequest<LockWasherRequest, LockUnlockResponse>(new LockWasherRequest { WasherId = id }, result =>
            {
                if (!result.IsSuccess)
                {
                    RaiseNotificationRequest("Washer Already Locked", result.FailureReason);
                    GoBack();
                }
            });

            DataService.DispatchRequest<GetWasherExtraProcessRequest, WasherExtraProcessResponse>(new GetWasherExtraProcessRequest { EntityId = id }, response =>
            {
                Model = response.Entity;
                Title = Model.IsStart ? "Extra Process - Start Process" : "Extra Process - End Process";
                CheckDefaultAction();
                // Cancel availability and printout visibility depend on IsStart and
                // CycleImageRequired, which are known only now.
                _cancelExtraProcessCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsAddTicketPrintoutVisible);

                // Only start mode checks for a failed last process; end mode completes navigation
                // at once.
                if (Model.IsStart)
                {
                    ExtraProcessFailedCheck(callback);
                }
                else
                {
                    callback();
                }
            });
        }

        public override bool CanSave()
        {
            // No save until an action is chosen, and only with the permission given by
            // GetSavePermission.
            return Model.ExtraProcessActionId != Guid.Empty && AuthorizationService.HasPermission(GetSavePermission());
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Eprocess_Add_Add;
        }

        /// <summary>
        /// Ending a process that needs the cycle printout, with none attached, asks why none can be
        /// added (kept as a placeholder image); any other save asks for confirmation.
        /// </summary>
        protected override void DispatchSaveRequest(Action<WasherExtraProcessDTO> onSaved)
        {
            // Applies only to an ordinary end. Start and cancel skip it, and so does an end whose
            // printout is not required or is already attached.
            if (!Model.IsStart && !Model.IsCancel && IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                var message = string.Format("Are you sure you wish to end this extra Machine Process?{0}{0}" +
                                            "If so, as no printout image or document has been added please either{0}" +
                                            "- CANCEL this prompt and add a file{0} - or confirm why one cannot be added.",
                                            Environment.NewLine);

                // A reason of up to 250 characters is required; if the prompt is declined nothing
                // is saved, so the operator can attach a file and save again.
                RaiseQuickTextRequest("Ticket printout image", new QuickTextDTO
                {
                    UserPrompt = message,
                    MaxQuickTextLength = 250,
                    QuickText = string.Empty,
                    IsTextOptional = false
                }, (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        // The placeholder with NoImage set counts as the printout, so a later save
                        // finds CycleImage set and gets the plain confirmation.
                        Model.CycleImage = new CycleImageDTO { Note = content.QuickText, NoImage = true };
                        SaveExtraProcess(onSaved);
                    }
                });
                return;
            }

            // Ending is the default question; start mode takes priority over the cancel flag.
            var question = "Are you sure you want to end this extra Machine Process?";
            if (Model.IsStart)
            {
                question = "Are you sure you want to start this extra Machine Process?";
            }
            else if (Model.IsCancel)
            {
                question = "Are you sure you want to cancel this extra Machine Process?";
            }

            RaiseConfirmInteractionRequest("Extra Process", question, confirmed =>
            {
                if (confirmed)
                {
                    SaveExtraProcess(onSaved);
                }
                else
                {
                    // Clears a cancel flag set by CancelExtraProcess, so a later save is not sent
                    // as a cancel.
                    Model.IsCancel = false;
                }
            });
        }

        private void SaveExtraProcess(Action<WasherExtraProcessDTO> onSaved)
        {
            DataService.DispatchRequest<SaveWasherExtraProcessRequest, WasherExtraProcessResponse>(new SaveWasherExtraProcessRequest { Entity = Model }, response =>
            {
                // The server's returned entity goes back to the base save flow; the event is then
                // published with a null payload.
                onSaved(response.Entity);
                // The washers board reloads to show the new status.
                EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Publish(null);
            });
        }

        protected override void OnViewActivated()
        {
            // Subscribed only while active, so files added for other screens are not taken as this
            // printout.
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Subscribe(OnMediaFileAdded);
            base.OnViewActivated();
        }

        /// <summary>
        /// The washer is unlocked on every deactivation; the id is cleared afterwards.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Sent before the id is cleared below; the reply is not handled.
            DataService.DispatchRequest<UnlockWasherRequest, LockUnlockResponse>(new UnlockWasherRequest { WasherId = _washerId });
            base.OnViewDeactivated();
            _washerId = Guid.Empty;
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Unsubscribe(OnMediaFileAdded);
        }

        #endregion

        #region Lookups

        private void InitWasherNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllWasherNotes(callback, false), PopulateWasherNotes);
        }

        /// <summary>
        /// The whole collection is replaced, raising one change, and the default action is applied
        /// here too in case the record loaded first.
        /// </summary>
        private void PopulateExtraProcesses(IList<LookupHeaderDTO> list)
        {
            ExtraProcessActions = new ObservableCollection<LookupHeaderDTO>(list);
            CheckDefaultAction();
        }

        private void PopulateWasherNotes(IList<ForeignKeyItem> list)
        {
            WasherNotes = new ObservableCollection<ForeignKeyItem>(list);
            // In edit mode the model's current note id is passed on, with a callback that raises
            // WasherNotes again.
            if (IsEditing)
            {
                WasherNotes.AddMachineNoteIfNotInList(Model.WasherNoteId, () => RaisePropertyChanged(() => WasherNotes));
            }
        }

        #endregion
    }
}
