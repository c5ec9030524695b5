/*
 * Drives the screen that starts or ends an extra process on an autoclave. Opening a record locks
 * the autoclave, loads the entity, and follows the start path or the end path depending on its
 * IsStart flag. When ending against a machine that has an external reference and a subscribed
 * external system, the code asks that system for the machine's state, links or unlinks the
 * external cycle, and reconciles cycle numbers through a chain of prompts that hand a callback
 * along. Saving confirms with the user, may demand a printout image or a reason, releases the
 * external cycle when needed, then saves and publishes a load update. External state lives in
 * shared fields that are cleared on each navigation, and the lock is released when the view
 * deactivates.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Common;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.External;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.Responses.External;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.External;
using SyvaVan.Common.Validation.Autoclave;
using Environment = System.Environment;
using SyvaVan.Client.Infrastructure.Extensions;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IAutoclaveExtraProcessViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class AutoclaveExtraProcessViewModel : AddEditRecordViewModel<AutoclaveExtraProcessDTO>, IAutoclaveExtraProcessViewModel
    {
        /// <summary>
        /// Notes shown for selection. This list is also searched by CreateNoteForIPR to turn the
        /// chosen note id into text sent with an external release.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _autoclaveNotes;
        private ObservableCollection<LookupHeaderDTO> _extraProcessActions;
        private readonly ILookupsDataService _lookupDataService;
        /// <summary>
        /// Set when the notes popup is opened, so that returning from it reloads the note lookup
        /// once and then clears the flag.
        /// </summary>
        private bool _managedNotes;
        /// <summary>
        /// Id of the autoclave being edited. The unlock request and the cycle-number lookup in
        /// CheckCycleNumberInSync read it, and deactivation resets it to Guid.Empty.
        /// </summary>
        private Guid _autoclaveId;

        private readonly DelegateCommand _manageNotesCommand;
        /// <summary>
        /// Bound to a command whose action does nothing, so a scanner's trailing ENTER is absorbed
        /// rather than triggering another command.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        private readonly DelegateCommand _cancelExtraProcessCommand;
        private readonly DelegateCommand _cycleIncreaseCommand;
        private readonly DelegateCommand _cycleDecreaseCommand;
        private readonly DelegateCommand _removeExternalLinkCommand;
        private readonly DelegateCommand _addPrintoutImageCommand;

        #region External Variables

        /// <summary>
        /// Turns on the Ipr-specific detail panel. Its setter refreshes every external display
        /// property through UpdateExternalDisplayDetails.
        /// </summary>
        private bool _showIPRDetails;
        private bool _showExternalDetails;
        /// <summary>
        /// Becomes true only after CheckExternalMachineDetails finds a subscribed external system.
        /// ShowConnectionIcon requires it.
        /// </summary>
        private bool _siteExternalLinkEnabled;
        private bool _isConnectedExternal;
        private bool _areCycleNumbersInSync;
        /// <summary>
        /// Set by CheckCycleNumberInSync. The cycle-number icon stays hidden until a sync
        /// comparison has been made.
        /// </summary>
        private bool _cycleSyncChecked;
        private int _externalCycleNumber;
        /// <summary>
        /// Local cycle number that the external system reports as already linked to its running
        /// cycle. It is only used in the "still running" message.
        /// </summary>
        private int _linkedHESSDACycleNumber;
        private IprMachineStatusDTO _iprMachineStatusResult;
        private IprMachineCycleStatusDTO _iprMachineCycleStatusResult;
        private SteelcoMachineStatusDTO _steelcoMachineStatusResult;
        /// <summary>
        /// Current link between the local cycle and an external cycle. Null means there is no link.
        /// ResetExternalData sets it to a fresh empty DTO instead of null, and the machine-check
        /// response overwrites it.
        /// </summary>
        private CycleExternalDetailDTO _externalCycleLinkDetails;
        /// <summary>
        /// Display name of the external system, either "IPR" or "Steelco", set in
        /// GetExternalMachineLoadDetails. It is used to build every prompt title and message.
        /// </summary>
        private string _externalSystemName;
        private string _externalMachineStatusLabel;
        private string _externalMachineResultLabel;
        /// <summary>
        /// Set by the operator check. ReleaseCycleInExternalSystem only sends a release when this
        /// is true.
        /// </summary>
        private bool _operatorCanReleaseExternally;
        private IprOperatorStatusDTO _iprOperatorStatusResult;
        private string _operatorPassword;
        /// <summary>
        /// Per-chamber release rows sent with the external release. SetDefaultReleaseProfile fills
        /// them from the cycle's chambers.
        /// </summary>
        private ObservableCollection<IprUpdateCycleChamberDTO> _chambers;
        /// <summary>
        /// Release profiles for the chamber pickers. GetExternalProfileList adds a blank entry with
        /// Guid.Empty to this list.
        /// </summary>
        private ObservableCollection<IprForeignKeyItem> _profiles;
        #endregion

        #region Constructor

        /// <summary>
        /// MEF builds this view model with the lookup service. Every command is created here, and
        /// two of them get can-execute predicates that are refreshed later through
        /// RaiseCanExecuteChanged.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveExtraProcessViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;
            _manageNotesCommand = new DelegateCommand(ManageNotes);
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            _cancelExtraProcessCommand = new DelegateCommand(CancelExtraProcess, CanCancelExtraProcess);
            _cycleIncreaseCommand = new DelegateCommand(CycleNumberIncreased);
            _cycleDecreaseCommand = new DelegateCommand(CycleNumberDecreased);
            _removeExternalLinkCommand = new DelegateCommand(RemoveExternalLink, CanRemoveExternalLink);
            _addPrintoutImageCommand = new DelegateCommand(AddImage, CanAddImage);

            // The validator assigned here applies to the model the base add/edit class edits.
            Validator = new AutoclaveExtraProcessValidator();
        }

        #endregion

        #region Commands

        public ICommand SuppressScanAutoEnter => _suppressScanAutoEnter;
        public ICommand ManageNotesCommand => _manageNotesCommand;
        public ICommand CancelExtraProcessCommand => _cancelExtraProcessCommand;
        public ICommand CycleDecreaseCommand => _cycleDecreaseCommand;
        public ICommand CycleIncreaseCommand => _cycleIncreaseCommand;
        public ICommand RemoveExternalLinkCommand => _removeExternalLinkCommand;
        public ICommand AddPrintoutImageCommand => _addPrintoutImageCommand;

        #endregion

        #region Properties

        public bool IsStart => Model.IsStart;
        /// <summary>
        /// True when the Extra_Process_CycleNo_ReadOnly setting is off. It is the negation of that
        /// setting, not the setting itself.
        /// </summary>
        public bool IsCycleReadOnly => !SettingService.GetBooleanSetting(SettingEnum.Extra_Process_CycleNo_ReadOnly);
        public int MaxCycleNumber => Constants.MaxCycleNumber;

        /// <summary>
        /// True only when cycle numbers are set read-only and the workstation is a touch screen.
        /// </summary>
        public bool IsTouchScreenCycleReadOnly
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.Extra_Process_CycleNo_ReadOnly) &&
                    AuthorizationService.WorkstationIsTouchScreen;
            }
        }

        /// <summary>
        /// IsPass is tri-state, so both display flags are false while no result is chosen. For
        /// example, null gives false for both, and false gives IsDisplayFail only.
        /// </summary>
        public bool IsDisplayPass => IsPass.HasValue && IsPass.Value;

        public bool IsDisplayFail => IsPass.HasValue && IsPass.Value == false;

        public string AutoclaveName
        {
            get => Model.AutoclaveName;
            set
            {
                if (Model.AutoclaveName != value)
                {
                    Model.AutoclaveName = value;
                    RaisePropertyChanged(() => AutoclaveName);
                }
            }
        }

        /// <summary>
        /// Setter raises a change only when the value differs. The increase and decrease commands
        /// write the model directly and raise the change themselves.
        /// </summary>
        public int CycleNo
        {
            get => Model.CycleNo;
            set
            {
                if (Model.CycleNo != value)
                {
                    Model.CycleNo = value;
                    RaisePropertyChanged(() => CycleNo);
                }
            }
        }

        public string LotBatchNumber
        {
            get => Model.LotBatchNumber;
            set
            {
                if (Model.LotBatchNumber != value)
                {
                    Model.LotBatchNumber = value;
                    RaisePropertyChanged(() => LotBatchNumber);
                }
            }
        }

        public Guid? AutoclaveNoteId
        {
            get => Model.AutoclaveNoteId;
            set
            {
                if (Model.AutoclaveNoteId != value)
                {
                    Model.AutoclaveNoteId = value;
                    RaisePropertyChanged(() => AutoclaveNoteId);
                }
            }
        }

        public Guid ExtraProcessActionId
        {
            get => Model.ExtraProcessActionId;
            set
            {
                if (Model.ExtraProcessActionId != value)
                {
                    Model.ExtraProcessActionId = value;
                    RaisePropertyChanged(() => ExtraProcessActionId);
                }
            }
        }

        /// <summary>
        /// The display flags derive from IsPass, so the setter raises them too, keeping the pass
        /// and fail indicators in step.
        /// </summary>
        public bool? IsPass
        {
            get => Model.IsPass;
            set
            {
                if (Model.IsPass != value)
                {
                    Model.IsPass = value;
                    RaisePropertyChanged(() => IsPass);
                    RaisePropertyChanged(() => IsDisplayPass);
                    RaisePropertyChanged(() => IsDisplayFail);
                }
            }
        }

        public string ExtraProcessName
        {
            get => Model.ExtraProcessActionName;
            set
            {
                if (Model.ExtraProcessActionName != value)
                {
                    Model.ExtraProcessActionName = value;
                    RaisePropertyChanged(() => ExtraProcessName);
                }
            }
        }

        /// <summary>
        /// Picks the first available source: the cycle status first, then the machine status, then
        /// the Steelco result mapped to "Running" or "Stopped". It returns an empty string when
        /// nothing was loaded.
        /// </summary>
        public string ExternalMachineStatus
        {
            get
            {
                if (_iprMachineCycleStatusResult != null)
                    return _iprMachineCycleStatusResult.Status;

                if (_iprMachineStatusResult != null)
                    return _iprMachineStatusResult.Status;

                if (_steelcoMachineStatusResult != null)
                    return _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillRunning
                        ? "Running"
                        : "Stopped";

                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the cycle status result, or else the Steelco result enum's name. The Ipr machine
        /// status alone gives no result.
        /// </summary>
        public string ExternalResult
        {
            get
            {
                if (_iprMachineCycleStatusResult != null)
                    return _iprMachineCycleStatusResult.Result;

                if (_steelcoMachineStatusResult != null)
                    return _steelcoMachineStatusResult.ResultEnum.ToString();

                return string.Empty;
            }
        }

        /// <summary>
        /// Joins the profile name of each chamber in the current external cycle. For example, two
        /// chambers with profiles A and B give "A, B".
        /// </summary>
        public string ProfilesUsed
        {
            get
            {
                if (_iprMachineCycleStatusResult == null) return string.Empty;

                return string.Join(", ", _iprMachineCycleStatusResult.Chambers.Select(c => c.ProfileName));
            }
        }

        /// <summary>
        /// The setter does not compare values. It always triggers the full external display
        /// refresh.
        /// </summary>
        public bool ShowIPRDetails
        {
            get => _showIPRDetails;
            set
            {
                _showIPRDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        public bool ShowExternalDetails
        {
            get => _showExternalDetails;
            set
            {
                _showExternalDetails = value;
                UpdateExternalDisplayDetails();
            }
        }

        /// <summary>
        /// True only when ending, with the Ipr details shown, when the machine reports that a
        /// release is required, no release action is recorded for the cycle, and a link exists.
        /// </summary>
        public bool CycleNeedingRelease
        {
            get
            {
                return Model != null
                    && Model.IsStart == false
                    && ShowIPRDetails && _iprMachineStatusResult != null
                    && _iprMachineStatusResult.IsReleaseRequired
                    && _iprMachineCycleStatusResult.ReleaseAction == null
                    && _externalCycleLinkDetails != null;
            }
        }

        /// <summary>
        /// A password is asked for only when a release is pending and the loaded operator record
        /// says one is required.
        /// </summary>
        public bool OperatorPasswordRequired
        {
            get
            {
                return CycleNeedingRelease
                    && _iprOperatorStatusResult != null
                    && _iprOperatorStatusResult.IsPasswordRequired;
            }
        }

        public string OperatorPassword
        {
            get => _operatorPassword;
            set
            {
                _operatorPassword = value;
                RaisePropertyChanged(() => OperatorPassword);
            }
        }

        public string ExternalMachineStatusLabel
        {
            get => _externalMachineStatusLabel;
            set
            {
                _externalMachineStatusLabel = value;
                RaisePropertyChanged(() => ExternalMachineStatusLabel);
            }
        }

        public string ExternalMachineResultLabel
        {
            get => _externalMachineResultLabel;
            set
            {
                _externalMachineResultLabel = value;
                RaisePropertyChanged(() => ExternalMachineResultLabel);
            }
        }

        public ObservableCollection<IprUpdateCycleChamberDTO> Chambers
        {
            get => _chambers;
            set
            {
                _chambers = value;
                RaisePropertyChanged(() => Chambers);
            }
        }

        public ObservableCollection<IprForeignKeyItem> Profiles
        {
            get => _profiles;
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
        /// ShowCycleNumberIcon depends on this flag, so it is raised alongside.
        /// </summary>
        public bool IsConnectedExternal
        {
            get => _isConnectedExternal;
            set
            {
                if (_isConnectedExternal != value)
                {
                    _isConnectedExternal = value;
                    RaisePropertyChanged(() => IsConnectedExternal);
                    RaisePropertyChanged(() => ShowCycleNumberIcon);
                }
            }
        }

        public bool AreCycleNumbersInSync
        {
            get => _areCycleNumbersInSync;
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
        /// The connection icon needs three things: the external details shown, a subscribed site,
        /// and a non-blank external machine reference on the model.
        /// </summary>
        public bool ShowConnectionIcon
        {
            get
            {
                return ShowExternalDetails
                    && _siteExternalLinkEnabled
                    && string.IsNullOrWhiteSpace(Model.ExternalMachineReference) == false;
            }
        }

        /// <summary>
        /// Adds to ShowConnectionIcon the need for a live connection and a completed cycle-number
        /// comparison.
        /// </summary>
        public bool ShowCycleNumberIcon => ShowConnectionIcon && IsConnectedExternal && _cycleSyncChecked;

        public int ExternalCycleNumber
        {
            get => _externalCycleNumber;
            set
            {
                _externalCycleNumber = value;
                RaisePropertyChanged(() => ExternalCycleNumber);
            }
        }

        public ObservableCollection<ForeignKeyItem> AutoclaveNotes
        {
            get => _autoclaveNotes;
            set
            {
                if (_autoclaveNotes != value)
                {
                    _autoclaveNotes = value;
                    RaisePropertyChanged(() => AutoclaveNotes);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> ExtraProcessActions
        {
            get => _extraProcessActions;
            set
            {
                if (_extraProcessActions != value)
                {
                    _extraProcessActions = value;
                    RaisePropertyChanged(() => ExtraProcessActions);
                }
            }
        }

        /// <summary>
        /// Opens the notes popup. The flag makes OnNavigatedBackToView refresh the notes when the
        /// popup closes.
        /// </summary>
        private void ManageNotes()
        {
            _managedNotes = true;
            NavigateToView(RegionNames.PopupRegion, ViewNames.AutoclaveNoteManagementView);
        }

        #endregion

        #region Add Cycle Print-out Image

        /// <summary>
        /// The printout image applies only when ending, and only for models flagged
        /// CycleImageRequired.
        /// </summary>
        public bool IsAddTicketPrintoutVisible => IsStart == false && Model != null && Model.CycleImageRequired;

        private bool CanAddImage() { return true; }

        /// <summary>
        /// When an image is already attached, the user must confirm replacing it before the media
        /// popup opens. Otherwise the popup opens directly.
        /// </summary>
        private void AddImage()
        {
            if (!CanAddImage()) throw new InvalidOperationException();

            if (Model.CycleImage != null)
            {
                RaiseConfirmInteractionRequest("Image Already Assigned", "Do you want to replace the already added image with a new one?", c =>
                {
                    if (c) AddMedia();
                });
            }
            else
                AddMedia();
        }

        private void AddMedia()
        {
            // FromFunction tells the media view which feature asked for it. The second entry is a
            // file-dialog filter in the usual "description|patterns" form.
            var query = new UriQuery
                {
                    { "FromFunction", MediaSourceEnum.ExtraProcess.ToString() },
                    {
                        "AllowedDocumentTypes",
                        "Document Files(*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.pro)|*.Doc;*.Docx;*.PDF;*.txt;*.xls;*.xlsx;*.ppt;*.pptx;*.pro"
                    }
                };
            // The chosen file comes back through the MediaFileDTO event that OnViewActivated
            // subscribes to, not through this call.
            NavigateToView(RegionNames.PopupRegion, ViewNames.MediaAddFileView, query);
        }

        /// <summary>
        /// Handler for the media event. A null file leaves the model unchanged, and any other file
        /// replaces the current CycleImage.
        /// </summary>
        private void OnMediaFileAdded(MediaFileDTO file)
        {
            if (file == null) return;
           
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

        #region Cancel Extra Process

        /// <summary>
        /// Cancelling is allowed only when ending, only while no external connection is active, and
        /// only with the cancel permission. Code that changes these conditions raises
        /// CanExecuteChanged again.
        /// </summary>
        private bool CanCancelExtraProcess()
        {
            return IsStart == false 
                && IsConnectedExternal == false
                && AuthorizationService.HasPermission(PermissionEnum.Eprocess_Add_Cancel) ;
        }

        /// <summary>
        /// Marks the model as cancelled and clears the result before saving. If the confirmation in
        /// DispatchSaveRequest is declined, IsCancel is set back to false there.
        /// </summary>
        private void CancelExtraProcess()
        {
            Model.IsCancel = true;
            IsPass = null;
            Save();
        }
     
        #endregion

        #region Set Cycle number

        /// <summary>
        /// Writes Model.CycleNo directly, which skips the setter's equality check, so the change is
        /// raised explicitly here.
        /// </summary>
        private void CycleNumberIncreased()
        {
            Model.CycleNo += 1;
            RaisePropertyChanged(() => CycleNo);
        }

        private void CycleNumberDecreased()
        {
            Model.CycleNo -= 1;
            RaisePropertyChanged(() => CycleNo);
        }

        #endregion

        #region Remove external link

        public bool IsRemoveExternalLinkVisible => IsConnectedExternal;

        /// <summary>
        /// True only when a link exists with a non-empty id that belongs to this model's cycle. The
        /// remove-link command uses this as its can-execute test.
        /// </summary>
        public bool IsCycleExternallyLinked
        {
            get
            {
                return Model != null && _externalCycleLinkDetails != null
                       && !_externalCycleLinkDetails.Id.Equals(Guid.Empty)
                       && _externalCycleLinkDetails.CycleId == Model.CycleId;
            }
        }

        private bool CanRemoveExternalLink()
        {
            return IsCycleExternallyLinked;
        }

        /// <summary>
        /// Shows the link's cycle number and start time, plus the end time and result once the
        /// cycle has ended, then unlinks only if the user confirms.
        /// </summary>
        private void RemoveExternalLink()
        {
            if (CanRemoveExternalLink() == false) throw new InvalidOperationException();

            // Dates use a fixed day/month/year 24-hour format, for example 05/03/2024 14:07:00.
            var message = "IPR linked cycle is " + _externalCycleLinkDetails.ExternalMachineCycleNo +
                       " which started at " + _externalCycleLinkDetails.StartTime.ToString("dd/MM/yyyy HH:mm:ss");
            if (_externalCycleLinkDetails.EndTime != null)
            {
                    message += " and finished " + _externalCycleLinkDetails.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss") + 
                        " with a result of " + _externalCycleLinkDetails.ExternalCycleResult;
            }
            message += Environment.NewLine + Environment.NewLine + "Do you wish to remove the current link?";

            RaiseConfirmInteractionRequest("Cycle Link Details", message, cirResult =>
            {
                if (cirResult) RemoveExternalLink(_externalCycleLinkDetails.Id);
            });
        }

        #endregion

        /// <summary>
        /// Action for SuppressScanAutoEnter.
        /// </summary>
        private void DoNothing()
        {
            //prevent Process Step Barcode Scanner sending ENTER key that causes issues with touchscreen scanner
        }

        #region Start Extra Process

        /// <summary>
        /// Sets the start title, applies the default action, and refreshes the cancel command and
        /// printout visibility. It then offers to rerun a failed process before handing control to
        /// the callback.
        /// </summary>
        public void StartExtraProcess(Action callback)
        {
            Title = "Extra Process - Start Process";
            // Runs before the failed-process check, so a confirmed rerun overwrites the default
            // action just chosen.
            CheckDefaultExtraProcessAction();
            _cancelExtraProcessCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsAddTicketPrintoutVisible);

            ExtraProcessFailedCheck(callback);
        }

        #endregion

        #region End Extra Process

        /// <summary>
        /// The end path queries the external system only when the model has an external machine
        /// reference. Otherwise it continues straight to the callback.
        /// </summary>
        public void EndExtraProcess(Action callback)
        {
            Title = "Extra Process - End Process";
            _cancelExtraProcessCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => IsAddTicketPrintoutVisible);
            if (string.IsNullOrEmpty(Model.ExternalMachineReference) == false)
            {
                CheckExternalMachineDetails(false, callback);
                IsErrorReportingDisabled = true;
            }
            else
            {
                callback();
                IsErrorReportingDisabled = true;
            }
        }

        #endregion

        /// <summary>
        /// Fills the action only on a start with no action chosen, using the first entry marked
        /// IsDefault. It is called both after the model loads and after the action list loads, so
        /// whichever arrives second sets the default.
        /// </summary>
        public void CheckDefaultExtraProcessAction()
        {
            if (Model == null || ExtraProcessActions == null) return;

            if (Model.IsStart && Model.ExtraProcessActionId == Guid.Empty)
            {
                var defaultAction = ExtraProcessActions.FirstOrDefault(pi => pi.IsDefault);

                if (defaultAction != null)
                    ExtraProcessActionId = defaultAction.Id;
            }
        }

        /// <summary>
        /// When the autoclave's status is AutoclaveExtraProcessFail, asks whether to rerun the last
        /// failed process and preselects it on yes. The callback runs whether the answer is yes or
        /// no, and error reporting is disabled after it.
        /// </summary>
        private void ExtraProcessFailedCheck(Action passedCallback)
        {
            if (Model.Status == TrackedEntityStatusEnum.AutoclaveExtraProcessFail)
            {
                var message = new StringBuilder();
                message.AppendFormat("The autoclave previously failed extra process:{0}{0}", Environment.NewLine);
                message.AppendFormat("{0}{1}{1}", Model.LastFailedProcessType, Environment.NewLine);
                message.Append("Would you like to rerun it?");

                RaiseConfirmInteractionRequest("Last Extra Process Failed", message.ToString(), confirmed =>
                {
                    if (confirmed)
                    {
                        ExtraProcessActionId = Model.LastFailedExtraProcessId.Value;
                    }
                    passedCallback();
                    IsErrorReportingDisabled = true;
                });
            }
            else
            {
                passedCallback();
                IsErrorReportingDisabled = true;
            }
        }

        #region Load / Unload

        /// <summary>
        /// New records default to the start path, because IsStart is the only field set.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new AutoclaveExtraProcessDTO { IsStart = true };
        }

        /// <summary>
        /// Reloads the note lookup only when returning from the notes popup, detected through
        /// _managedNotes.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            if (_managedNotes)
            {
                _managedNotes = false;
                InitAutoclaveNoteLookUp();
            }
        }

        /// <summary>
        /// Clears the connection flag, the model and all external state before the base navigation
        /// runs, so nothing from a previous visit leaks into the record being opened.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            IsConnectedExternal = false;
            CreateDefaultModel();
            ResetExternalData();

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Sends the lock request and the load request one after the other, without waiting. A
        /// failed lock shows a notice and goes back, while the load response chooses the start or
        /// end flow.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            LockAutoclave(id);
            _autoclaveId = id;

            DataService.DispatchRequest(new GetAutoclaveExtraProcessRequest { EntityId = id },
                (AutoclaveExtraProcessResponse response) =>
                {
                    // Replaces the default model with the loaded entity before the flow is chosen,
                    // because both flows read the model.
                    Model = response.Entity;
                    if (response.Entity.IsStart)
                        StartExtraProcess(callback);
                    else
                        EndExtraProcess(callback);
                });
        }

        /// <summary>
        /// Locking stops another workstation from editing the same autoclave. On failure, the
        /// server's reason is shown and the screen navigates back.
        /// </summary>
        private void LockAutoclave(Guid autoclaveId)
        {
            DataService.DispatchRequest<LockAutoclaveRequest, LockUnlockResponse>(
                new LockAutoclaveRequest { AutoclaveId = autoclaveId }, result =>
                {
                    if (!result.IsSuccess)
                    {
                        RaiseNotificationRequest("Autoclave Already Locked", result.FailureReason);
                        GoBack();
                    }
                });
        }

        /// <summary>
        /// Builds the request from _autoclaveId when called, so it must run before that field is
        /// cleared.
        /// </summary>
        private void UnlockAutoclave()
        {
            DataService.DispatchRequest<UnlockAutoclaveRequest, LockUnlockResponse>(new UnlockAutoclaveRequest { AutoclaveId = _autoclaveId });
        }

        #endregion

        #region Save

        /// <summary>
        /// Saving needs an action. The cycle number must not be lower than the previous one unless
        /// a forced update was accepted. For example, CycleNo 10 with PreviousCycleNo 11 returns
        /// false, unless ForceUpdateHESSDACycle was set by the sync prompt.
        /// </summary>
        public override bool CanSave()
        {
            var hessdaLatestCycleNumber = Model.CycleNo;

            if (Model.ExtraProcessActionId != Guid.Empty)
                if (hessdaLatestCycleNumber >= Model.PreviousCycleNo || Model.ForceUpdateHESSDACycle)
                    return AuthorizationService.HasPermission(GetSavePermission());
            
            return false;
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Eprocess_Add_Add;
        }

        /// <summary>
        /// Chooses between two confirmations. When ending without cancelling, and the printout is
        /// required but missing, the user must type a reason. Otherwise a simple yes/no matching
        /// start, end or cancel is shown.
        /// </summary>
        protected override void DispatchSaveRequest(Action<AutoclaveExtraProcessDTO> onSaved)
        {
            // Ending without a required printout image leads to the reason prompt.
            if (IsStart == false && Model.IsCancel == false && IsAddTicketPrintoutVisible && Model.CycleImage == null)
            {
                var message = string.Format("Are you sure you wish to end this extra Machine Process?{0}{0}" +
                                            "If so, as no printout image or document has been added please either{0}" +
                                            "- CANCEL this prompt and add a file{0} - or confirm why one cannot be added.",
                                            Environment.NewLine);

                // The reason is mandatory and capped at 250 characters. Declining this prompt
                // leaves the model untouched and nothing is saved.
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
                        // The reason is stored as an image record with NoImage set, which
                        // satisfies the missing-image check on later saves.
                        Model.CycleImage = new CycleImageDTO
                        {
                            Note = content.QuickText,
                            NoImage = true
                        };

                        SaveConfirmed(onSaved);
                    }
                });
            }
            else
            {
                var message = "Are you sure you want to end this extra Machine Process?";

                if (Model.IsStart)
                    message = "Are you sure you want to start this extra Machine Process?";
                else if (Model.IsCancel)
                {
                    message = "Are you sure you want to cancel this extra Machine Process?";
                    message += Environment.NewLine + Environment.NewLine;
                    message += "The cycle number will not be changed from the current cycle";
                }

                // A declined confirmation clears IsCancel, so a cancel that was started and then
                // declined does not linger on the model.
                RaiseConfirmInteractionRequest("Extra Process", message, confirmed =>
                {
                    if (confirmed)
                        SaveConfirmed(onSaved);
                    else
                        Model.IsCancel = false;
                });
            }
        }

        /// <summary>
        /// An ending with an external reference and a link first releases the external cycle, then
        /// saves. Every other case saves directly.
        /// </summary>
        private void SaveConfirmed(Action<AutoclaveExtraProcessDTO> onSaved)
        {
            if (Model.IsStart == false && string.IsNullOrEmpty(Model.ExternalMachineReference) == false & _externalCycleLinkDetails != null)
                ReleaseCycleInExternalSystem(() => SaveEP(onSaved));
            else
                SaveEP(onSaved);
        }

        /// <summary>
        /// The saved entity goes to the base callback first, and then the load-updated event tells
        /// other views to refresh.
        /// </summary>
        private void SaveEP(Action<AutoclaveExtraProcessDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveAutoclaveExtraProcessRequest { Entity = Model }, (AutoclaveExtraProcessResponse response) =>
            {
                onSaved(response.Entity);
                EventAggregator.GetEvent<AutoclaveLoadUpdatedEvent>().Publish(null);
            });
        }

        /// <summary>
        /// Sends the release only when a release is pending and the operator has release
        /// permission. Either way, the callback then continues the save.
        /// </summary>
        private void ReleaseCycleInExternalSystem(Action callback)
        {
            if (CycleNeedingRelease && _operatorCanReleaseExternally )
            {
                // A result is sent as "Pass" only when IsPass is true. False or null both send
                // "Fail".
                var cycleDetails = new IprUpdateCycleDTO()
                {
                    Id = _iprMachineCycleStatusResult.Id,
                    Result = IsPass == true ? "Pass" : "Fail",
                    UnloadingIPROperatorId = _iprOperatorStatusResult.Id,
                    UnloadingIPROperatorPassword = OperatorPasswordRequired ? _operatorPassword : null,
                    Notes = CreateNoteForIPR(),
                    IsExtraProcess = true,
                    Chambers = Chambers.ToList()
                };

                DataService.DispatchRequest(new ReleaseCycleRequest
                {
                    cycleDetails = cycleDetails
                },
                (EmptyResponse response) =>
                {
                    callback();
                });
            }
            else callback();
        }

        /// <summary>
        /// Returns the description of the selected note, or an empty string when no note in the
        /// list matches the model's note id.
        /// </summary>
        private string CreateNoteForIPR()
        {
            if (!AutoclaveNotes.Any(n => n.Id == Model.AutoclaveNoteId)) return string.Empty; 

            return AutoclaveNotes.First(n => n.Id == Model.AutoclaveNoteId).Description;  
        }

        #endregion

        #region Navigation events

        /// <summary>
        /// Subscribes to the media event while the view is active, so OnMediaFileAdded receives the
        /// file picked in the popup.
        /// </summary>
        protected override void OnViewActivated()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Subscribe(OnMediaFileAdded);
            base.OnViewActivated();
        }
        /// <summary>
        /// Unlocks, then clears the id, then unsubscribes. The unlock request reads _autoclaveId,
        /// so clearing it first would unlock Guid.Empty.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            UnlockAutoclave();
            base.OnViewDeactivated();

            _autoclaveId = Guid.Empty;
            EventAggregator.GetEvent<CompositePresentationEvent<MediaFileDTO>>().Unsubscribe(OnMediaFileAdded);
        }

        #endregion

        #region External Functions

        /// <summary>
        /// Raises every property derived from the external fields and refreshes the remove-link
        /// command. Call it after changing any external state that the view shows.
        /// </summary>
        private void UpdateExternalDisplayDetails()
        {
            RaisePropertyChanged(() => ShowIPRDetails);
            RaisePropertyChanged(() => ShowExternalDetails);
            RaisePropertyChanged(() => CycleNeedingRelease);
            RaisePropertyChanged(() => OperatorPasswordRequired);
            RaisePropertyChanged(() => ProfilesUsed);
            RaisePropertyChanged(() => ExternalResult);
            RaisePropertyChanged(() => ExternalMachineStatus);
            RaisePropertyChanged(() => OperatorPassword);
            RaisePropertyChanged(() => ShowConnectionIcon);
            RaisePropertyChanged(() => ShowCycleNumberIcon);
            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);

            _removeExternalLinkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Writes the backing fields rather than the properties, so no per-field change events
        /// fire. A single refresh at the end updates the view.
        /// </summary>
        private void ResetExternalData()
        {
            _siteExternalLinkEnabled = false;
            _isConnectedExternal = false;
            _showIPRDetails = false;
            _showExternalDetails = false;
            _cycleSyncChecked = false;
            _areCycleNumbersInSync = false;
            _operatorPassword = null;
            _iprMachineStatusResult = null;
            _iprMachineCycleStatusResult = null;
            _iprOperatorStatusResult = null;
            
            _steelcoMachineStatusResult = null;
            // A new empty link object, not null, so code that tests the link for null treats it as
            // present until the machine check replaces it.
            _externalCycleLinkDetails = new CycleExternalDetailDTO();

            UpdateExternalDisplayDetails();
        }

        /// <summary>
        /// Treats the machine as external only on the end path, when its ExternalSystem is one of
        /// the two known systems and the matching subscriber setting is on. For example, an ending
        /// on an Ipr machine with Subscriber_IPR off goes straight to the callback.
        /// </summary>
        private void CheckExternalMachineDetails(bool isStart, Action callback)
        {
            var subscriber = false;

            if (isStart == false)
            {
                if (Model.ExternalSystem.HasValue)
                {
                    switch (Model.ExternalSystem.Value)
                    {
                        case LookupNameEnum.IntegratedProcessingRVLimited:
                            if (SettingService.GetBooleanSetting(SettingEnum.Subscriber_IPR))
                                subscriber = true;
                            break;
                        case LookupNameEnum.SteelcoLimited:
                            if (SettingService.GetBooleanSetting(SettingEnum.Subscriber_Steelco))
                                subscriber = true;
                            break;
                    }
                }
            }

            if (subscriber)
            {
                _siteExternalLinkEnabled = true;
                GetExternalMachineLoadDetails(isStart, callback);               
            }
            else callback();
        }

        /// <summary>
        /// Queries the external system for the machine and its linked cycle, stores the results,
        /// and then branches on start or end and on the system type. Each branch eventually calls
        /// the callback.
        /// </summary>
        private void GetExternalMachineLoadDetails(bool isStart, Action callback)
        {
            // Any value other than the Ipr enum value is labelled "Steelco".
            _externalSystemName = Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited ? "IPR" : "Steelco";
            ExternalMachineStatusLabel = (_externalSystemName) + " Cycle Status:";
            ExternalMachineResultLabel = (_externalSystemName) + " Cycle Result:";

            DataService.DispatchRequest(new GetExternalMachineCheckRequest
                                            {
                                                MachineId = Model.Id,
                                                ExternalMachineId = Model.ExternalMachineReference,
                                                CycleExternalDetailId = Model.LinkedExternalCycleId,
                                                IsLoad = isStart,
                                                ExternalSystem = Model.ExternalSystem.Value
                                            },
                (ExternalMachineCheckResponse response) =>
                {
                    // On a failed connection, the user is told, and the flow continues through the
                    // callback without any external data.
                    if (response.Entity.IsSuccessfulConnection() == false)
                    {
                        RaiseNotificationRequest((_externalSystemName) + " Application Connection Failed",
                            "The " + _externalSystemName + " machine status check failed, please contact your administrator."
                            , () => callback());
                    }
                    else
                    {
                        // The connection makes cancelling unavailable, so the cancel command is
                        // refreshed.
                        IsConnectedExternal = true;
                        RaisePropertyChanged(() => IsConnectedExternal);
                        _cancelExtraProcessCommand.RaiseCanExecuteChanged();

                        // All four result fields are replaced together from the response. Later
                        // steps rely on whichever of them this system filled in.
                        _linkedHESSDACycleNumber = response.Entity.LinkedHESSDACycleNumber;
                        _iprMachineStatusResult = response.Entity.IPRMachineStatusDTO;
                        _iprMachineCycleStatusResult = response.Entity.IPRMachineCycleStatusDTO;
                        _externalCycleLinkDetails = response.Entity.CycleExternalDetailDTO;
                        _steelcoMachineStatusResult = response.Entity.SteelcoMachineStatusDTO;

                        RaisePropertyChanged(() => ExternalResult);
                        RaisePropertyChanged(() => ExternalMachineStatus);

                        // Start branch. For Ipr with no active cycle, a pending adjusted cycle
                        // number is compared with the local number. Otherwise the user is told no
                        // cycle is running.
                        if (Model.IsStart)
                        {
                            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                            {
                                if (_iprMachineCycleStatusResult == null)
                                {
                                    if (_iprMachineStatusResult.AdjustedCycleNumber.HasValue)
                                    {
                                        ExternalCycleNumber = _iprMachineStatusResult.AdjustedCycleNumber.Value;
                                        // isAdjusted labels the external number as the "next"
                                        // cycle number in any mismatch message.
                                        CheckCycleNumberInSync(Model.CycleNo, true, false, () => callback());
                                    }
                                    else
                                    {
                                        var message = "IPR machine status: " + _iprMachineStatusResult.StatusEnum + Environment.NewLine + Environment.NewLine;
                                        message += "There is currently no machine cycle running";
                                        RaiseNotificationRequest("IPR Machine Status", message, () => callback());
                                    }
                                }
                                else
                                {
                                    CheckExternalCycleDetails(() => callback());
                                }
                            }
                            else //Steelco
                            {
                                // For the other system, link checks run only when the machine's
                                // data was found in its database.
                                if (_steelcoMachineStatusResult != null && _steelcoMachineStatusResult.DataFoundOnSteelcoDatabase)
                                    CheckExternalCycleDetails(() => callback());
                                else
                                    callback();
                            }
                        }
                        else // EP END
                        {
                            // End branch. An Ipr cycle loads the release profiles and the cycle
                            // number before the link checks, and a missing Ipr cycle leads to the
                            // not-found prompt.
                            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                            {
                                if (_iprMachineCycleStatusResult != null)
                                {
                                    GetExternalProfileList();
                                    // The Ipr cycle number is cast to int for display and
                                    // comparison.
                                    ExternalCycleNumber = (int)_iprMachineCycleStatusResult.CycleNo;
                                    CheckExternalCycleDetails(() => callback());
                                }
                                else
                                    NoExternalCycleFound(callback);
                            }
                            else //Steelco
                            {
                                ExternalCycleNumber = _steelcoMachineStatusResult.CycleNo;
                                CheckExternalCycleDetails(() => callback());
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Tells the user that no external cycle matches. The advice depends on whether an adjusted
        /// cycle number is pending. Declining goes back, while continuing clears all external state
        /// and runs the callback unlinked.
        /// </summary>
        private void NoExternalCycleFound(Action callback)
        {
            var message = new StringBuilder();
            message.Append("No " + _externalSystemName + " cycle was found to match with this HESSDA cycle.");
            message.Append(Environment.NewLine + Environment.NewLine);
            if (_iprMachineStatusResult != null && _iprMachineStatusResult.AdjustedCycleNumber != null)
                message.Append("A cycle number adjustment is pending for the machine in IPR, which will only be applied on Extra Process Start");
            else
                message.Append("If the Autoclave has been run, please check the indicator tape that it has run correctly.");
            message.Append(Environment.NewLine + Environment.NewLine);
            message.Append("You may still unload this cycle in HESSDA but it will not be linked to any " + _externalSystemName + " cycle.");
            message.Append(Environment.NewLine + Environment.NewLine);
            message.Append("Do you wish to continue?");
            RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Found", message.ToString(), cirResult =>
               {
                   if (cirResult == false)
                       GoBack();
                   else
                   {
                       ResetExternalData();
                       callback();
                   }
               });
        }

        /// <summary>
        /// Decides what to do with the current link. If it is this cycle's link, the link is
        /// confirmed when provisional or checked for number sync. A running external cycle linked
        /// elsewhere, or a finished one, is offered for unlinking. At the start of a new process,
        /// an old finished link is removed. With no link at all, linking is proposed.
        /// </summary>
        private void CheckExternalCycleDetails(Action callback)
        {
            if (_externalCycleLinkDetails != null)
            {
                // cycleNum holds the external number, so it can be restored to ExternalCycleNumber
                // after the prompts.
                int cycleNum = 0;
                if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                {
                    cycleNum = (int)_iprMachineCycleStatusResult.CycleNo;
                    ExternalCycleNumber = (int)_iprMachineCycleStatusResult.CycleNo;
                }
                else
                {
                    cycleNum = _steelcoMachineStatusResult.CycleNo;
                    ExternalCycleNumber = _steelcoMachineStatusResult.CycleNo;
                }

                // Same local cycle. A provisional link needs confirmation, while a confirmed one
                // shows the details and compares numbers without allowing the next-number offset.
                if (_externalCycleLinkDetails.CycleId == Model.CycleId)
                {
                    if (_externalCycleLinkDetails.Provisional)
                    {
                        LinkExternalCycle(true, callback);
                    }
                    else
                    {
                        ShowExternalDetails = true;
                        if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                            ShowIPRDetails = true;
                        ExternalCycleNumber = cycleNum;
                        CheckCycleNumberInSync(Model.CycleNo, false, false, callback);
                    }
                }
                //Cycle is still running
                else if (_externalCycleLinkDetails.EndTime == null)
                {
                    //External cycle not linked to this Hessda cycle
                    var message = new StringBuilder();
                    message.Append("No " + _externalSystemName + " cycle was found to match with this HESSDA cycle.");
                    message.Append(Environment.NewLine + Environment.NewLine);

                    if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                    {
                        message.Append("The IPR data shows the Autoclave is still running under cycle " + _iprMachineCycleStatusResult.CycleNo +
                               " that started at " + _iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss") +
                               ". This was linked to HESSDA cycle " + _linkedHESSDACycleNumber);
                    }
                    else //Steelco
                    {
                        message.Append("The Steelco data shows the Autoclave is still running under cycle " + _steelcoMachineStatusResult.CycleNo +
                               " that started at " + _steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss") +
                               ". This was linked to HESSDA cycle " + _linkedHESSDACycleNumber);
                    }
                    message.Append(Environment.NewLine + Environment.NewLine);
                    message.Append("Please check the Autoclave indicator tape that it has run correctly.");
                    message.Append(Environment.NewLine + Environment.NewLine);
                    message.Append("You may still run this extra process cycle in HESSDA but it will not be linked to any " + _externalSystemName + " cycle.");
                    message.Append(Environment.NewLine + Environment.NewLine);
                    message.Append("Do you wish to continue?");
                    // Continuing removes the link without a sync check and goes to the machine
                    // messages. Declining leaves the screen.
                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Linked To This Cycle", message.ToString(), cirResult =>
                    {
                        if (cirResult == false)
                            GoBack();
                        else
                        {
                            ExternalCycleNumber = cycleNum;
                            RemoveExistingExternalLink(false, callback);
                        }
                    });
                }
                else if (Model.IsStart)
                {
                    //This is the start of a new extra process and the previous Ep had finished, so remove the old link
                    ExternalCycleNumber = cycleNum;
                    // After a finished link is removed at the start, the local number may be one
                    // ahead of the external one, so the next-number offset is allowed.
                    RemoveExistingExternalLink(true, callback);
                }
                else
                {
                    //External cycle not linked to this Hessda cycle
                    var message = new StringBuilder();
                    message.Append("No " + _externalSystemName + " Cycle was found to match with this HESSDA cycle.");
                    message.Append(Environment.NewLine + Environment.NewLine);
                    message.Append("Please check the Autoclave indicator tape that it has run correctly.");
                    message.Append(Environment.NewLine + Environment.NewLine);

                    if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                    {
                        message.Append("You may still run this extra process cycle in HESSDA but it will not be linked to an IPR cycle.");
                    }
                    else
                    {
                        message.Append("You may still run this extra process cycle in HESSDA but it will not be linked to a Steelco cycle.");
                    }
                    message.Append(Environment.NewLine + Environment.NewLine);
                    message.Append("Do you wish to continue?");
                    // Same outcome as the running case: either go back, or unlink and continue
                    // without a cycle-number check.
                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Not Found", message.ToString(), cirResult =>
                    {
                        if (cirResult == false)
                            GoBack();
                        else
                            RemoveExistingExternalLink(false, callback);
                    });
                }
            }
            else
               LinkExternalCycle(false, callback);
        }

        /// <summary>
        /// Asks the user to confirm a link. When isProvisional is true it confirms or rejects an
        /// existing provisional link. Otherwise it creates a new link, or records a manual ignore.
        /// Every outcome that continues ends in a sync check or in ValidateMachineDetails.
        /// </summary>
        private void LinkExternalCycle(bool isProvisional, Action callback)
        {
            //Steelco outside cycle - do not link and do not display as no cycle in steelco db
            if (Model.ExternalSystem.Value == LookupNameEnum.SteelcoLimited && !_steelcoMachineStatusResult.DataFoundOnSteelcoDatabase)
            {
                // No data for this cycle in the external database, so nothing is linked or
                // prompted. Only the display is refreshed.
                UpdateExternalDisplayDetails();
                return;
            }

            var message = new StringBuilder();
            if (isProvisional)
                message.AppendLine("The " + _externalSystemName + " cycle was linked provisionally as it was outside the normal link criteria.");
            else
                message.AppendLine("No " + _externalSystemName + " cycle has been linked to this HESSDA cycle, but the following " + _externalSystemName + " cycle has been identified as a potential link.");
            message.Append("Please check the details below for the " + _externalSystemName + " cycle and confirm if it should be linked to this HESSDA cycle");
            message.Append(Environment.NewLine + Environment.NewLine);

            //Builds display message
            if (Model.ExternalSystem != null)
            {
                if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                {
                    message.Append("IPR machine is " + _iprMachineCycleStatusResult.Status + " under cycle " + _iprMachineCycleStatusResult.CycleNo +
                                          " that started at " + _iprMachineCycleStatusResult.StartTime.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss"));
                    // End time and result are shown only for a finished Ipr cycle. The other
                    // system shows them whenever an end time exists.
                    if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.Finished)
                    {
                        message.Append(" and finished " + _iprMachineCycleStatusResult.EndTime.Value.LocalDateTime.ToString("dd/MM/yyyy HH:mm:ss") + Environment.NewLine +
                            "The result was " + _iprMachineCycleStatusResult.Result);
                    }
                }
                else //Steelco
                {
                    message.Append("Steelco machine is " + (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillRunning ? "running" : "stopped") +
                        " under cycle " + _steelcoMachineStatusResult.CycleNo + " that started at " + _steelcoMachineStatusResult.StartTime.ToString("dd/MM/yyyy HH:mm:ss"));
                    if (_steelcoMachineStatusResult.EndTime.HasValue)
                    {
                        message.Append(" and finished " + _steelcoMachineStatusResult.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss") + Environment.NewLine +
                            "The result was " + _steelcoMachineStatusResult.ResultEnum.ToString());
                    }
                }
            }

            message.Append(Environment.NewLine + Environment.NewLine);

            if (isProvisional)
            {
                message.AppendLine("Please check the Autoclave and confirm if the correct " + _externalSystemName + " cycle has been linked to this HESSDA cycle.");
                message.AppendLine("If not the link will be removed, but you may still run the extra process cycle in HESSDA, although it will not be linked to this " + _externalSystemName + " cycle");
            }
            else
            {
                message.AppendLine("Please check the Autoclave and confirm if this is the correct " + _externalSystemName + " cycle to link to this HESSDA cycle.");
                message.AppendLine("If not you may still run the extra process cycle in HESSDA, but it will not be linked to this " + _externalSystemName + " cycle");
            }
            message.Append(Environment.NewLine + Environment.NewLine);
            message.Append("Do you wish to link the " + _externalSystemName + " cycle with this extra process?");

            // The two extra strings are the button captions, so a true result means "Link".
            RaiseConfirmInteractionRequest("Link " + _externalSystemName + " cycle To HESSDA cycle", message.ToString(), "Link", "Don't Link", cirResult =>
            {
                if (cirResult)
                {
                    if (isProvisional)
                    {
                        // Confirming a provisional link clears its Provisional flag locally after
                        // the server accepts it, then shows the details and compares numbers.
                        DataService.DispatchRequest(new ConfirmExternalCycleDetailRequest
                        {
                            CycleExternalDetailId = _externalCycleLinkDetails.Id,
                            ConfirmProcess = CycleExternalConfirmLinkEnum.ConfirmProvisional
                        }, (EmptyResponse saveResponse) =>
                        {
                            _externalCycleLinkDetails.Provisional = false;
                            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                            _removeExternalLinkCommand.RaiseCanExecuteChanged();
                            ShowExternalDetails = true;
                            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                                ShowIPRDetails = true;
                            // The number comes from the link record, so the comparison uses the
                            // cycle that was actually confirmed.
                            ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;
                            CheckCycleNumberInSync(Model.CycleNo, false, false, callback);
                        });
                    }
                    else
                    {
                        //Save link
                        _externalCycleLinkDetails = new CycleExternalDetailDTO()
                        {
                            CycleNo = Model.CycleNo,
                            AutoclaveId = Model.Id,
                            CycleId = Model.CycleId,
                            LinkType = Model.IsStart ? CycleExternalLinkEnum.EProcessStart : CycleExternalLinkEnum.EProcessEnd,
                            LinkConfirmProcess = CycleExternalConfirmLinkEnum.Link
                        };

                        // The Ipr system supplies a cycle id and failure messages joined with ",
                        // ". The other system supplies a single failure reason and a machine cycle
                        // reference instead.
                        if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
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

                        // The saved entity replaces the local draft, so its server-assigned id is
                        // the one used for later unlinking and for IsCycleExternallyLinked.
                        DataService.DispatchRequest(new SaveExternalCycleDetailRequest
                                                        {
                                                            Entity = _externalCycleLinkDetails
                                                        },
                                                        (ExternalCycleDetailResponse saveResponse) =>
                                                        {
                                                            _externalCycleLinkDetails = saveResponse.Entity;
                                                            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                                                            _removeExternalLinkCommand.RaiseCanExecuteChanged();
                                                            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                                                                ShowIPRDetails = true;
                                                            ShowExternalDetails = true;
                                                            UpdateExternalDisplayDetails();
                                                            ExternalCycleNumber = (int)_externalCycleLinkDetails.ExternalMachineCycleNo;
                                                            CheckCycleNumberInSync(Model.CycleNo, false, false, callback);
                                                        });
                    }
                }
                else
                {
                    // Rejecting a provisional link unlinks it with RejectProvisional recorded.
                    // Rejecting a new proposal records an ignore, only when no link exists, then
                    // disconnects.
                    if (isProvisional)
                        RemoveExistingExternalLink(false, callback, CycleExternalConfirmLinkEnum.RejectProvisional);
                    else
                    {
                        //Store cycle to say this Ep didnt link with external cycle
                        if (_externalCycleLinkDetails == null)
                        {
                            // This record is built separately, so _externalCycleLinkDetails stays
                            // empty after the ignore record is saved.
                            var cycleLinkDetails = new CycleExternalDetailDTO()
                            {
                                CycleNo = Model.CycleNo,
                                AutoclaveId = Model.Id,
                                CycleId = Model.CycleId,
                                LinkType = CycleExternalLinkEnum.EProcessStart,
                                LinkConfirmProcess = CycleExternalConfirmLinkEnum.ManualIgnore
                            };
                            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                            {
                                cycleLinkDetails.ExternalMachineCycleNo = _iprMachineCycleStatusResult.CycleNo;
                                cycleLinkDetails.ExternalMachineCycleId = _iprMachineCycleStatusResult.Id;
                                cycleLinkDetails.StartTime = _iprMachineCycleStatusResult.StartTime;
                                cycleLinkDetails.EndTime = _iprMachineCycleStatusResult.EndTime;
                                cycleLinkDetails.ExternalCycleResult = _iprMachineCycleStatusResult.Result;
                                cycleLinkDetails.ExternalFailureReason = string.Join(", ", _iprMachineCycleStatusResult.FailureMessages);
                            }
                            else
                            {
                                cycleLinkDetails.ExternalMachineCycleNo = _steelcoMachineStatusResult.CycleNo;
                                cycleLinkDetails.StartTime = _steelcoMachineStatusResult.StartTime;
                                cycleLinkDetails.EndTime = _steelcoMachineStatusResult.EndTime;
                                cycleLinkDetails.ExternalCycleResult = _steelcoMachineStatusResult.ResultEnum.ToString();
                                cycleLinkDetails.ExternalFailureReason = _steelcoMachineStatusResult.FailureReason;
                                cycleLinkDetails.ExternalMachineCycleRef = _steelcoMachineStatusResult.MachineCycleRef;
                            }
                            // The ignore record is saved without waiting. The flow below goes on
                            // before the response arrives.
                            DataService.DispatchRequest(new SaveExternalCycleDetailRequest
                            {
                                Entity = cycleLinkDetails
                            },
                                            (ExternalCycleDetailResponse saveResponse) =>
                                            {
                                                ExternalCycleNumber = (int)cycleLinkDetails.CycleNo;
                                            });
                        }
                        // Declining a link drops the connection, which also makes the cancel
                        // command available again.
                        IsConnectedExternal = false;
                        RaisePropertyChanged(() => IsConnectedExternal);
                        _cancelExtraProcessCommand.RaiseCanExecuteChanged();
                        ValidateMachineDetails(callback);
                    }
                }
            });
        }

        /// <summary>
        /// Sends the unlink request and clears the link straight away, without waiting for the
        /// response. It then takes the external cycle number from the current status. When
        /// checkCycleNumberSync is true it compares numbers, allowing the next-number offset;
        /// otherwise it goes to the machine messages.
        /// </summary>
        private void RemoveExistingExternalLink(bool checkCycleNumberSync, Action callback, CycleExternalConfirmLinkEnum? confirmProcess = null)
        {
            RemoveExternalLink(_externalCycleLinkDetails.Id, confirmProcess);
            _externalCycleLinkDetails = null;
            RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                ExternalCycleNumber = (int)_iprMachineCycleStatusResult.CycleNo;
            else
                ExternalCycleNumber = _steelcoMachineStatusResult.CycleNo;

            if (checkCycleNumberSync)
                CheckCycleNumberInSync(Model.CycleNo, false, true, callback);
            else
                ValidateMachineDetails(callback);
        }

        /// <summary>
        /// Compares the external cycle number with the local one. A match, or a one-ahead match
        /// when checkNextCycleNumber is true, continues quietly. Otherwise it explains the mismatch
        /// and, when allowed, offers to adopt the external number.
        /// </summary>
        private void CheckCycleNumberInSync(int hessdaCycleNumber, bool isAdjusted, bool checkNextCycleNumber, Action callback)
        {
            _cycleSyncChecked = true;
            RaisePropertyChanged(()=>ShowCycleNumberIcon);

            // Machine status for the message: the Ipr status enum name, or "Running" or "Stopped"
            // for the other system.
            var machineStatus = string.Empty;
            if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                machineStatus = _iprMachineStatusResult.StatusEnum.ToString();
            else
                machineStatus = _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillRunning ? "Running" : "Stopped";

            if (ExternalCycleNumber == hessdaCycleNumber)
            {
                AreCycleNumbersInSync = true;
                ValidateMachineDetails(callback);
            }
            else if (checkNextCycleNumber && (ExternalCycleNumber + 1) == hessdaCycleNumber)
            {
                AreCycleNumbersInSync = true;
                ValidateMachineDetails(callback);
            }
            else
            {
                AreCycleNumbersInSync = false;
                // The proposed local number is the external one, or one more than it when the
                // next-number offset applies. For example, external 57 and local 55 propose 57, or
                // 58 with the offset.
                var hessdaNewCycleNumber = checkNextCycleNumber ? ExternalCycleNumber + 1 : ExternalCycleNumber;

                // A synchronous lookup of any local cycle that already has the proposed number.
                // The returned response is read straight away to warn about duplicates.
                var externalCycleInHessdaResponse = DataService.DispatchRequest<GetMachineCycleDetailRequest, MachineCycleDetailResponse>(
                    new GetMachineCycleDetailRequest
                    {
                        MachineType = TrackedEntityTypeEnum.Autoclave,
                        MachineId = _autoclaveId,
                        CycleNo = hessdaNewCycleNumber
                    });

                var message = new StringBuilder();
                message.Append("HESSDA and " + _externalSystemName + " cycle numbers do not match" + Environment.NewLine + Environment.NewLine);
                message.AppendLine("HESSDA cycle number: " + hessdaCycleNumber);
                if (isAdjusted)
                    message.AppendLine(_externalSystemName + " next cycle number: " + ExternalCycleNumber);
                else if (checkNextCycleNumber)
                    message.AppendLine(_externalSystemName + " last cycle number: " + ExternalCycleNumber);
                else
                    message.AppendLine(_externalSystemName + " cycle number: " + ExternalCycleNumber);

                message.Append(_externalSystemName + " Machine Status: " + machineStatus + Environment.NewLine + Environment.NewLine);
                if (externalCycleInHessdaResponse.IsSuccess)
                {
                    var when = string.Empty;
                    var more = string.Empty;
                    var status = "result";

                    // The unload time is preferred, reported as a "result". When only a load time
                    // exists, it is reported as a "status". Both use a "dd MMM HH:mm" format.
                    if (externalCycleInHessdaResponse.Entity.UnloadDate.HasValue)
                    {
                        when = " at " + externalCycleInHessdaResponse.Entity.UnloadDate.Value.ToString("dd MMM HH:mm");
                    }
                    else if (externalCycleInHessdaResponse.Entity.LoadDate.HasValue)
                    {
                        when = " at " + externalCycleInHessdaResponse.Entity.LoadDate.Value.ToString("dd MMM HH:mm");
                        status = "status";
                    }

                    if (!string.IsNullOrEmpty(externalCycleInHessdaResponse.Entity.LastStatusDescription))
                    {
                        more = String.Format("with a {1} of {0}",
                            externalCycleInHessdaResponse.Entity.LastStatusDescription, status);
                    }

                    // Format arguments: {0} is the time text, {1} the result or status text, and
                    // {2} a new line.
                    message.AppendFormat("NOTE - there is already an existing HESSDA cycle with this cycle number{0}   {2}{1}{2}", when, more, Environment.NewLine);
                    message.AppendLine("If the cycle number is updated, it will mean there will be duplicate cycle numbers");
                }
                else
                {
                    message.Append("Note - there is no existing HESSDA cycle that has this cycle number");
                }

                message.AppendLine(Environment.NewLine);

                var externalInSyncEnabled = SettingService.GetBooleanSetting(SettingEnum.HESSDA_Enable_External_Cycle_No_Sync);
                var userHasPermission = AuthorizationService.HasPermission(PermissionEnum.Eprocess_Add_Sync_Cycle);

                // Updating is offered unless the sync setting is on and the user lacks the sync
                // permission. In that case the mismatch is only reported.
                if (!externalInSyncEnabled || userHasPermission)
                {
                    message.Append("Do you want HESSDA to update it's cycle number to " + hessdaNewCycleNumber + "?");
                    RaiseConfirmInteractionRequest(_externalSystemName + " Cycle Number", message.ToString(),
                        confirmed =>
                        {
                            if (confirmed)
                            {
                                // The old number is kept in OriginalCycleNo. The forced-update
                                // flags let CanSave accept a number below PreviousCycleNo and
                                // record whether this happened at start or at end.
                                Model.OriginalCycleNo = Model.CycleNo;
                                Model.CycleNo = hessdaNewCycleNumber;
                                Model.ForceUpdateHESSDACycle = true;
                                Model.ForceUpdateProcess = Model.IsStart ? CycleExternalLinkEnum.EProcessStart : CycleExternalLinkEnum.EProcessEnd;
                                AreCycleNumbersInSync = true;
                                RaisePropertyChanged(() => CycleNo);
                                ValidateMachineDetails(callback);
                            }
                            else
                                ValidateMachineDetails(callback);
                        }
                    );
                }
                else
                {
                    // No update is offered here. The notification's callback still continues to
                    // ValidateMachineDetails.
                    message.AppendLine("This is for information, as you do not have the required permission");
                    message.Append("to update the cycle number in this process");
                    RaiseNotificationRequest(_externalSystemName + " Cycle Number", message.ToString(),
                                             () => ValidateMachineDetails(callback));
                }
            }
        }

        /// <summary>
        /// Last step of each external chain. When starting or linked, it starts the operator check
        /// if a release is pending, and writes running or failed notes for the machine. Any message
        /// is shown before the callback runs.
        /// </summary>
        private void ValidateMachineDetails(Action callback)
        {
            var message = new StringBuilder();
            if (Model.IsStart || _externalCycleLinkDetails != null)
            {
                if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                {
                    // The operator check is sent without waiting. Its outcome updates the display
                    // and the release permission later.
                    if (CycleNeedingRelease)
                        GetIPRExternalOperatorDetails();

                    if (_iprMachineCycleStatusResult != null)
                    {
                        // A running Ipr cycle is noted on both start and end. At the end, it also
                        // says whether a release through Ipr will still be needed.
                        if (_iprMachineCycleStatusResult.StatusEnum == IprMachineStatusEnum.StillRunning)
                        {
                            message.Append("This machine is currently running in IPR.");
                            if (Model.IsStart)
                                message.Append(" You may still start this Extra Process in HESSDA.");
                            else if (_iprMachineStatusResult.IsReleaseRequired)
                                message.Append(" You may still end this Extra Process in HESSDA but you will need to release the cycle through IPR." + Environment.NewLine + Environment.NewLine);
                            else
                                message.Append(" You may still end this Extra Process in HESSDA." + Environment.NewLine + Environment.NewLine);
                        }
                        else if (Model.IsStart == false && _iprMachineCycleStatusResult.ResultEnum == IprMachineResultEnum.Fail)
                        {
                            message.Append("The cycle in IPR has failed. Below are the reasons why:" + Environment.NewLine + string.Join(Environment.NewLine, _iprMachineCycleStatusResult.FailureMessages));
                        }
                    }
                }
                else //Steelco
                {
                    // The other system uses its result enum for both the running state and the
                    // failed state. A failure lists the single failure reason.
                    if (_steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.StillRunning)
                    {
                        message.Append("This machine is currently running in Steelco.");
                        if (Model.IsStart)
                            message.Append(" You may still start this Extra Process in HESSDA." + Environment.NewLine + Environment.NewLine);
                        else
                            message.Append(" You may still end this Extra Process in HESSDA." + Environment.NewLine + Environment.NewLine);
                    }
                    else if (Model.IsStart == false && _steelcoMachineStatusResult.ResultEnum == SteelcoMachineResultEnum.Failed )
                    {
                        message.Append("The cycle in Steelco has failed. Below is the reason why:" + Environment.NewLine + _steelcoMachineStatusResult.FailureReason);
                    }
                }
            }

            // An empty message means there is nothing to report, so the callback runs without a
            // popup.
            if (message.Length > 0)
                RaiseNotificationRequest(_externalSystemName + " Information", message.ToString(), () => callback());
            else
                callback();
        }

        /// <summary>
        /// Unlinks by id, tagging whether the unlink happened at start or end and passing on any
        /// confirmation outcome. When the response arrives, it hides the external details and drops
        /// the connection, which re-enables cancelling.
        /// </summary>
        private void RemoveExternalLink(Guid externalCycleId, CycleExternalConfirmLinkEnum? confirmProcess = null)
        {
            var proc = CycleExternalLinkEnum.EProcessEnd;
            if (Model != null && Model.IsStart)
                proc = CycleExternalLinkEnum.EProcessStart;

            DataService.DispatchRequest(new UnlinkExternalCycleDetailRequest
            {
                CycleExternalDetailId = externalCycleId,
                UnlinkProcess = proc,
                ConfirmProcess = confirmProcess
            }, (EmptyResponse saveResponse) =>
            {
                _externalCycleLinkDetails = null;
                ShowExternalDetails = false;

                if (Model.ExternalSystem.Value == LookupNameEnum.IntegratedProcessingRVLimited)
                    ShowIPRDetails = false;
                IsConnectedExternal = false;
                RaisePropertyChanged(() => IsRemoveExternalLinkVisible);
                RaisePropertyChanged(() => IsConnectedExternal);
                _cancelExtraProcessCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Looks up the current operator in the external system by the logged-in operator username.
        /// A failed request only warns the user and hides the Ipr details, and the process goes on.
        /// </summary>
        private void GetIPRExternalOperatorDetails()
        {
            // Reset before the request, so a failed lookup leaves release disabled.
            _operatorCanReleaseExternally = false;

            //If operator not found in new IPR detail, then fail but do not stop process
            Action failed = () => { FailedOperatorRequest(); };

            DataService.DispatchRequest(false, new GetExternalOperatorRequest
                                            {
                                                OperatorScannedCode = AuthorizationService.OperatorUsername,
                                                MachineType = TrackedEntityTypeEnum.Washer,
                                                IsExtraProcess = true
                                            },
                                            (GetOperatorStatusResponse response) =>
                                            {
                                                _iprOperatorStatusResult = response.IprOperatorStatusResult;
                                                ValidateExternalOperatorDetails();
                                            },
                                            failed);
        }

        private void FailedOperatorRequest()
        {
            ShowIPRDetails = false;
            var message = "The operator check with IPR failed." + Environment.NewLine + Environment.NewLine +
                          "You may still end this process in HESSDA but will need to release the cycle through IPR.";
            RaiseNotificationRequest("IPR Operator Check", message, () => UpdateExternalDisplayDetails());
        }

        /// <summary>
        /// An operator may release only with the Autoclave or AutoclaveAndWashers permission.
        /// Without it, the Ipr details are hidden and the user is told to release through Ipr.
        /// </summary>
        private void ValidateExternalOperatorDetails()
        {
            _operatorCanReleaseExternally = _iprOperatorStatusResult.ReleasePermissions.Any(x => x == IprReleasePermissionEnum.Autoclave || x == IprReleasePermissionEnum.AutoclaveAndWashers);
            if (!_operatorCanReleaseExternally)
            {
                var message = "You do not have the correct permission in IPR to release this extra process." + Environment.NewLine +
                              Environment.NewLine + "You may still end this process in HESSDA but will need to release the cycle through IPR.";
                ShowIPRDetails = false;
                RaiseNotificationRequest("IPR Operator Permission", message, () => UpdateExternalDisplayDetails());
            }
            else
                UpdateExternalDisplayDetails();
        }

        /// <summary>
        /// Loads the release profiles, adds a blank one, and sets each chamber's default profile
        /// before refreshing the display.
        /// </summary>
        private void GetExternalProfileList()
        {
            DataService.DispatchRequest(true, new GetAutoclaveEngineeringProfileListRequest(),
                                            (GetProfileListResponse response) =>
                                            {
                                                //add a blank profile in case all ipr chambers are run together.
                                                var tempProfileList = response.IprProfileList.ToList();
                                                tempProfileList.Add(new IprForeignKeyItem()
                                                                        {
                                                                            Id = Guid.Empty,
                                                                            Name = ""
                                                                        });
                                                // The blank entry has Guid.Empty as its id, the same
                                                // value a chamber gets in SetDefaultReleaseProfile
                                                // when no profile name matches.
                                                Profiles = new ObservableCollection<IprForeignKeyItem>(tempProfileList);
                                                SetDefaultReleaseProfile();
                                                UpdateExternalDisplayDetails();
                                            });
        }

        /// <summary>
        /// Builds one release row per chamber of the current cycle, matching each chamber's profile
        /// to a profile by name. For example, a chamber with profile "B" gets B's id, while an
        /// unknown name gets Guid.Empty.
        /// </summary>
        private void SetDefaultReleaseProfile()
        {
            if (Profiles != null)
                Chambers = new ObservableCollection<IprUpdateCycleChamberDTO>(
                    _iprMachineCycleStatusResult.Chambers.Select(c =>
                                                                    new IprUpdateCycleChamberDTO()
                                                                    {
                                                                        Id = c.Id,
                                                                        ChamberNo = c.ChamberNo,
                                                                        IPRReleaseProfileId = Profiles.Any(p => p.Name == c.ProfileName) ? Profiles.First(p => p.Name == c.ProfileName).Id : System.Guid.Empty
                                                                    }).ToList());
            else
                Chambers = new ObservableCollection<IprUpdateCycleChamberDTO>(
                    _iprMachineCycleStatusResult.Chambers.Select(c =>
                                                                    new IprUpdateCycleChamberDTO()
                                                                    {
                                                                        Id = c.Id,
                                                                        ChamberNo = c.ChamberNo,
                                                                        IPRReleaseProfileId = System.Guid.Empty
                                                                    }).ToList());
        }

        #endregion

        #region LookUp Loads

        /// <summary>
        /// Replaces the action list, then applies the default action in case the model was already
        /// loaded.
        /// </summary>
        private void LoadExtraProcessActions(IList<LookupHeaderDTO> list)
        {
            ExtraProcessActions = new ObservableCollection<LookupHeaderDTO>(list);
            CheckDefaultExtraProcessAction();
        }

        /// <summary>
        /// Sets the property, then adds the model's current note when editing, so a note no longer
        /// in the list still shows. That helper's callback raises the change again.
        /// </summary>
        private void LoadAutoclaveNotes(IList<ForeignKeyItem> list)
        {
            AutoclaveNotes = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                AutoclaveNotes.AddMachineNoteIfNotInList(Model.AutoclaveNoteId, () => RaisePropertyChanged(() => AutoclaveNotes));
            }
        }


        #endregion
    }
}
