/*
 * Runs the pack scan workflow for one screen. A typed or looked-up code goes to the server, and
 * the reply picks the next step: a failure alert, a warning popup, a soft-pack check, alternative
 * packing, an operator scan, pack alerts, set checking, reprint or an on-screen checklist. Most
 * paths end in a save followed by a print. The steps pass state through shared fields rather than
 * parameters: Model, _labelData, _acceptEntry, _lastScannedCode, _resultId, and the flags read in
 * OnNavigatedToView. Each popup step subscribes to an event-aggregator event before it opens the
 * popup, and its handler unsubscribes on the first call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region when it is navigated away from.
    /// The per-visit state is also reset in OnNavigatedToView.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IIAPMainViewModel))]
    public sealed class IAPMainViewModel :
        AddEditViewModel<IAPPackDTO>, IIAPMainViewModel, INavigationAware
    {
        private readonly ILookupsDataService _lookupsDataService;

        /// <summary>
        /// Holds the code after AuthorizationService.ScanValueApplyModifier has been applied, not
        /// the raw keyboard or scanner input.
        /// </summary>
        private string _scannedCode;
        private DelegateCommand _scanCommand;
        private DelegateCommand _PackLookUpCommand;
        /// <summary>
        /// Reused by every lookup. IAPScanPackLookUp overwrites its PackStatus and IsTrackable each
        /// time before opening the popup.
        /// </summary>
        private ScanPackLookUpFilterDTO Filter;
        private bool _isScanFocused;
        private ScanPackIAPDTO _lastScanResult;
        /// <summary>
        /// Set true when set checking finishes, or when it is skipped for a reprint. While true,
        /// IsOnScreenChecklist returns false. PrintRequest also passes it on to the print service.
        /// </summary>
        private bool _isSetCheckingCompleted;
        private bool _isOnScreenChecklistEnabled;
        private bool _isOnScreenChecklistCompleted;
        /// <summary>
        /// Set true only by SetCheckingCompleted and reset in SetChecking. It goes to the print
        /// request and to the reprint query as GroupItems.
        /// </summary>
        private bool _isGroupStock;
        /// <summary>
        /// Set in OnNavigatedToView from settings. Because of the else-if there, at most one of
        /// this flag and the typhoon flag is true, and vacuum wins when both are configured.
        /// </summary>
        private bool _checkVacuumPackFunction;
        private bool _checkTyphoonPackFunction;
        /// <summary>
        /// Copied from the latest scan result in OnPackScanned. It makes SetChecking skip set
        /// checking and makes CheckForReprint open a reprint view instead of saving.
        /// </summary>
        private bool _isReprintStatus;
        private bool _isLoanPack;
        /// <summary>
        /// Works with _acceptEntry to refuse the same code twice in a row. GetPackRequest records
        /// it just before the request is dispatched.
        /// </summary>
        private string _lastScannedCode;
        /// <summary>
        /// True after navigation, after a lookup, after a failed or finished scan
        /// (HandleScanResults with true) and in AcceptScanEntry. It is set false when a request is
        /// dispatched and when HandleScanResults is called with false.
        /// </summary>
        private bool _acceptEntry;
        private bool _isOnScreenChecklistMultiImage;
        /// <summary>
        /// The server id of the scan result in progress, used where no result object is in scope
        /// (operator cancel, checklist permission failure). HandleScanResults sets it back to null,
        /// and UpdateScanResultDetails skips a null id.
        /// </summary>
        private Guid? _resultId;
        private bool _isLookupCode;

        /// <summary>
        /// Label data from the scan response. UpdateLabelDetailAfterChecklist edits it, the save
        /// response replaces it, and PrintRequest prints from it.
        /// </summary>
        private MainLabelDataSourceDTO _labelData;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        /// <summary>
        /// Keeps the scan result between Warning sending its request and WarningConfirmed receiving
        /// the user's answer.
        /// </summary>
        private ScanPackIAPDTO scanPack;

        /// <summary>
        /// Filled by MEF property import after construction, so it is not available inside the
        /// constructor.
        /// </summary>
        [Import]
        public IIAPPrintService IAPPrintService { get; set; }

        [ImportingConstructor]
        public IAPMainViewModel(
            ILookupsDataService lookupsDataService,
            ISettingsService settingsService)
        {
            // The scan command and the lookup command are wired here, and neither has a CanExecute
            // check, so both stay enabled.
            _lookupsDataService = lookupsDataService;
            _scanCommand = new DelegateCommand(GetPackRequest);
            _PackLookUpCommand = new DelegateCommand(IAPScanPackLookUp);
            Filter = new ScanPackLookUpFilterDTO();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            // Sets the settings service on the converters' static Instance objects. Every binding
            // that uses those converters reads the service from the view model constructed last.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        /// <summary>
        /// Runs GetPackRequest. The view binds to it, and the ScannedCode setter and
        /// SetSelectedScannedCode also execute it directly.
        /// </summary>
        public ICommand DoScan
        {
            get
            {
                return _scanCommand;
            }
        }

        public ICommand PackLookUp
        {
            get
            {
                return _PackLookUpCommand;
            }
        }

        /// <summary>
        /// Raised with an empty Notification at the end of a scan step, so the view can react (for
        /// example by resetting the input). EndScanProcess and
        /// OnAlternativePackingStartProcessSaved both raise it.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                // The comparison is between the incoming raw value and the stored modified code.
                // Assigning a raw value that the modifier changes will therefore pass this check
                // again.
                if (_scannedCode != value)
                {
                    // The modifier returns the code to keep and whether it should be submitted
                    // straight away.
                    ScanValueModifierResult result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (result.IsAutoEnter)
                    {
                        // Auto-enter starts the scan synchronously, right after the change
                        // notification, without the user pressing enter.
                        DoScan.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Compared by reference. Code that edits the current result in place, such as
        /// SetCheckingCompleted, must call RaisePropertyChanged itself.
        /// </summary>
        public ScanPackIAPDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }
            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        /// <summary>
        /// Raises a change only on a real change, so setting true while it is already true notifies
        /// nothing.
        /// </summary>
        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        /// <summary>
        /// One-shot handler for the lookup popup's result. It unsubscribes first so a later publish
        /// is not handled twice. It acts only while the active module is IAPIssue, and a null
        /// result (nothing chosen) just returns focus to the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (AuthorizationService.ActiveModule == ModuleEnum.IAPIssue)
            {
                if (result != null)
                {
                    // The flag tells the server the code came from the lookup. It is cleared when
                    // the response arrives. The scan modifier is applied to the code here, and only
                    // the Execute call below starts a scan.
                    _isLookupCode = true;
                    _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                    RaisePropertyChanged(() => ScannedCode);
                    DoScan.Execute(null);
                }
                // Focus is requested whether or not a code was chosen, but only inside the
                // IAPIssue check.
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Opens the lookup popup. It sets _acceptEntry first so that the code just scanned can be
        /// picked again without the duplicate check in GetPackRequest refusing it.
        /// </summary>
        private void IAPScanPackLookUp()
        {
            _acceptEntry = true;

            // Released in SetSelectedScannedCode when the popup publishes its result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            // The base list has 19 statuses, and the setting checks below can append more.
            IList<TrackedEntityStatusEnum> visibleStatus = new List<TrackedEntityStatusEnum>();
            visibleStatus.Add(TrackedEntityStatusEnum.InUse);
            visibleStatus.Add(TrackedEntityStatusEnum.Clean);
            visibleStatus.Add(TrackedEntityStatusEnum.SingleUseClean);
            visibleStatus.Add(TrackedEntityStatusEnum.Repair);
            visibleStatus.Add(TrackedEntityStatusEnum.UnScanned);
            visibleStatus.Add(TrackedEntityStatusEnum.Missing);
            visibleStatus.Add(TrackedEntityStatusEnum.Quarantined);
            visibleStatus.Add(TrackedEntityStatusEnum.Unserviceable);
            visibleStatus.Add(TrackedEntityStatusEnum.PartiallyProcessed);
            visibleStatus.Add(TrackedEntityStatusEnum.BeingProcessed);
            visibleStatus.Add(TrackedEntityStatusEnum.Locked);
            visibleStatus.Add(TrackedEntityStatusEnum.OutsideServiced);
            visibleStatus.Add(TrackedEntityStatusEnum.NonStockUse);
            visibleStatus.Add(TrackedEntityStatusEnum.Assigned);
            visibleStatus.Add(TrackedEntityStatusEnum.Incomplete);
            visibleStatus.Add(TrackedEntityStatusEnum.Packed);
            visibleStatus.Add(TrackedEntityStatusEnum.StorageBeingPicked);
            visibleStatus.Add(TrackedEntityStatusEnum.NonStockIssued);
            visibleStatus.Add(TrackedEntityStatusEnum.SoftPackProcessing);

            // When the limited-use setting is on, 27 SMS statuses are added.
            if (SettingService.GetBooleanSetting(SettingEnum.IAPLimitedUseFunction))
            {
                visibleStatus.Add(TrackedEntityStatusEnum.SMSCapture);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSUnlocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackUnlocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackUnlocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedUnlocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSUnlockedReUse);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackUnlockedReUse);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackUnlockedReUse);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedUnlockedReUse);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSOverdue);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackLocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackLocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedLocked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSRevoked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSExpired);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackExpired);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackExpired);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedExpired);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackRevoked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackRevoked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedRevoked);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSReturned);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSWetPackReturned);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDryPackReturned);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSAbandonedReturned);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSReprocessed);
                visibleStatus.Add(TrackedEntityStatusEnum.SMSDisposed);
            }
            // The vacuum branch adds three statuses and the typhoon branch adds three. The typhoon
            // branch also includes two vacuum-pack statuses.
            if (_checkVacuumPackFunction)
            {
                visibleStatus.Add(TrackedEntityStatusEnum.VacuumPack);
                visibleStatus.Add(TrackedEntityStatusEnum.VacuumPackAwaitingDocumentation);
                visibleStatus.Add(TrackedEntityStatusEnum.VacuumPackRevoked);
            }
            else if (_checkTyphoonPackFunction)
            {
                visibleStatus.Add(TrackedEntityStatusEnum.TyphoonPackAwaitingDocumentation);
                visibleStatus.Add(TrackedEntityStatusEnum.VacuumPackRevoked);
                visibleStatus.Add(TrackedEntityStatusEnum.VacuumPackAwaitingDocumentation);
            }
            // Replaces whatever status array the shared filter held from an earlier lookup.
            Filter.PackStatus = visibleStatus.ToArray();
            Filter.IsTrackable = null;

            // The filter is passed as the navigation context of the popup region.
            NavigateToView(RegionNames.PopupRegion, ViewNames.ScanPackLookUpView, null, Filter);
        }

        /// <summary>
        /// Sends the current code to the server unless it repeats the last code while entry is
        /// closed. The response is handed to OnPackScanned.
        /// </summary>
        private void GetPackRequest()
        {
            // Blank or whitespace-only codes are ignored without a sound or a message.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Get Pack Request", "Start", ScannedCode, _acceptEntry, _lastScannedCode));
                // For example, while the scan of code "A" waits for the server or an operator
                // popup, _acceptEntry is false and _lastScannedCode is "A". Scanning "A" again
                // plays the failure sound and clears the box, but scanning "B" goes through.
                if (_acceptEntry || _lastScannedCode != ScannedCode)
                {
                    // When the current user is not a session user, the operator-process-complete
                    // hook is called before each new scan.
                    if (!AuthorizationService.IsSessionUser)
                    {
                        AuthorizationService.OnOperatorProcessComplete();
                    }
                    // Publishes Disable on the session user control event before the request goes
                    // out.
                    EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Disable);
                    // The last code is recorded and entry is closed before dispatch, so a repeat
                    // scan arriving while the request is in flight is refused.
                    _lastScannedCode = ScannedCode;
                    _acceptEntry = false;
                    DataService.DispatchRequest<GetPackForIAPRequest, IAPScanPackResponse>(
                        new GetPackForIAPRequest
                        {
                            ScanRequest = new ScanRequestDTO
                            {
                                ScannedCode = ScannedCode,
                                IsLookupCode = _isLookupCode
                            },
                            IncludeItemActionLabels = true
                        },
                        response =>
                        {
                            // The lookup flag is cleared only when the response arrives, so it
                            // applies to exactly one request.
                            _isLookupCode = false;
                            OnPackScanned(response.Entity, response.ScanPackResult, response.LabelData);
                        });
                }
                else
                {
                    SoundPlayerService.PlaySound("Failure.wav");
                    // Clearing goes through the setter, so the empty string also passes through
                    // the scan modifier.
                    ScannedCode = string.Empty;
                }
            }
        }

        /// <summary>
        /// Stores the server's answer in fields that later steps read, then routes by status.
        /// FailOnly goes to FailScan, and PassWarning or PassOrFail go to
        /// CheckForAlternativePacking.
        /// </summary>
        private void OnPackScanned(IAPPackDTO entity, ScanPackIAPDTO result, MainLabelDataSourceDTO label)
        {
            if (entity != null)
            {
                // A null entity is logged as "NULL", but result is dereferenced in both branches.
                log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}~{5}", "IAP Main - On Pack Scanned", "Start", result.IdentifiedCode, result.Status, entity.PackId, _acceptEntry));
            }
            else
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}~{5}", "IAP Main - On Pack Scanned", "Start", result.IdentifiedCode, result.Status, "NULL", _acceptEntry));
            }
            // Model is replaced even when the server sends no entity.
            this.Model = entity;
            _labelData = label;
            _isReprintStatus = result.IsReprintStatus;
            _isLoanPack = result.IsLoanPack;
            _resultId = result.Id;
            
            // Clears the checklist marker left in the label data. UpdateLabelDetailAfterChecklist
            // sets it again only if a checklist is completed for this pack.
            if(_labelData != null) {
                _labelData.LastIAPProcess = null;
            }
            // Any other status value stops here, with no sound, notification or refocus.
            switch (result.Status)
            {
                case ScanStatusEnum.FailOnly:
                    FailScan(result);
                    break;
                case ScanStatusEnum.PassWarning:
                case ScanStatusEnum.PassOrFail:
                    CheckForAlternativePacking(result);
                    break;
            }
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - On Pack Scanned", "End", result.IdentifiedCode, result.Status, _acceptEntry));
        }

        /// <summary>
        /// Shows the optional alert first, then records the failure with entry reopened.
        /// </summary>
        private void FailScan(ScanPackIAPDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result, true);
        }

        /// <summary>
        /// Shows the large failure popup only when the IAPFailAlert setting is on. Otherwise the
        /// failure is shown only through LastScanResult.
        /// </summary>
        private void OnFailedScan(ScanPackIAPDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.IAPFailAlert))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                LargeNotificationData data = new LargeNotificationData()
                {
                    Title = LanguageResources.ScanFailed_Tile,
                    Content = result.Information
                };
                // The pack's unique code is shown as extra information only when the server
                // returned a pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }
                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// When the popup closes, EndScanProcess runs again, so the view is notified and the scan
        /// box is refocused after the user dismisses it.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            this._largeNotificationView.Raise(
                new Confirmation() { Content = data },
                confirmation =>
                    {
                        EndScanProcess();
                    });
        }

        /// <summary>
        /// Fetches the warning text for the result's enumerated warning value, cast to long and
        /// filtered to the IAPAlert type, together with its notifications. The result is stored in
        /// scanPack only inside the callback, just before the warning screen opens.
        /// </summary>
        private void Warning(ScanPackIAPDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest { EntityFilter = new EnumeratedValuesFilterDTO() { EnumeratedValue = (long)result.EnumeratedWarningValue, Type = EnumeratedTypeEnum.IAPAlert, Notifications = result.Notifications } },
                   response =>
                   {
                       scanPack = result;
                       RaiseWarningScreen(response.Entity);
                   });
        }

        /// <summary>
        /// Copies the pack's identifiers into the warning DTO and opens the warning popup. The
        /// result must have a non-null Pack.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = this.scanPack.Pack.Id;
            dto.PackCode = this.scanPack.Pack.UniqueCode;
            dto.PackDescription = this.scanPack.Pack.Description;
            dto.PackUserCode = this.scanPack.Pack.UserCode;
            dto.PackGIAI = this.scanPack.Pack.GIAI;
            // The scanned lot wins over the pack's lot. For example, a ScannedLotNumber of 7 gives
            // "7", and a null ScannedLotNumber gives Pack.LotNumber as a string.
            dto.PackLot = this.scanPack.ScannedLotNumber.HasValue ? this.scanPack.ScannedLotNumber.ToString() : this.scanPack.Pack.LotNumber.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            // The subscription is taken before navigation so the popup's answer is caught, and
            // WarningConfirmed releases it.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            // The context is set on the popup region before the navigation request so the warning
            // view can read the DTO.
            RegionManager.Regions[RegionNames.PopupRegion].Context = dto;
            RegionManager.RequestNavigate(RegionNames.PopupRegion, ViewNames.WarningView.ToString());
        }

        /// <summary>
        /// A null DTO means the user cancelled the warning: the scan is failed and logged on the
        /// server. Any DTO means it was accepted: the result is turned into a plain pass with "OK"
        /// and continues at the soft-pack check, the same step PassOrFail reaches.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                this.scanPack.Status = ScanStatusEnum.FailOnly;
                HandleScanResults(this.scanPack, true);
            }
            else
            {
                this.scanPack.Status = ScanStatusEnum.PassOrFail;
                this.scanPack.Information = "OK";
                CheckForSoftPack(scanPack);
            }
        }
        
        /// <summary>
        /// The common step that shows a result. acceptEntry is true when the scan is over
        /// (failures, soft pack) and false when the flow goes on to set checking, reprint or save.
        /// A result without a pack gets a placeholder carrying the typed code, so the view always
        /// has a code to show.
        /// </summary>
        private void HandleScanResults(ScanPackIAPDTO result, bool acceptEntry)
        {
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Handle Scan Result", "Start", result.IdentifiedCode, result.Status.ToString(), _acceptEntry));
            if (result.Pack == null)
            {
                result.Pack = new PackTrackingIAPDTO()
                {
                    UniqueCode = this.ScannedCode
                };
            }
            this.LastScanResult = result;
            _acceptEntry = acceptEntry;

            // From here on, steps that log to the server must use the result's own Id. Calls that
            // rely on _resultId log nothing.
            _resultId = null;

            // A failed code stays in the box for the user to see. Any other status clears the box
            // and plays the success sound.
            if (result.Status == ScanStatusEnum.FailOnly)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                ScannedCode = string.Empty;
                SoundPlayerService.PlaySound("Success.wav");
            }
            
            // Every result path ends by notifying the view and refocusing the scan box.
            EndScanProcess();
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Handle Scan Result", "End", result.IdentifiedCode, result.Status.ToString(), _acceptEntry));
        }

        private void EndScanProcess()
        {
            this.ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Reopens entry and refocuses the box without clearing the code or notifying the view.
        /// </summary>
        private void AcceptScanEntry()
        {
            _acceptEntry = true;
            IsScanFocused = true;
        }

        /// <summary>
        /// Sends clinical, trackable packs to the operator check for vacuum or typhoon packing when
        /// either function is on. Every other pack follows its status. The result must have a
        /// non-null Pack here.
        /// </summary>
        private void CheckForAlternativePacking(ScanPackIAPDTO result)
        {
            if ((_checkVacuumPackFunction || _checkTyphoonPackFunction) && result.Pack.PackItemTypeName != null && result.Pack.PackItemTypeName == LookupNameEnum.PackTypeClinical && result.Pack.IsTrackable)
            {
                // On this branch a PassWarning result goes straight to the operator check, and
                // Warning is not called.
                CheckOperator(result, _checkVacuumPackFunction, _checkTyphoonPackFunction);
            }
            else
            {
                switch (result.Status)
                {
                    case ScanStatusEnum.PassWarning:
                        Warning(result);
                        break;
                    case ScanStatusEnum.PassOrFail:
                        CheckForSoftPack(result);
                        break;
                }
            }
        }

        /// <summary>
        /// Reached only after the operator check. A pack already in the vacuum-pack (or typhoon
        /// awaiting documentation) status is finished through the alternative packing view.
        /// Otherwise packing is started.
        /// </summary>
        private void AlternativePackingProcess(ScanPackIAPDTO result)
        {
            if (_checkVacuumPackFunction)
            {
                if (result.Pack.PackStatus == TrackedEntityStatusEnum.VacuumPack)
                {
                    EndVacuumPacking(result.Pack);
                }
                else if (SettingService.GetBooleanSetting(SettingEnum.IAPVacuumPackingEnableWetPack))
                {
                    StartVacuumPackingWithWetOption(result.Pack);
                }
                else
                {
                    StartVacuumPacking(result.Pack);
                }
            }
            else if (_checkTyphoonPackFunction)
            {
                if (result.Pack.PackStatus == TrackedEntityStatusEnum.TyphoonPackAwaitingDocumentation)
                {
                    EndTyphoonPacking(result.Pack);
                }
                else
                {
                    StartTyphoonPacking(result.Pack);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before starting vacuum packing. Pack.PackId must have a value when
        /// the user confirms.
        /// </summary>
        private void StartVacuumPacking(PackTrackingIAPDTO pack)
        {
            StringBuilder message = new StringBuilder(LanguageResources.VacuumPackMsg);
            message.Append(Environment.NewLine);
            message.Append(pack.Description);
            message.Append(Environment.NewLine);
            message.Append(LanguageResources.ConfirmProceedPrompt);
            string okText = LanguageResources.StartPackingBtn_Text;
            string cancelText = LanguageResources.Generic_CancelButtonText;

            // If the user cancels, nothing else runs in this method.
            this.RaiseConfirmInteractionRequest(LanguageResources.VacuumPackTitle, message.ToString(), okText, cancelText, (confirmed) =>
            {
                if (confirmed)
                {
                    this.SaveStartAlternativePackingProcess(pack.PackId.Value, AlternativePackingMethodEnum.VacuumPack);
                }
            });
        }

        /// <summary>
        /// Offers dry and wet packing as two quick options, neither pre-checked. The chosen
        /// option's EnumName is parsed back into the method that is saved.
        /// </summary>
        private void StartVacuumPackingWithWetOption(PackTrackingIAPDTO pack)
        {
            OptionsViewModel options = new OptionsViewModel();
            var quickOptions = new ObservableCollection<OptionViewModel>();
            OptionViewModel dryPack = new OptionViewModel() { EnumName = AlternativePackingMethodEnum.DryPack.ToString(), Text = LanguageResources.VacuumPackMethod_Dry, IsChecked = false };
            quickOptions.Add(dryPack);
            OptionViewModel wetPack = new OptionViewModel() { EnumName = AlternativePackingMethodEnum.WetPack.ToString(), Text = LanguageResources.VacuumPackMethod_Wet, IsChecked = false };
            quickOptions.Add(wetPack);
            StringBuilder message = new StringBuilder(LanguageResources.VacuumPackMsg);
            // Builds the prompt as the message, two newlines, the pack description, two newlines,
            // then the method prompt.
            message.AppendFormat("{0}{0}{1}{0}{0}{2}", Environment.NewLine, pack.Description, LanguageResources.VacuumPackMethodPrompt);
            options.UserPrompt = message.ToString();
            options.QuickOptions = quickOptions;

            this.RaiseQuickOptionRequest(LanguageResources.VacuumPackTitle, options, (confirmed, response) =>
            {
                AlternativePackingMethodEnum packingmethod;
                // Nothing is saved if the dialog is cancelled or the selected name does not parse
                // as a packing method.
                if (confirmed && Enum.TryParse(response.SelectedQuickOption.EnumName, out packingmethod))
                {
                    this.SaveStartAlternativePackingProcess(pack.PackId.Value, packingmethod);
                }
            });
        }

        /// <summary>
        /// Records the start of alternative packing on the server. Only a successful response goes
        /// on to printing. A failed response gets no further handling here.
        /// </summary>
        private void SaveStartAlternativePackingProcess(Guid id, AlternativePackingMethodEnum packingMethod)
        {
            DataService.DispatchRequest<SaveIAPAlternativePackingStartRequest, MainLabelDataResponse>(
                new SaveIAPAlternativePackingStartRequest { PackId = id, PackingMethod = packingMethod },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        OnAlternativePackingStartProcessSaved(response.Entity);
                    }
                });
        }

        private void OnAlternativePackingStartProcessSaved(MainLabelDataSourceDTO labelData)
        {
            // Checklists print only when the media setting allows them and either an alternative
            // checklist or at least one checklist is configured. For example,
            // PrintMediaWithChecklist true, PrintAlternativeChecklist false and NoOfCheckLists 0
            // gives false.
            bool printChecklist = labelData.PrintOption.PrintMediaWithChecklist && (labelData.PrintOption.PrintAlternativeChecklist || labelData.PrintOption.NoOfCheckLists > 0);
            // Compared with the call in PrintRequest, the third flag is false here instead of
            // _isGroupStock, and the last flag is false instead of the checklist-completed state.
            IAPPrintService.IAPPrintRequest(labelData, false, false, true, true, true, printChecklist, true, false);
            this.ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Opens the alternative packing view for this pack, with the vacuum method in the
        /// FromFunction query value.
        /// </summary>
        private void EndVacuumPacking(PackTrackingIAPDTO pack)
        {
            UriQuery query = new UriQuery();
            query.Add("id", pack.PackId.ToString());
            query.Add("FromFunction", AlternativePackingMethodEnum.VacuumPack.ToString());
            NavigateToView(RegionNames.PopupRegion, ViewNames.IAPAlternativePackingView, query, null);
        }

        /// <summary>
        /// Same flow as StartVacuumPacking, with typhoon text and the Typhoon method.
        /// </summary>
        private void StartTyphoonPacking(PackTrackingIAPDTO pack)
        {
            StringBuilder message = new StringBuilder(LanguageResources.TyphoonPackMsg);
            message.Append(Environment.NewLine);
            message.Append(pack.Description);
            message.Append(Environment.NewLine);
            message.Append(LanguageResources.ConfirmProceedPrompt);
            string okText = LanguageResources.StartPackingBtn_Text;
            string cancelText = LanguageResources.Generic_CancelButtonText;

            this.RaiseConfirmInteractionRequest(LanguageResources.TyphoonPackTitle, message.ToString(), okText, cancelText, (confirmed) =>
            {
                if (confirmed)
                {
                    this.SaveStartAlternativePackingProcess(pack.PackId.Value, AlternativePackingMethodEnum.Typhoon);
                }
            });
        }

        /// <summary>
        /// Opens the alternative packing view with the typhoon method in the FromFunction query
        /// value.
        /// </summary>
        private void EndTyphoonPacking(PackTrackingIAPDTO pack)
        {
            UriQuery query = new UriQuery();
            query.Add("id", pack.PackId.ToString());
            query.Add("FromFunction", AlternativePackingMethodEnum.Typhoon.ToString());
            NavigateToView(RegionNames.PopupRegion, ViewNames.IAPAlternativePackingView, query, null);
        }

        /// <summary>
        /// Runs only on the pass path. Model must be non-null because IsSoftPack is read from it. A
        /// soft pack ends the scan here (pass or fail) and never reaches the operator check, alerts
        /// or save.
        /// </summary>
        private void CheckForSoftPack(ScanPackIAPDTO result)
        {
            if (this.Model.IsSoftPack)
            {
                result.Information += "   (Soft Pack)";
                // Simplifies to: fail if PackId is null or empty, or if the IAPProduceSoftPack
                // setting is off. For example, a valid id with the setting on goes to the else
                // branch.
                if (result.Pack.PackId == null || result.Pack.PackId == Guid.Empty || (result.Pack.PackId != null && !SettingService.GetBooleanSetting(SettingEnum.IAPProduceSoftPack)))
                {
                    this.RaiseNotificationRequest(LanguageResources.ProduceSoftPack_Failed, LanguageResources.ProduceSoftPack_Disabled);
                    result.Status = ScanStatusEnum.FailOnly;
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: Soft pack check failed");
                }
                else
                {
                    UriQuery query = new UriQuery();
                    query.Add("id", result.Pack.PackId.ToString());
                    // Opens the soft-pack popup behind an operator scan that needs the
                    // ProduceSoftPack permission. The result is handled right afterwards, without
                    // waiting for the popup.
                    this.NavigateToViewWithOperatorScan(RegionNames.PopupRegion, ViewNames.ProduceSoftPackView, new PermissionEnum[] { PermissionEnum.ProduceSoftPack }, query, null, false);
                }
                HandleScanResults(result, true);
            }
            else
            {
                // Non-soft packs go to the operator check with neither alternative-packing flag
                // set.
                CheckOperator(result, false, false);
            }
        }

        /// <summary>
        /// Asks for an operator scan with one permission picked in order: vacuum, typhoon, reprint,
        /// otherwise IAPProcess. The cancel event is subscribed first and released in the callback
        /// or in OnOperatorCancelled. A successful check goes on to alternative packing, a
        /// skill-level failure, or the pack alerts.
        /// </summary>
        private void CheckOperator(ScanPackIAPDTO result, bool isVacuumPackCheck, bool isTyphoonPackCheck)
        {
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Check Operator", "Start", result.IdentifiedCode, result.Status, _acceptEntry));
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Subscribe(OnOperatorCancelled);
            PermissionEnum permissionsRequired = PermissionEnum.IAPProcess;
            if (isVacuumPackCheck)
            {
                permissionsRequired = PermissionEnum.IAPVacuumPack;
            }
            else if (isTyphoonPackCheck)
            {
                permissionsRequired = PermissionEnum.IAPTyphoonPack;
            }
            else if (result.IsReprintStatus)
            {
                permissionsRequired = PermissionEnum.IAPPrint;
            }
            this.AuthorizationService.RaiseOperatorScanRequest(
                new OperatorRequirements()
                     {
                         PermissionsRequired = new PermissionEnum[] { permissionsRequired }, 
                         Callback = (authorised) =>
                                   {
                                       // Releasing here keeps a later cancel event from failing a
                                       // scan whose operator check has already answered.
                                       EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OnOperatorCancelled);
                                       if (authorised)
                                       {
                                           log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Check Operator", "Authorised", result.IdentifiedCode, result.Status, _acceptEntry));
                                           if (isVacuumPackCheck)
                                           {
                                               UpdateScanResultDetails(result.Id, "Client Operator scan authorised. Vacuum pack process");
                                               AlternativePackingProcess(result);
                                           }
                                           else if (isTyphoonPackCheck)
                                           {
                                               UpdateScanResultDetails(result.Id, "Client Operator scan authorised. Typhoon pack process");
                                               AlternativePackingProcess(result);
                                           }
                                           else if (this.AuthorizationService.OperatorSkillLevel < result.Pack.PackSkillLevel)
                                           {
                                               result.Status = ScanStatusEnum.FailOnly;
                                               result.Information = String.Format(LanguageResources.PackSkillLevelIncorrect, result.Pack.PackSkillLevel);
                                               UpdateScanResultDetails(result.Id, String.Format("Client Operator scan failed: {0}", result.Information));
                                               HandleScanResults(result, true);
                                           }
                                           else
                                           {
                                               UpdateScanResultDetails(result.Id, "Client Operator scan authorised");
                                               // Stamps the authorised operator on the label data
                                               // before alerts and printing. _labelData must be
                                               // non-null on this path.
                                               _labelData.PackedBy = this.AuthorizationService.OperatorFullName;
                                               _labelData.PackedByID = this.AuthorizationService.OperatorPackerRef;
                                                //Now get the pack alerts
                                                GetPackAlerts(result);
                                           }
                                       }
                                       else
                                       {
                                           // The reprint wording is used when the result was a
                                           // reprint. The scan is failed only after the user
                                           // dismisses the notification.
                                           string message = LanguageResources.UserHasInsufficientPermsProcessPack;
                                           if (result.IsReprintStatus)
                                           {
                                               message = LanguageResources.UserHasInsufficientPermsReprintPack;
                                           }
                                           this.RaiseNotificationRequest(LanguageResources.PermissionErrorDenialTitle, message, LanguageResources.Generic_OK_ButtonText, () =>
                                           {
                                               result.Status = ScanStatusEnum.FailOnly;
                                               result.Information = message;
                                               UpdateScanResultDetails(result.Id, String.Format("Client Operator scan failed: {0}", result.Information));
                                               HandleScanResults(result, true);
                                           });
                                       }
                                   }
                     });
        }
        
        /// <summary>
        /// Builds a fresh failed result, which has no pack or Id, so the server update uses
        /// _resultId. HandleScanResults then fills in a placeholder pack from ScannedCode.
        /// </summary>
        private void OnOperatorCancelled(object obj)
        {
            log.Debug(string.Format("{0}~{1}~{2}", "IAP Main - Operator Cancelled", "Start", _acceptEntry));
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OnOperatorCancelled);
            ScanPackIAPDTO result = new ScanPackIAPDTO();
            result.Status = ScanStatusEnum.FailOnly;
            result.Information = "Operator scan cancelled";
            UpdateScanResultDetails(_resultId, "Client Operator scan cancelled");
            HandleScanResults(result, true);
        }

        /// <summary>
        /// Appends text to the server's scan record and ignores the response. Null or empty ids are
        /// skipped, so calls made after _resultId was cleared send nothing.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest()
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response =>
                    {
                        //Finish
                    });
            }
        }

        /// <summary>
        /// Filled by MEF property import, used only by GetPackAlerts.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }
        
        /// <summary>
        /// Shows pack alerts only for non-reprint scans whose pack has an alert or flag assigned.
        /// The callback decides between set checking and failure. Other scans go straight to set
        /// checking.
        /// </summary>
        private void GetPackAlerts(ScanPackIAPDTO result)
        {
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Get Pack Alerts", "Start", result.IdentifiedCode, result.Status, _acceptEntry));
            if ((!result.IsReprintStatus) && result.Pack.IsAlertOrFlagAssigned)
            {
                this.PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.Id,
                    ScannedArea = ScannedAreaEnum.IAP,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            SetChecking(result);
                        }
                        else
                        {
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            result.Status = ScanStatusEnum.FailOnly;
                            result.Information = info;
                            HandleScanResults(result, true);
                        }
                    }
                });
            }
            else
            {
                SetChecking(result);
            }
            // Written as soon as the alert request starts, which can be before its callback has
            // run.
            log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Get Pack Alerts", "End", result.IdentifiedCode, result.Status, _acceptEntry));
        }

        /// <summary>
        /// Resets the checking flags, then picks one of three routes: reprint (no set check), set
        /// checking when the pack is trackable with item GIAIs and the function and setting are on,
        /// or straight on towards the checklist and save.
        /// </summary>
        private void SetChecking(ScanPackIAPDTO result)
        {
            _isSetCheckingCompleted = false;
            _isGroupStock = false;
            if (_isReprintStatus)
            {
                // Auto-Printing will take place - No Set Check
                _isSetCheckingCompleted = true;
                // The result is shown as a pass and entry stays closed before the reprint view
                // opens.
                HandleScanResults(result, false);
                CheckForReprint();
            }
            else if (result.Pack.IsTrackable && Model.HasAnyItemGIAI && AuthorizationService.HasSetCheckingFunction && SettingService.GetBooleanSetting(SettingEnum.IAPSetCheckingEnabled))
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Set Checking", "Set Check", result.IdentifiedCode, result.Status, _acceptEntry));
                // Set checking needs the IAPSetChecking permission in addition to the function and
                // setting checks above.
                if (AuthorizationService.HasPermission(PermissionEnum.IAPSetChecking))
                {
                    // Subscribed before the popup opens, and SetCheckingCompleted releases it. The
                    // pass result is shown first, so the box is cleared while the popup is open.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(SetCheckingCompleted);
                    HandleScanResults(result, false);
                    UriQuery query = new UriQuery();
                    query.Add("id", result.Pack.PackId.ToString());
                    NavigateToView(RegionNames.PopupRegion, ViewNames.SetCheckingView, query, null);
                }
                else
                {
                    // Without permission, the scan is failed only after the user dismisses the
                    // notification.
                    RaiseNotificationRequest(LanguageResources.PermissionErrorDenialTitle, LanguageResources.UserHasInsufficientPermsSetCheckPack, LanguageResources.Generic_OK_ButtonText, () =>
                    {
                        result.Status = ScanStatusEnum.FailOnly;
                        result.Information = LanguageResources.UserHasInsufficientPermsSetCheckPack;
                        UpdateScanResultDetails(result.Id, "Client Operator set checking failed: " + result.Information);
                        HandleScanResults(result, true);
                    });
                }
            }
            else
            {
                HandleScanResults(result, false);
                CheckForReprint();
            }
        }
        
        /// <summary>
        /// Handles the set checking popup's answer. The checking flags become true even when the
        /// popup was cancelled. A null pack means it was cancelled: the shown result is changed to
        /// a pending failure and entry is reopened without saving.
        /// </summary>
        private void SetCheckingCompleted(PackFullDTO pack)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(SetCheckingCompleted);
            _isSetCheckingCompleted = true;
            _isGroupStock = true;
            if (pack != null)
            {
                log.Debug(string.Format("{0}~{1}~{2}", "IAP Main - Set Checking Completed", "Set Checked", _acceptEntry));
                UpdateLabelDetailAfterChecklist(pack, IAPProcessEnum.SetChecked);
                // Carries the version returned by set checking into the save request that follows.
                Model.Version = pack.Version;
                CheckForReprint();
            }
            else
            {
                log.Debug(string.Format("{0}~{1}~{2}", "IAP Main - Set Checking Completed", "Set Checked Cancelled", _acceptEntry));
                // The existing result object is edited in place, so the change is raised by hand.
                LastScanResult.Status = ScanStatusEnum.FailOnly;
                LastScanResult.Information = LanguageResources.SetCheckingPending;
                RaisePropertyChanged(() => LastScanResult);
                AcceptScanEntry();
            }
        }

        /// <summary>
        /// For reprints, opens one of three reprint views with the pack id, limited-use flag and
        /// grouping flag. The extended view wins over the classic one when both settings are on.
        /// Other scans go on to the checklist check, which leads to a save.
        /// </summary>
        private void CheckForReprint()
        {
            log.Debug(string.Format("{0}~{1}~{2}", "IAP Main - Check For Reprint", "Start", _isReprintStatus));
            if (_isReprintStatus)
            {
                // Entry is reopened before the reprint view opens, and this path does not call
                // Save.
                AcceptScanEntry();
                UriQuery query = new UriQuery();
                query.Add("id", this.Model.PackId.ToString());
                query.Add("IsLimitedUsePack", this.Model.IsLimitedUsePack.ToString());
                query.Add("GroupItems", _isGroupStock.ToString());
                if (SettingService.GetBooleanSetting(SettingEnum.IAPReprintAlternativeFunctionEnabled))
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.IAPReprintExtendedOptionView, query, null);
                }
                else if (SettingService.GetBooleanSetting(SettingEnum.IAPReprintOnlySingleOptionEnabled))
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.IAPReprintClassicView, query, null);
                }
                else
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.IAPReprintOptionView, query, null);
                }
            }
            else
            {
                CheckForOnScreenChecklist();
            }
            log.Debug(string.Format("{0}~{1}~{2}", "IAP Main - Check For Reprint", "End", _isReprintStatus));
        }

        /// <summary>
        /// Chooses between the on-screen checklist and an immediate save.
        /// </summary>
        private void CheckForOnScreenChecklist()
        {
            if (IsOnScreenChecklist())
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Check For Touch Screen Checklist", "Is TS", this.Model.PackId, _acceptEntry));
                OnScreenChecklist(this.Model.PackId);
            }
            else
            {
                log.Debug(string.Format("{0}~{1}", "IAP Main - Check For Touch Screen Checklist", "Not TS"));
                Save();
            }
        }

        /// <summary>
        /// Needs the IAPSetChecking permission. It subscribes to the touch-screen event before
        /// opening the multi-image or original checklist view. Without permission, the shown result
        /// is changed to a failure once the notification is dismissed.
        /// </summary>
        private void OnScreenChecklist(Guid Id)
        {
            if (AuthorizationService.HasPermission(PermissionEnum.IAPSetChecking))
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Touch Screen Checklist", "Start", Id, _acceptEntry));
                _isOnScreenChecklistCompleted = false;
                EventAggregator.GetEvent<TouchScreenSetCheckingProcessingEvent>().Subscribe(OnScreenChecklistComplete);
                UriQuery query = new UriQuery();
                query.Add("id", Id.ToString());
                if (_isOnScreenChecklistMultiImage)
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.SetCheckingTouchScreenView, query, null);
                }
                else
                {
                    NavigateToView(RegionNames.PopupRegion, ViewNames.SetCheckingTouchScreenOriginalView, query, null);
                }
            }
            else
            {
                RaiseNotificationRequest(LanguageResources.PermissionErrorDenialTitle, LanguageResources.UserHasInsufficientPermsTouchScreenPack, LanguageResources.Generic_OK_ButtonText, () =>
                {
                    LastScanResult.Status = ScanStatusEnum.FailOnly;
                    LastScanResult.Information = LanguageResources.UserHasInsufficientPermsTouchScreenPack;
                    // _resultId has already been cleared by HandleScanResults on this path, so
                    // this update is skipped.
                    UpdateScanResultDetails(_resultId, "Client Operator On screen checklist failed: " + LastScanResult.Information);
                    RaisePropertyChanged(() => LastScanResult);
                    AcceptScanEntry();
                });
            }
        }

        /// <summary>
        /// A non-null pack means the checklist was confirmed: the label data is updated, the
        /// version is copied and the pack is saved. Null means it was cancelled, and only entry is
        /// reopened.
        /// </summary>
        private void OnScreenChecklistComplete(PackFullDTO pack)
        {
            EventAggregator.GetEvent<TouchScreenSetCheckingProcessingEvent>().Unsubscribe(OnScreenChecklistComplete);
            if (pack != null)
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Touch Screen Complete", "Confirmed", pack.Id, _acceptEntry));
                _isOnScreenChecklistCompleted = true;
                UpdateLabelDetailAfterChecklist(pack, IAPProcessEnum.TouchScreenChecked);
                Model.Version = pack.Version;
                Save();
                
                
            }
            else
            {
                AcceptScanEntry();
                log.Debug(string.Format("{0}~{1}", "IAP Main - Touch Screen Complete", "Cancelled", _acceptEntry));
            }
        }

        /// <summary>
        /// True only when the checklist is enabled for this workstation, set checking has not
        /// already been done, the print option asks for at least one checklist and the label has
        /// items. For example, 2 checklists and 5 items give true unless set checking was completed
        /// first. PrintOption must be non-null when _labelData is set.
        /// </summary>
        private bool IsOnScreenChecklist()
        {
            if (_isOnScreenChecklistEnabled && !_isSetCheckingCompleted && _labelData != null && _labelData.PrintOption.NoOfCheckLists > 0 && _labelData.Items != null && _labelData.Items.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches each checked pack item to a label item by Id and updates its printed checked
        /// state and missing details. Pack items with no matching label item are skipped.
        /// </summary>
        private void UpdateLabelDetailAfterChecklist(PackFullDTO pack, IAPProcessEnum process)
        {
            if (pack != null && _labelData != null)
            {
                _labelData.LastIAPProcess = process;
                _labelData.LastIAPProcessOperatorId = AuthorizationService.OperatorId;
                if (pack.Items != null)
                {
                    foreach (var packItem in pack.Items)
                    {
                        MainLabelPackItemDTO item = _labelData.Items.FirstOrDefault(x => x.Id == packItem.Id);
                        if (item != null)
                        {
                            // After set checking, an item counts as checked when it has a GIAI.
                            // After the touch-screen checklist, it counts as checked when its
                            // status is Checked or Missing.
                            if(process == IAPProcessEnum.SetChecked) {
                                item.PrintChecked = item.HasPackItemGIAI;
                            } else {
                                item.PrintChecked = (packItem.SetCheckingStatus == SetCheckingItemStatusEnum.Checked || packItem.SetCheckingStatus == SetCheckingItemStatusEnum.Missing);
                            }
                            if (packItem.MissingQuantity != null)
                            {
                                item.MissingQuantity = packItem.MissingQuantity;
                                // For example, Quantity 10 with MissingQuantity 3 gives
                                // ActualQuantity 7.
                                item.ActualQuantity = item.Quantity - item.MissingQuantity.Value;
                                // Replaced on every update, so reasons from an earlier checklist
                                // are not kept.
                                item.MissingReasons = new List<MainLabelMissingReasonDTO>();
                                // Only repair or service records with no return date and a type
                                // other than OSU count. Records with the same type and reason text
                                // are merged, so two such records give one reason with Quantity 2
                                // and the first record's creation date.
                                foreach (PackRepairServiceDTO missing in packItem.ItemRepairService.Where(x => x.ReturnDate == null && x.Type != RepairServiceTypeEnum.OSU))
                                {
                                    MainLabelMissingReasonDTO reason = item.MissingReasons.FirstOrDefault(x => x.ReasonType == missing.Type && x.ReasonText == missing.Reason);
                                    if (reason != null)
                                    {
                                        reason.Quantity++;
                                    }
                                    else
                                    {
                                        item.MissingReasons.Add(new MainLabelMissingReasonDTO()
                                        {
                                            Id = Guid.NewGuid(),
                                            ReasonType = missing.Type,
                                            ReasonText = missing.Reason,
                                            ConcessionStatus = ConcessionStatusEnum.None,
                                            Quantity = 1,
                                            CreationDate = missing.CreationDate
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the saved label, with checklists when the print options allow. The last flag
        /// reports whether either kind of checklist was completed. Entry is reopened whether or not
        /// there was label data to print.
        /// </summary>
        private void PrintRequest()
        {
            if (_labelData != null)
            {
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Print Request", "Start", _labelData.Id, _acceptEntry));
                bool printChecklist = _labelData.PrintOption.PrintMediaWithChecklist && (_labelData.PrintOption.PrintAlternativeChecklist || _labelData.PrintOption.NoOfCheckLists > 0);
                // The assembled-by details are switched on for every print from this screen.
                _labelData.ShowAssembledBy = true;
                // PrintingCompleted releases this subscription when the print service reports
                // back.
                EventAggregator.GetEvent<PrintingCompletedEvent>().Subscribe(PrintingCompleted);
                IAPPrintService.IAPPrintRequest(_labelData, false, _isGroupStock, true, true, true, printChecklist, true, (_isSetCheckingCompleted || _isOnScreenChecklistCompleted));
                
            }
            AcceptScanEntry();
        }

        /// <summary>
        /// Only releases the subscription and logs. It reads _labelData and Model, so both must
        /// still be set when printing finishes.
        /// </summary>
        private void PrintingCompleted(bool completed)
        {
            EventAggregator.GetEvent<PrintingCompletedEvent>().Unsubscribe(PrintingCompleted);
            log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Printing Completed", _labelData.Id, this.Model.PackId, _acceptEntry));
        }

        /// <summary>
        /// Puts the cursor back in the scan box whenever the view regains focus.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            IsScanFocused = true;
        }

        /// <summary>
        /// Resets the screen on every arrival and reads the checklist and alternative-packing
        /// settings afresh. Setting changes therefore take effect on the next navigation, not in
        /// the middle of a scan.
        /// </summary>
        public override void OnNavigatedToView(
            NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Setting null through the setter also passes null through the scan modifier.
            this.ScannedCode = null;
            this.IsScanFocused = true;
            this.LastScanResult = null;
            _acceptEntry = true;

            _isOnScreenChecklistEnabled = SettingService.GetBooleanSetting(SettingEnum.IAPOnScreenChecklistEnabled);
            _isOnScreenChecklistMultiImage = SettingService.GetBooleanSetting(SettingEnum.IAPOnScreenChecklistMultipleImages);

            //Check station config
            if (_isOnScreenChecklistEnabled)
            {
                // The workstation setting can only switch the checklist off, never on.
                if (SettingService.GetBooleanSetting(SettingEnum.IAPStationConfigOnScreenChecklist))
                {
                    if (!AuthorizationService.WorkstationAllowIAPOnScreenChecklist)
                    {
                        _isOnScreenChecklistEnabled = false;
                    }
                }
            }

            // Both flags are cleared first so a setting turned off since the last visit takes
            // effect.
            _checkVacuumPackFunction = false;
            _checkTyphoonPackFunction = false;

            // Each function needs both its enabled and its trackable setting. Vacuum is checked
            // first.
            if (SettingService.GetBooleanSetting(SettingEnum.IAPVacuumPackEnabled) && SettingService.GetBooleanSetting(SettingEnum.IAPVacuumPackEnabledTrackable))
            {
                _checkVacuumPackFunction = true;
            }
            else if (SettingService.GetBooleanSetting(SettingEnum.IAPTyphoonPackEnabled) && SettingService.GetBooleanSetting(SettingEnum.IAPTyphoonPackEnabledTrackable))
            {
                _checkTyphoonPackFunction = true;
            }
        }

        /// <summary>
        /// The model comes only from scan responses, so no default model is built.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            //No Create Available
        }

        /// <summary>
        /// Saves the scanned pack with the loan flag from the scan result. On success it replaces
        /// the label data with the server's, prints it and publishes a null PackPriorityHeaderDTO.
        /// On failure it shows an error and reopens entry once the message is dismissed.
        /// </summary>
        protected override void DispatchSaveRequest(Action<IAPPackDTO> onSaved)
        {
            log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Save Request", "Start", this.Model.PackId, _acceptEntry));

            this.Model.IsLoanPack = _isLoanPack;
            this.DataService.DispatchRequest<SaveIAPIssueRequest, IAPSavePackResponse>(
                new SaveIAPIssueRequest { Entity = this.Model, IncludeItemActionLabels = true },
                (response) =>
                {
                    if (response.IsSuccess)
                    {
                        // Later steps (printing and PrintingCompleted) read the label data
                        // returned by the save, not the one from the scan.
                        this._labelData = response.LabelData;
                        log.Debug(string.Format("{0}~{1}~{2}~{3}~{4}", "IAP Main - Save Request", "Saved", this.Model.PackId, _labelData.Id, _acceptEntry));
                        PrintRequest();
                        base.EventAggregator.GetEvent<CompositePresentationEvent<PackPriorityHeaderDTO>>().Publish(null);
                    }
                    else
                    {
                        log.Debug(string.Format("{0}~{1}~{2}~{3}", "IAP Main - Save Request", "Error", this.Model.PackId, _acceptEntry));
                        string popupTile = "Error on Item Update";
                        string errorPopupMessage = "The update of the Item was not successful.  Please disregard any print produced for this Item.";
                        RaiseNotificationRequest(popupTile, errorPopupMessage, () =>
                        {
                            AcceptScanEntry();
                        });
                    }
                });
        }
        
        /// <summary>
        /// Saving is allowed only for operators with the IAPProcess permission.
        /// </summary>
        public override bool CanSave() 
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.IAPProcess);
        }
        
        /// <summary>
        /// Exposes the large failure popup's interaction request for the view to bind to.
        /// </summary>
        public IInteractionRequest LargeNotificationView
        {
            get
            {
                return this._largeNotificationView;
            }
        }

        /// <summary>
        /// One static logger named after this class. Its debug lines join fields with "~", starting
        /// with the area and the stage name.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
