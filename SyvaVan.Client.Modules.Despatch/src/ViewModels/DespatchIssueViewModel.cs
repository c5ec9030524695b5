/*
 * Runs the despatch issue screen. The operator scans single packs or whole trolleys, and the
 * server checks each scan. The client then checks for duplicates, shows warning popups and runs
 * pack alerts, and each pack that passes becomes a row in PacksToIssue; issuing builds a
 * DespatchIssueDTO from those rows, saves it and prints the returned documents. A trolley is
 * processed one pack at a time: _packsFromTrolley, _packScanCount, _addingPacksFromTrolley and
 * _failedPacks hold the loop state, and each step is driven by publishing
 * DispatchIssueAddFromPackValidationEvent. Warning popups answer through aggregator events, so
 * scanPack and the two saved callbacks carry the pending scan across that gap. OnViewActivated
 * must subscribe those handlers, and InitViewData must create _trolleysAdded, before any trolley
 * or warning flow runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Client.Modules.Despatch.Interactivity;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchIssueViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchIssueViewModel : AddEditViewModel<DespatchIssueDTO>, IDespatchIssueViewModel
    {
        /// <summary>
        /// Content object handed to the trolley selection popup; CallSelectTrolley fills Trolleys
        /// with the staged-for-issue list, already sorted by UniqueCode.
        /// </summary>
        public sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        /// <summary>
        /// One row of PacksToIssue wrapped around a DespatchIssuePackFullDTO. Most properties read
        /// straight through to the model or its PackTracking; only Id, Quantity and IsLastScan
        /// raise change notifications.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private DespatchIssuePackFullDTO _model;
            /// <summary>
            /// Row identity that AddPack sets with Guid.NewGuid, separate from the pack's own Id,
            /// so each row stays distinct from every other row.
            /// </summary>
            private Guid _Id;
            private bool _isLastScan;

            /// <summary>
            /// isLastScan true marks the new row as the latest scan; ClearIsLastScanSetting resets
            /// every row before the next scan result is applied.
            /// </summary>
            public PackViewModel(DespatchIssuePackFullDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }

            public DespatchIssuePackFullDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _Id; }
                set
                {
                    if (_Id != value)
                    {
                        _Id = value;
                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            public Guid PackId
            {
                get { return _model.PackTracking.PackId; }
            }

            public DateTime DateTimeLoaded
            {
                get { return _model.DateTimeLoaded; }
            }

            public string PackItemType
            {
                get { return _model.PackTracking.PackItemType; }
            }

            public string UniqueCode
            {
                get { return _model.PackTracking.UniqueCode; }
            }

            public string UserCode
            {
                get { return _model.PackTracking.UserCode; }
            }

            public string Description
            {
                get { return _model.PackTracking.Description; }
            }

            public string GIAI
            {
                get { return _model.PackTracking.GIAI; }
            }

            /// <summary>
            /// Writes through into the model, so both GetIssuePack and UpdateTotalQuantity see an
            /// edited quantity.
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

            public string DefaultTransferPoint
            {
                get { return _model.PackTracking.DefaultTransferPointName; }
            }

            public string IssueToTransferPoint
            {
                get { return _model.IssueToTransferPointName; }
            }

            public int Lot
            {
                get { return _model.LotNumber; }
            }

            /// <summary>
            /// Empty for rows that were scanned singly; rows added from a trolley show that
            /// trolley's name.
            /// </summary>
            public string Trolley
            {
                get
                {
                    if (Model.Trolley != null)
                        return _model.Trolley.Description;

                    return string.Empty;
                }
            }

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
            /// Flattens the row into the transfer DTO that IssuePackRequest adds to the saved
            /// model; PackTracking and the display names are not carried over.
            /// </summary>
            public DespatchIssuePackDTO GetIssuePack()
            {
                return new DespatchIssuePackDTO
                {
                    Id = _model.Id,
                    DateTimeLoaded = _model.DateTimeLoaded,
                    DefaultTransferPointId = _model.DefaultTransferPointId,
                    IssueTransferPointId = _model.IssueTransferPointId,
                    IsTrackable = _model.IsTrackable,
                    LotNumber = _model.LotNumber,
                    Quantity = _model.Quantity,
                    Trolley = _model.Trolley,
                    AddedByTrolley = _model.AddedByTrolley,

                };
            }

            /// <summary>
            /// Two rows are equal when their row Id and lot number match. AddPack gives each row a
            /// new Guid, so ObservableCollection.Remove(SelectedPack) matches only that row.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackViewModel;
                if (other != null)
                {
                    return Id.Equals(other.Id) && _model.LotNumber.Equals(other._model.LotNumber);
                }
                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }

        private readonly IDespatchPrintService _despatchPrintService;
        /// <summary>
        /// Full trolley list for the site as last loaded; EditedList derives the pickable subset
        /// from it.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _trolleyList;
        /// <summary>
        /// Staged-for-issue subset of _trolleyList, ordered by UniqueCode; rebuilt whenever a
        /// trolley's status is changed locally by lock or unlock.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _editedtrolleyList;
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Set only by SetSelectedScannedCode and cleared in the scan response, so just the one
        /// request built from a lookup result carries IsLookupCode.
        /// </summary>
        private bool _isLookupCode;
        private PackViewModel _selectedPack;
        private ScanPackDespatchIssueDTO _lastScanResult;
        /// <summary>
        /// Fixed in OnNavigatedToView. Requests send _selectedCostCentreId for CostCentre and
        /// _selectedTransferPointId otherwise, which stays Guid.Empty for the default types.
        /// </summary>
        private DespatchTypeEnum _despatchType;
        private Guid _selectedTransferPointId;
        private string _selectedTransferPointName;
        private Guid _selectedCostCentreId;
        private bool _allowTrolley;
        private int _totalQuantity;
        private string _quickIssueTrolley;
        /// <summary>
        /// Packs from the current trolley that could not be added; created fresh in
        /// AddPacksFromTrolley and listed in the summary by AfterAddPacksFromTrolley.
        /// </summary>
        private IList<PackTrackingDespatchIssueDTO> _failedPacks;
        /// <summary>
        /// Index into _packsFromTrolley of the pack being processed; ProcessNextPackForTrolley
        /// advances it.
        /// </summary>
        private int _packScanCount;
        private IList<ScanPackDespatchIssueDTO> _packsFromTrolley;
        private DespatchTrolleyPackDTO _scannedTrolley;

        /// <summary>
        /// Saved by RaiseWarningScreen so WarningConfirmed, which arrives later through an event,
        /// continues in either the single-scan flow or the trolley flow.
        /// </summary>
        private Action<ScanPackDespatchIssueDTO> _noAlertFoundCallback;
        private Action<bool, string, ScanPackDespatchIssueDTO> _alertFoundCallback;


        private readonly DelegateCommand _editQuantityCommand;
        private readonly DelegateCommand _removePackCommand;
        private readonly DelegateCommand _addFromTrolleyCommand;
        private readonly DelegateCommand _cancelDespatchCommand;
        private readonly DelegateCommand _issuePackCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _LocatePackCommand;

        private ObservableCollection<PackViewModel> _packsToIssue;
        private string _issueTypeLabel;
        private DespatchPrintOptionsData _printOptionsData;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private readonly InteractionRequest<Confirmation> _notificationWithCodeView;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        private readonly InteractionRequest<Confirmation> _despatchPrintOption;
        /// <summary>
        /// Pack Ids of trackable packs added as new rows; RemovePack, cancelPacks and a successful
        /// save take them out again.
        /// </summary>
        private List<Guid> _addedPackIds;
        /// <summary>
        /// Trolley Ids collected by AddPack, one entry per pack added from a trolley; cancelPacks
        /// unlocks each entry. Created in InitViewData, not the constructor.
        /// </summary>
        private List<Guid> _trolleysAdded;
        private bool _isScanFocused;
        private bool _addingPacksFromTrolley;
        /// <summary>
        /// Set by WarningConfirmed when the operator accepts a pack warning; AddPack then writes
        /// _warningDTO as warning history. Reset at the start of every pack result.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;
        /// <summary>
        /// Trolley counterpart of the pack warning flag; set only when the accepted trolley warning
        /// has pack-specific flags, which AfterAddPacksFromTrolley then records.
        /// </summary>
        private bool _hasTrolleyWarningAchnowledged;
        private TrolleyWarningDTO _trolleyWarningDTO;
        private ScanTrolleyResultDTO _scanTrolleyResultDTO;
        /// <summary>
        /// Scan result behind the pack warning currently on screen; Warning sets it and
        /// RaiseWarningScreen and WarningConfirmed read it.
        /// </summary>
        private ScanPackDespatchIssueDTO scanPack;

        /// <summary>
        /// The scan command has no CanExecute, so DispatchGetPackRequest filters blank codes
        /// itself. The colour converters are shared instances, and each receives the settings
        /// service here.
        /// </summary>
        [ImportingConstructor]
        public DespatchIssueViewModel(IDespatchDataService despatchDataService,
            IDespatchPrintService despatchPrintService, ISettingsService settingsService)
        {
            _despatchPrintService = despatchPrintService;
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _addFromTrolleyCommand = new DelegateCommand(AddFromTrolley, CanAddFromTrolley);
            _cancelDespatchCommand = new DelegateCommand(CancelDespatch);
            _issuePackCommand = new DelegateCommand(IssuePack, CanIssuePack);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _packsToIssue = new ObservableCollection<PackViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            _notificationWithCodeView = new InteractionRequest<Confirmation>();
            _selectTrolley = new InteractionRequest<Confirmation>();
            _despatchPrintOption = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _addedPackIds = new List<Guid>();

            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand LocatePack
        {
            get { return _LocatePackCommand; }
        }

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand AddFromTrolleyCommand
        {
            get { return _addFromTrolleyCommand; }
        }

        public ICommand CancelDespatchCommand
        {
            get { return _cancelDespatchCommand; }
        }

        public ICommand IssuePackCommand
        {
            get { return _issuePackCommand; }
        }

        /// <summary>
        /// Hidden when DisabledQuantityEdit is on; the same setting makes a repeated non-trackable
        /// pack and lot fail as a duplicate in IsDuplicatePack.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get { return !SettingService.GetBooleanSetting(SettingEnum.DisabledQuantityEdit); }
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

        public string IssueTypeLabel
        {
            get { return _issueTypeLabel; }
            set
            {
                if (_issueTypeLabel != value)
                {
                    _issueTypeLabel = value;
                    RaisePropertyChanged(() => IssueTypeLabel);
                }
            }
        }

        public int TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// The incoming value passes through ScanValueApplyModifier, and the modified code is what
        /// gets stored. When the modifier reports auto-enter, the scan is dispatched at once
        /// without a key press.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackDespatchIssueDTO LastScanResult
        {
            get { return _lastScanResult; }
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
        /// Edit and Remove both depend on the selection, so their enabled state is refreshed on
        /// every change.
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
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToIssue
        {
            get { return _packsToIssue; }
        }

        /// <summary>
        /// Receives a chosen lookup result and unsubscribes first, so a result is handled only
        /// once. A null result means nothing was picked, and only focus returns to the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // This marks the request as a lookup code. The response callback resets it so the
                // next normal scan is not treated as a lookup. The modifier is applied without its
                // auto-enter, so only the DoScan below dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }
            IsScanFocused = true;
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

        /// <summary>
        /// Blank or whitespace codes send nothing. Packs already listed are sent so the server can
        /// reject them. Non-trackable id and lot pairs are sent only when quantity edit is
        /// disabled; otherwise a repeat scan is allowed and AddPack adds to that row's quantity.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var scanRequest = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };
                if (PacksToIssue != null)
                {
                    scanRequest.ExistingTrackablePackIds = PacksToIssue.Where(x => x.Model.IsTrackable).Select(x => x.PackId).ToList();
                    if (SettingService.GetBooleanSetting(SettingEnum.DisabledQuantityEdit))
                    {
                        scanRequest.ExistingNTPs = PacksToIssue.Where(x => !x.Model.IsTrackable).Select(x => new PackIdAndLotDTO
                        {
                            Id = x.PackId,
                            Lot = x.Lot
                        }).ToList();
                    }
                }
                DataService.DispatchRequest<GetPackForDespatchIssueRequest, DespatchIssueScannedPackResponse>(
                    new GetPackForDespatchIssueRequest
                    {
                        ScanRequest = scanRequest,
                        DespatchType = _despatchType,
                        TPId = _despatchType == DespatchTypeEnum.CostCentre ? _selectedCostCentreId : _selectedTransferPointId,
                    }, response =>
                    {
                        _isLookupCode = false;
                        _addingPacksFromTrolley = false;
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        /// <summary>
        /// Same exclusion lists as a single scan, but one request covers every pack on the trolley.
        /// The response stores the per-pack results and starts the loop at index 0.
        /// </summary>
        private void DispatchGetPacksFromTrolleyRequest(DespatchTrolleyPackDTO trolley)
        {
            var scanRequest = new ScanRequestDTO
            {
                ExistingTrackablePackIds = PacksToIssue.Where(x => x.Model.IsTrackable).Select(x => x.PackId).ToList()
            };
            if (SettingService.GetBooleanSetting(SettingEnum.DisabledQuantityEdit))
            {
                scanRequest.ExistingNTPs = PacksToIssue.Where(x => !x.Model.IsTrackable).Select(x => new PackIdAndLotDTO
                {
                    Id = x.PackId,
                    Lot = x.Lot
                }).ToList();
            }
            DataService.DispatchRequest<GetPacksForDespatchIssueRequest, DespatchIssueScannedPacksResponse>(
                new GetPacksForDespatchIssueRequest
                {
                    ScanRequest = scanRequest,
                    Trolley = trolley,
                    DespatchType = _despatchType,
                    TPId = _despatchType == DespatchTypeEnum.CostCentre ? _selectedCostCentreId : _selectedTransferPointId,
                }, response =>
                {
                    ClearIsLastScanSetting();
                    _addingPacksFromTrolley = true;
                    _packScanCount = 0;
                    _packsFromTrolley = response.ScanPackResults;
                    _scannedTrolley = trolley;
                    OnPacksScanned();
                });
        }

        /// <summary>
        /// Clears any earlier warning acceptance, so AddPack does not write warning history for a
        /// pack that was never warned.
        /// </summary>
        private void OnPackScanned(ScanPackDespatchIssueDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    OnSuccessfulScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    OnWarningScan(result);
                    break;
                case ScanStatusEnum.Fail:
                    FailScan(result);
                    break;
            }
        }

        /// <summary>
        /// An empty result list means the loop never starts, so AfterAddPacksFromTrolley is not
        /// reached and the trolley is not locked.
        /// </summary>
        private void OnPacksScanned()
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            if (_packsFromTrolley.Any())
            {
                ScanNextPackFromTrolley(_packsFromTrolley[_packScanCount]);
            }
        }

        /// <summary>
        /// Handles one trolley pack. The first pack comes from OnPacksScanned, and later ones
        /// arrive through DispatchIssueAddFromPackValidationEvent. The null published after the
        /// last pack ends the loop, and the _addingPacksFromTrolley guard ignores events once
        /// trolley mode is off.
        /// </summary>
        private void ScanNextPackFromTrolley(ScanPackDespatchIssueDTO result)
        {
            if (_addingPacksFromTrolley)
            {
                ClearIsLastScanSetting();
                if (result == null)
                {
                    AfterAddPacksFromTrolley(_scannedTrolley);
                }
                else
                {
                    switch (result.Status)
                    {
                        case ScanStatusEnum.Success:
                            PackFromTrolleySuccessful(result, _scannedTrolley);
                            break;
                        case ScanStatusEnum.Warning:
                            PackFromTrolleyWarning(result, _scannedTrolley);
                            break;
                        case ScanStatusEnum.Fail:
                            PackFromTrolleyFailed(result);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each single-pack outcome ends here. A success clears the scan box for the next code,
        /// while a failure keeps the failed code on screen; both paths refocus the box.
        /// </summary>
        private void HandleScanResults(ScanPackDespatchIssueDTO result)
        {
            LastScanResult = result;
            if (result.Status == ScanStatusEnum.Fail)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
                ScannedCode = string.Empty;
            }

            EndScanProcess();
        }

        /// <summary>
        /// ScannedCodeValidated notifies the view that the scan has finished, and focus returns to
        /// the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Appends a client-side failure reason to the server's scan record. It is skipped when the
        /// scan has no Id or an empty Guid, and the empty callback means the response is not used.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {

            if (scanId.HasValue)
            {
                if (scanId != null && scanId != Guid.Empty)
                {
                    DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,
                        new UpdateScanResultRequest
                        {
                            EntityId = scanId.Value,
                            AdditionalInformation = additionalInformation
                        },
                        response =>
                        {

                        });
                }
            }
        }

        /// <summary>
        /// Shows the optional popup first, then records the failure.
        /// </summary>
        private void FailScan(ScanPackDespatchIssueDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        /// <summary>
        /// Runs only when DisplayScanFailurePopup is on. The text is Information followed by each
        /// notification on its own line. With AllowNotificationCodes the popup carries a six-digit
        /// TargetCode from 100000 to 999998, since Random.Next excludes its upper bound. The pack's
        /// UniqueCode is added when known.
        /// </summary>
        private void OnFailedScan(ScanPackDespatchIssueDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.DisplayScanFailurePopup))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var sb = new StringBuilder(result.Information);
                if (result.Notifications != null && result.Notifications.Count > 0)
                {
                    foreach (var notification in result.Notifications)
                    {
                        sb.AppendFormat("{0}{1}", Environment.NewLine, notification);
                    }
                }

                if (SettingService.GetBooleanSetting(SettingEnum.AllowNotificationCodes))
                {
                    var random = new Random();
                    var data = new NotificationWithCodeData { Title = "SCAN FAILED", Content = sb.ToString(), TargetCode = random.Next(100000, 999999).ToString("D6") };
                    if (result.Pack != null && result.Pack.UniqueCode != null)
                        data.AdditionalInfo = result.Pack.UniqueCode;
                    RaiseNotificationWithCodeView(data);
                }
                else
                {
                    var data = new LargeNotificationData { Title = "SCAN FAILED", Content = sb.ToString() };
                    if (result.Pack != null && result.Pack.UniqueCode != null)
                        data.AdditionalInfo = result.Pack.UniqueCode;
                    RaiseLargeNotificationView(data);
                }
            }
        }

        /// <summary>
        /// Closing either popup ends the scan process again, which refocuses the scan box after the
        /// operator dismisses it.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation =>
            {
                EndScanProcess();
            });
        }

        private void RaiseNotificationWithCodeView(NotificationWithCodeData data)
        {
            _notificationWithCodeView.Raise(new Confirmation { Content = data }, confirmation =>
            {
                EndScanProcess();
            });
        }
        /// <summary>
        /// Injected by MEF as a property import; GetPackAlerts uses it whenever a scanned pack has
        /// an alert assigned.
        /// </summary>
        [Import]

        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// A duplicate fails through FailScan. Otherwise the alert check runs, and its result
        /// decides whether the pack is added.
        /// </summary>
        private void OnSuccessfulScan(ScanPackDespatchIssueDTO result)
        {
            if (!IsDuplicatePack(result, FailScan))
            {
                GetPackAlerts(result, NoAlertFound, AlertFound);
            }
        }

        /// <summary>
        /// Trolley variant: duplicates go to _failedPacks and the loop moves on, and passing the
        /// trolley lets AddPack copy that pack's trolley quantity and load time.
        /// </summary>
        private void PackFromTrolleySuccessful(ScanPackDespatchIssueDTO result, DespatchTrolleyPackDTO trolley)
        {
            if (!IsDuplicatePack(result, FailDuplicatePackFromTrolley))
            {
                GetPackAlerts(result, (dto) => AddPack(dto, trolley), AlertFoundForPackFromTrolley);
            }
        }

        /// <summary>
        /// Duplicates are rejected before the warning popup is shown; if the operator accepts the
        /// warning, WarningConfirmed resumes with these same callbacks.
        /// </summary>
        private void OnWarningScan(ScanPackDespatchIssueDTO result)
        {
            if (!IsDuplicatePack(result, FailScan))
            {
                DisplayWarningMessage(result, NoAlertFound, AlertFound);
            }
        }

        private void PackFromTrolleyWarning(ScanPackDespatchIssueDTO result, DespatchTrolleyPackDTO trolley)
        {
            if (!IsDuplicatePack(result, FailDuplicatePackFromTrolley))
            {
                DisplayWarningMessage(result, (dto) => AddPack(dto, trolley), AlertFoundForPackFromTrolley);
            }
        }

        /// <summary>
        /// When the alert blocks the pack, the failure text goes to the server scan record and the
        /// result is marked Fail, so HandleScanResults plays the failure sound and keeps the code
        /// on screen.
        /// </summary>
        private void AlertFound(bool canProceed, string info, ScanPackDespatchIssueDTO result)
        {
            if (canProceed)
            {
                AddPack(result);
            }
            else
            {
                UpdateScanResultDetails( result.Id,
                    "Scan Failed in client: Alert failed: " + info);
                result.Status = ScanStatusEnum.Fail;
                result.Information = info;
            }

            HandleScanResults(result);
        }

        /// <summary>
        /// A blocked trolley pack is not reported one by one; it joins _failedPacks for the
        /// summary, and the loop continues.
        /// </summary>
        private void AlertFoundForPackFromTrolley(bool canProceed, string info, ScanPackDespatchIssueDTO result)
        {
            if (canProceed)
            {
                AddPack(result, _scannedTrolley);
            }
            else
            {
                _failedPacks.Add(result.Pack);
                ProcessNextPackForTrolley();
            }
        }

        private void NoAlertFound(ScanPackDespatchIssueDTO result)
        {
            AddPack(result);
            HandleScanResults(result);
        }

        /// <summary>
        /// Duplicate trolley packs are recorded silently and the loop moves on.
        /// </summary>
        private void FailDuplicatePackFromTrolley(ScanPackDespatchIssueDTO result)
        {
            _failedPacks.Add(result.Pack);
            ProcessNextPackForTrolley();
        }

        /// <summary>
        /// Server-rejected trolley packs can show the failure popup, if that setting is on, and
        /// they are also listed in the end summary.
        /// </summary>
        private void PackFromTrolleyFailed(ScanPackDespatchIssueDTO result)
        {
            OnFailedScan(result);
            _failedPacks.Add(result.Pack);
            ProcessNextPackForTrolley();
        }

        /// <summary>
        /// Advances the trolley loop through the event aggregator. Example: with three results,
        /// index 0 publishes result 1 and index 1 publishes result 2. At index 2, Count 3 equals 2
        /// + 1, so null is published, and ScanNextPackFromTrolley turns that into
        /// AfterAddPacksFromTrolley.
        /// </summary>
        private void ProcessNextPackForTrolley()
        {
            if (_packsFromTrolley == null || _packsFromTrolley.Count == _packScanCount + 1)
            {
                EventAggregator.GetEvent<DispatchIssueAddFromPackValidationEvent>().Publish(null);
            }
            else
            {
                _packScanCount++;
                EventAggregator.GetEvent<DispatchIssueAddFromPackValidationEvent>().Publish(_packsFromTrolley[_packScanCount]);
            }
        }

        /// <summary>
        /// Sets the result to Fail, records the reason and calls the callback when the scan
        /// duplicates a row. Trackable packs are duplicates when any row has the same PackId,
        /// whatever the settings. Non-trackable packs must match both PackId and lot, using the
        /// scanned lot when one is given, and they fail only when DisabledQuantityEdit is on.
        /// </summary>
        private bool IsDuplicatePack(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> callback)
        {
            if (PacksToIssue == null)
            {
                return false;
            }
            if (result.Pack.IsTrackable)
            {
                var dupPack = PacksToIssue.FirstOrDefault(p => p.PackId == result.Pack.PackId);
                if (dupPack != null)
                {
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Item already added";
                    UpdateScanResultDetails(result.Id,
                        "Scan Failed in client: " + result.Information);
                    callback(result);
                    return true;
                }
                return false;
            }
            else
            {
                // Example: a pack stored with lot 3 but scanned as lot 5 is compared against rows
                // with lot 5.
                int lot = result.Pack.LotNumber;
                if (result.ScannedLotNumber != null)
                {
                    lot = result.ScannedLotNumber.Value;
                }
                var dupPack = PacksToIssue.FirstOrDefault(p => (p.PackId == result.Pack.PackId && p.Lot == lot));
                if (dupPack != null)
                {
                    if (SettingService.GetBooleanSetting(SettingEnum.DisabledQuantityEdit))
                    {
                        result.Status = ScanStatusEnum.Fail;
                        result.Information = "Item already added";
                        UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                        callback(result);
                        return true;
                    }
                }
            }
            return false;
        }

        private void DisplayWarningMessage(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            Warning(result, noAlertFoundCallback, alertFoundCallback);
        }

        /// <summary>
        /// Removes the latest-scan marker from every row before the next result sets a new one.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PacksToIssue == null)
            {
                return;
            }
            foreach (var item in PacksToIssue)
            {
                item.IsLastScan = false;
            }
        }

        /// <summary>
        /// An assigned alert plays the failure sound and hands control to PackAlertService. The
        /// callback closes over result, so the decision (canProceed, info) returns with the right
        /// pack. Packs without an alert take the no-alert path at once.
        /// </summary>
        private void GetPackAlerts(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            if (result.Pack.IsAlertAssigned)
            {
                SoundPlayerService.PlaySound("Failure.wav");
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.DespatchIssue,
                    Callback = (canProceed, info) => alertFoundCallback(canProceed, info, result)
                });
            }
            else
            {
                noAlertFoundCallback(result);
            }
        }

        /// <summary>
        /// Asks the server to describe the warning flags on the result, along with its
        /// notifications, pack Id and scanned lot. scanPack is set only when the reply arrives,
        /// just before the popup opens.
        /// </summary>
        private void Warning(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications,
                    EntityId = result.Pack.Id,
                    EntityType = TrackedEntityTypeEnum.Item,
                    ScannedLotNumber = result.ScannedLotNumber
                }
            }, response =>
            {
                scanPack = result;
                RaiseWarningScreen(response.Entity, noAlertFoundCallback, alertFoundCallback);
            });
        }

        /// <summary>
        /// Copies the pack's identity onto the WarningDTO, using the scanned lot when present and
        /// the pack lot otherwise. It then opens WarningView in PopupRegion with the DTO as region
        /// context. The answer returns through CompositePresentationEvent&lt;WarningDTO&gt;, which
        /// OnViewActivated binds to WarningConfirmed.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackLot = scanPack.ScannedLotNumber != null ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            _noAlertFoundCallback = noAlertFoundCallback;
            _alertFoundCallback = alertFoundCallback;
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A null answer means the warning was refused. The scan fails and then either joins the
        /// trolley failures or is handled as a single failed scan. An accepted warning is kept for
        /// history, and the scan is marked Success with "OK" before the normal alert check resumes
        /// with the saved callbacks.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            _warningDTO = dto;
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                _hasWarningAcknowledged = false;
                scanPack.Status = ScanStatusEnum.Fail;
                if (_addingPacksFromTrolley)
                {
                    _failedPacks.Add(scanPack.Pack);
                    ProcessNextPackForTrolley();
                }
                else
                {
                    HandleScanResults(scanPack);
                }
            }
            else
            {
                _hasWarningAcknowledged = true;
                scanPack.Status = ScanStatusEnum.Success;
                scanPack.Information = "OK";
                GetPackAlerts(scanPack, _noAlertFoundCallback, _alertFoundCallback);
            }
        }

        /// <summary>
        /// Stamps the active module and saves the accepted warning; the response is not used.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;
                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(new SaveWarningRequest
                {
                    Entity = _warningDTO
                }, response =>
                {

                });
            }
        }

        /// <summary>
        /// Builds a row from an accepted scan. The lot is the scanned lot if given, otherwise the
        /// pack lot. A single scan adds quantity 1 with the current regional time. A trolley pack
        /// first copies quantity, load time and despatch transfer point from the matching trolley
        /// entry onto result.Pack, so the model below picks those values up.
        /// </summary>
        private void AddPack(ScanPackDespatchIssueDTO result, DespatchTrolleyPackDTO trolley = null)
        {
            var packFromScan = result.Pack;
            int lot = packFromScan.LotNumber;

            if (result.ScannedLotNumber != null)
            {
                lot = result.ScannedLotNumber.Value;
            }
            if (trolley != null)
            {
                var packFromTrolley = trolley.Packs.FirstOrDefault(p => p.PackId == packFromScan.Id && p.LotNumber == lot);
                if (packFromTrolley != null)
                {

                    packFromScan.Quantity = packFromTrolley.Quantity;
                    packFromScan.DateTimeLoaded = packFromTrolley.DateTimeLoaded;
                    packFromScan.DespatchTransferPointId = packFromTrolley.DespatchTransferPointId;
                    packFromScan.DespatchTransferPointName = packFromTrolley.DespatchTransferPointName;
                }
            }
            var pack = new DespatchIssuePackFullDTO
            {
                Id = result.Pack.Id,
                DateTimeLoaded = trolley == null ? base.GetCurrentDateAndTimeInRegion() : result.Pack.DateTimeLoaded != null ? result.Pack.DateTimeLoaded.Value : base.GetCurrentDateAndTimeInRegion(),
                Quantity = trolley == null ? 1 : result.Pack.Quantity,
                DefaultTransferPointId = result.Pack.DefaultTransferPointId,
                IsTrackable = result.Pack.IsTrackable,
                PackTracking = result.Pack,
                LotNumber = lot,
                Trolley = trolley == null ? null : new ForeignKeyItem { Id = trolley.Id, Description = trolley.DespatchTrolleyName },
                AddedByTrolley = trolley == null ? false : true
            };

            if (trolley != null)
            {
                _trolleysAdded.Add(trolley.Id);
            }


            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }
            // With no transfer point chosen at navigation, the pack's own DespatchTransferPointId
            // is read with .Value, so that id must be present in that case.
            if (_selectedTransferPointId != Guid.Empty)
            {
                pack.IssueTransferPointId = _selectedTransferPointId;
                pack.IssueToTransferPointName = _selectedTransferPointName;
            }
            else
            {
                pack.IssueTransferPointId = result.Pack.DespatchTransferPointId.Value;
                pack.IssueToTransferPointName = result.Pack.DespatchTransferPointName;
            }
            // Merges only into a row that was scanned singly with the same PackId and lot.
            // Example: a non-trackable pack with lot 5 scanned twice with quantity edit allowed
            // gives one row of quantity 2. Trolley packs always get a row of their own.
            var packModel = PacksToIssue.FirstOrDefault(p => p.PackId == pack.PackTracking.PackId && p.Lot == pack.LotNumber && p.Model.Trolley == null);
            if (packModel != null && !pack.AddedByTrolley)
            {
                packModel.Quantity += pack.Quantity;
                if (trolley == null)
                {
                    packModel.IsLastScan = true;
                }
            }
            else
            {
                var packvm = new PackViewModel(pack, true);
                packvm.Id = Guid.NewGuid();
                // New rows go to the top, so the latest scan is shown first.
                PacksToIssue.Insert(0, packvm);
                if (result.Pack.IsTrackable)
                {
                    _addedPackIds.Add(pack.Id);
                }
            }

            // For trolley packs, results handling and the total are deferred to
            // AfterAddPacksFromTrolley, which updates the total once for the whole trolley.
            if (trolley == null)
            {
                HandleScanResults(result);
                UpdateTotalQuantity();
            }

            if (_addingPacksFromTrolley)
            {
                ProcessNextPackForTrolley();
            }
        }

        /// <summary>
        /// Quantity is editable only on non-trackable rows scanned singly; trackable rows are
        /// single items, and trolley rows keep the trolley's quantity.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.IsTrackable && !SelectedPack.Model.AddedByTrolley;
        }

        /// <summary>
        /// Opens the quantity dialog seeded with the row's quantity. Confirming writes the value
        /// back and recomputes the total, and focus returns to the scan box either way.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }
            _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = new EditQuantityDespatchData { Quantity = SelectedPack.Quantity, InformationMessage = "Note - Items will be recorded with the same lot number, with no separate check if the Item has been autoclaved" } }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var updatedPack = (EditQuantityDespatchData)confirmation.Content;
                    SelectedPack.Quantity = updatedPack.Quantity;
                    UpdateTotalQuantity();
                }
                IsScanFocused = true;
            });

        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// SelectedPack is read inside the answer callback, so the row removed is the one still
        /// selected at that moment. A trolley row also asks the server to take the pack off its
        /// trolley; that request has no response handler.
        /// </summary>
        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description), answer =>
            {
                if (answer)
                {
                    if (SelectedPack.Model.AddedByTrolley)
                    {
                        DataService.DispatchRequest<RemoveTrolleyPackRequest, EmptyResponse>(new RemoveTrolleyPackRequest
                            {
                                PackId = SelectedPack.PackId,
                                TrolleyId = SelectedPack.Model.Trolley.Id
                            });
                        
                    }
                    _addedPackIds.Remove(SelectedPack.Model.Id);
                    PacksToIssue.Remove(SelectedPack);
                    UpdateTotalQuantity();

                }

                IsScanFocused = true;
            });
        }

        private bool CanCancelDespatch()
        {
            return true;
        }

        /// <summary>
        /// Asks for confirmation only when rows exist. On confirmation, trolleys locked for this
        /// issue are released before navigating back.
        /// </summary>
        private void CancelDespatch()
        {
            if (!CanCancelDespatch())
            {
                throw new InvalidOperationException();
            }
            if (PacksToIssue.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel Despatch", "Are you sure you wish to cancel the issue of Items?",
                    c =>
                    {
                        if (c)
                        {
                            cancelPacks();
                            GoBack();
                        }
                    });
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// Unlocks each trolley in _trolleysAdded on the server and marks it StagedForIssue
        /// locally, so it returns to the picker.
        /// </summary>
        private void cancelPacks()
        {
            foreach (var id in _trolleysAdded)
            {
                UnLockTrolleyFromIssue(id);
            }
            _addedPackIds.Clear();

        }

        /// <summary>
        /// Issue is enabled only while rows exist; UpdateTotalQuantity and InitViewData refresh
        /// this state.
        /// </summary>
        private bool CanIssuePack()
        {
            if (PacksToIssue.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the print options. The trolley split is offered only when every row came from a
        /// trolley and the rows hold more than one distinct Trolley value. The
        /// Invoice_Number_Split_Options string then picks the reference split: "Trolley" falls back
        /// to transfer point when that option is not shown, "TransferPoint" splits by transfer
        /// point, and any other value combines.
        /// </summary>
        private void IssuePack()
        {
            if (!CanIssuePack())
            {
                throw new InvalidOperationException();
            }

            _printOptionsData = new DespatchPrintOptionsData
            {
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
                OverrideDefaultCopies = false,
                InvoiceQty = null,
                StatementQty = null,
                DeliveryNoteQty = null,
                TransferDeliveryNoteQty = null,
                TrolleyDeliveryNoteQty = null
            };
            _printOptionsData.ReferenceSplitOn = SettingService.GetStringSetting(SettingEnum.Invoice_Number_Split_Options);
            if (PacksToIssue.Any(x => x.Model.Trolley != null))
            {
                if (PacksToIssue.Where(x => x.Model.Trolley == null).Count() == 0)
                {
                    if (PacksToIssue.Select(x => x.Model.Trolley).Distinct().Count() > 1)
                    {
                        _printOptionsData.ShowTrolleyOption = true;
                    }
                }
            }

            switch (_printOptionsData.ReferenceSplitOn)
            {
                case "Trolley":
                    if (_printOptionsData.ShowTrolleyOption)
                    {
                        _printOptionsData.ReferenceSplitByTrolley = true;
                        _printOptionsData.ReferenceSplitByTP = false;
                        _printOptionsData.ReferenceCombine = false;
                    }
                    else
                    {
                        _printOptionsData.ReferenceSplitByTrolley = false;
                        _printOptionsData.ReferenceSplitByTP = true;
                        _printOptionsData.ReferenceCombine = false;
                    }
                    break;
                case "TransferPoint":
                    _printOptionsData.ReferenceSplitByTrolley = false;
                    _printOptionsData.ReferenceSplitByTP = true;
                    _printOptionsData.ReferenceCombine = false;
                    break;
                default:
                    _printOptionsData.ReferenceSplitByTrolley = false;
                    _printOptionsData.ReferenceSplitByTP = false;
                    _printOptionsData.ReferenceCombine = true;
                    break;
            }
            _printOptionsData.PrintingSplitByTP = SettingService.GetBooleanSetting(SettingEnum.Invoice_Printing_Split);
            _printOptionsData.PrintingCombine = !_printOptionsData.PrintingSplitByTP;
            // More than one distinct issue transfer point sets MultipleTransferPoints. Otherwise,
            // with a transfer point split, ReferenceCombine is also set true while
            // ReferenceSplitByTP stays true. Example: setting "Trolley" with all rows from one
            // trolley gives split by transfer point, and with a single transfer point combine as
            // well.
            if (PacksToIssue.Where(x => x.Model.IssueTransferPointId != null).Select(x => x.Model.IssueTransferPointId).Distinct().Count() > 1)
            {
                _printOptionsData.MultipleTransferPoints = true;
            }
            else if (_printOptionsData.ReferenceSplitByTP)
            {
                _printOptionsData.ReferenceCombine = true;
            }


            // With Invoice_Options on, the operator reviews the options. ReferenceSplitOn is
            // rebuilt from the chosen flags, checking trolley first, then transfer point, else
            // "None". Cancelling issues nothing.
            if (SettingService.GetBooleanSetting(SettingEnum.Invoice_Options))
            {
                _despatchPrintOption.Raise(new Confirmation { Title = "Despatch Print Options", Content = _printOptionsData }, confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        _printOptionsData = (DespatchPrintOptionsData)confirmation.Content;
                        if (_printOptionsData.ReferenceSplitByTrolley)
                        {
                            _printOptionsData.ReferenceSplitOn = "Trolley";
                        }
                        else if (_printOptionsData.ReferenceSplitByTP)
                        {
                            _printOptionsData.ReferenceSplitOn = "TransferPoint";
                        }
                        else
                        {
                            _printOptionsData.ReferenceSplitOn = "None";
                        }
                        IssuePackRequest();
                    }
                });
            }
            else
            {
                IssuePackRequest();
            }
        }

        /// <summary>
        /// Starts from a fresh model each time, so issuing again after a failed save does not
        /// repeat rows. ReferenceSplitOn comes from the print options chosen in IssuePack.
        /// </summary>
        private void IssuePackRequest()
        {
            CreateDefaultModel();
            foreach (var pack in PacksToIssue)
            {
                Model.DespatchPackTracking.Add(pack.GetIssuePack());
            }
            Model.ReferenceSplitOn = _printOptionsData.ReferenceSplitOn;
            Save();
        }

        /// <summary>
        /// Sums the quantity of every row; for example, rows of 2, 1 and 4 give 7. It then
        /// refreshes the Issue button.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var issue in PacksToIssue)
            {
                _totalQuantity += issue.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);
            _issuePackCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Subscribes before opening the popup so that QuickScanWithButtonView's reply through
        /// QuickScanValueEvent is not missed.
        /// </summary>
        private void CallScanTrolley()
        {
            var scanDTO = new QuickScanDTO
            {
                UserPrompt = "Please scan the Trolley barcode",
                ScanValue = string.Empty,
                ButtonText = "Select Despatch Trolley"
            };

            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(ScanTrolleySelected);
            NavigateToView("PopupRegion", "QuickScanWithButtonView", null, scanDTO);
        }

        /// <summary>
        /// Unsubscribes so each popup answers once. The button opens the trolley picker, a typed or
        /// scanned value is treated as a trolley code, and null means the popup was closed, so only
        /// focus returns.
        /// </summary>
        private void ScanTrolleySelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(ScanTrolleySelected);
            if (dto != null)
            {
                if (dto.ButtonSelected)
                {
                    CallSelectTrolley();
                }
                else
                {
                    DispatchGetTrolleyRequest(dto.ScanValue);
                }
            }
            else
            {
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// The picker returns the chosen trolley's Guid as Content; a cancelled or empty answer
        /// does nothing.
        /// </summary>
        private void CallSelectTrolley()
        {
            _selectTrolley.Raise(
                new Confirmation
                {
                    Title = "Select Despatch Trolley",
                    Content = new SelectedTrolleyList
                    {
                        Trolleys = _editedtrolleyList,
                    }
                }, confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        if (confirmation.Content != null)
                        {
                            CheckTrolleyTransferPoint((Guid)confirmation.Content);
                        }
                    }
                });
        }

        /// <summary>
        /// Each new list also rebuilds the pickable subset, which decides whether Add From Trolley
        /// is enabled.
        /// </summary>
        public IEnumerable<TrolleyHeaderDTO> TrolleyList
        {
            get { return _trolleyList; }
            set
            {
                if (_trolleyList != value)
                {
                    _trolleyList = value;
                    _editedtrolleyList = EditedList(_trolleyList);
                    RaisePropertyChanged(() => TrolleyList);
                }
            }
        }

        /// <summary>
        /// Count() runs the filter now to set _allowTrolley. The returned query is lazy, so later
        /// enumerations re-read each trolley's Status.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> EditedList(IEnumerable<TrolleyHeaderDTO> oldlist)
        {
            var editlist = oldlist.Where(ol => ol.Status == TrackedEntityStatusEnum.StagedForIssue)
                .OrderBy(ol => ol.UniqueCode);
            if (editlist.Count() > 0)
            {
                _allowTrolley = true;
            }
            else
            {
                _allowTrolley = false;
            }
            _addFromTrolleyCommand.RaiseCanExecuteChanged();
            return editlist;
        }

        /// <summary>
        /// Resolves the picked trolley to its UniqueCode and goes through the same server scan as a
        /// barcode, so picked trolleys are validated too.
        /// </summary>
        private void CheckTrolleyTransferPoint(Guid trolleyId)
        {
            DispatchGetTrolleyRequest(_trolleyList.FirstOrDefault(x => x.Id == trolleyId).UniqueCode);
        }

        /// <summary>
        /// Loads the trolley's packs and starts adding them; a failed response does nothing.
        /// </summary>
        private void GetTrolleyContents(Guid TrolleyId)
        {
            DataService.DispatchRequest<GetDespatchTrolleyPackRequest, DespatchTrolleyPackResponse>(new GetDespatchTrolleyPackRequest
            {
                EntityId = TrolleyId,
            }, response =>
            {
                if (response.IsSuccess)
                {
                    ClearIsLastScanSetting();
                    AddPacksFromTrolley(response.Entity);
                }
            });
        }

        /// <summary>
        /// Resets the failure list for this trolley; a trolley with no packs sends no request.
        /// </summary>
        private void AddPacksFromTrolley(DespatchTrolleyPackDTO trolley)
        {
            _failedPacks = new List<PackTrackingDespatchIssueDTO>();
            if (trolley.Packs.Any())
            {
                DispatchGetPacksFromTrolleyRequest(trolley);
            }
        }

        /// <summary>
        /// Ends trolley mode and, if pack-specific trolley warnings were accepted, records them
        /// against the trolley packs not in _failedPacks. It then updates the total once and locks
        /// the trolley. Failures are summarised with at most 15 listed: with 20 failures the text
        /// states 20, and the loop breaks once count passes 14, after the 15th line.
        /// </summary>
        private void AfterAddPacksFromTrolley(DespatchTrolleyPackDTO trolley)
        {
            _addingPacksFromTrolley = false;
            if (_hasTrolleyWarningAchnowledged)
            {
                var successPackIds = trolley.Packs.Where(x => !_failedPacks.Contains(x)).ToList();
                CreateTrolleyPacksWarningHistory(successPackIds.Select(x => x.PackId).ToList());
            }
            UpdateTotalQuantity();
            LockTrolleyForIssue(trolley.Id);
            if (_failedPacks.Count > 0)
            {
                string message = "The following Items could not be added from the trolley.  See individual reasons";
                message += Environment.NewLine + Environment.NewLine;
                if (_failedPacks.Count > 15)
                {
                    message += string.Format("{0} Items could not be added. The first 15 are listed below", _failedPacks.Count.ToString());
                    message += Environment.NewLine + Environment.NewLine;
                }
                int count = 0;
                foreach (var pack in _failedPacks)
                {
                    message += pack.UniqueCode + " - " + pack.Description + Environment.NewLine;
                    count++;
                    if (count > 14)
                    {
                        break;
                    }
                }
                base.RaiseNotificationRequest("Add From Trolley", message, () => { IsScanFocused = true; _scannedTrolley = null; });
            }
            else
            {
                IsScanFocused = true;
                _scannedTrolley = null;
            }
        }

        /// <summary>
        /// The server lock is requested only for a non-empty id. The local status is set to Issued
        /// without waiting for the reply, which takes the trolley out of the picker; a failed lock
        /// only shows its reason.
        /// </summary>
        private void LockTrolleyForIssue(Guid trolleyId)
        {
            if (trolleyId != Guid.Empty)
            {
                DataService.DispatchRequest<LockTrolleyForIssueRequest, LockUnlockResponse>(new LockTrolleyForIssueRequest
                    {
                        TrolleyId = trolleyId
                    }, result =>
                    {
                        if (!result.IsSuccess)
                        {
                            base.RaiseNotificationRequest("Unable to lock trolley", result.FailureReason);
                            return;
                        }
                    });
            }
            if (_trolleyList != null)
            {
                var trolleyInList = _trolleyList.FirstOrDefault(t => t.Id == trolleyId);
                if (trolleyInList != null)
                {
                    trolleyInList.Status = TrackedEntityStatusEnum.Issued;
                    _editedtrolleyList = EditedList(_trolleyList);
                }
            }

        }

        /// <summary>
        /// Sends the unlock without a callback and marks the trolley StagedForIssue locally, so it
        /// appears in the picker again.
        /// </summary>
        private void UnLockTrolleyFromIssue(Guid trolleyId)
        {
            DataService.DispatchRequest<UnLockTrolleyForIssueRequest, LockUnlockResponse>(new UnLockTrolleyForIssueRequest
            {
                TrolleyId = trolleyId
            });
            var trolleyInList = TrolleyList.FirstOrDefault(t => t.Id == trolleyId);
            trolleyInList.Status = TrackedEntityStatusEnum.StagedForIssue;
            _editedtrolleyList = EditedList(_trolleyList);
        }

        /// <summary>
        /// Records the accepted pack-specific trolley warning against the given pack Ids, stamped
        /// with the active module; the response is not used.
        /// </summary>
        private void CreateTrolleyPacksWarningHistory(List<Guid> PackIds)
        {
            if (_trolleyWarningDTO != null)
            {
                _trolleyWarningDTO.Module = AuthorizationService.ActiveModule;
                _trolleyWarningDTO.PackIds = PackIds;
                DataService.DispatchRequest<SaveTrolleyPacksWarningRequest, EmptyResponse>(new SaveTrolleyPacksWarningRequest
                {
                    Entity = _trolleyWarningDTO
                }, response =>
                {

                });
            }
        }

        /// <summary>
        /// True only while at least one trolley is staged for issue, as computed by EditedList.
        /// </summary>
        private bool CanAddFromTrolley()
        {
            return _allowTrolley;
        }

        private void AddFromTrolley()
        {
            if (!CanAddFromTrolley())
            {
                throw new InvalidOperationException();
            }
            CallScanTrolley();

        }

        /// <summary>
        /// Used when the screen opens in quick-issue mode: the stored code is cleared, and the
        /// trolley is scanned at once.
        /// </summary>
        private void QuickIssueTrolley(string trolleyCode)
        {
            _quickIssueTrolley = string.Empty;
            DispatchGetTrolleyRequest(trolleyCode);
        }

        /// <summary>
        /// Blank codes are ignored. The transfer point sent follows the same cost-centre rule as
        /// pack scans.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                DataService.DispatchRequest<GetTrolleyScanRequest, TrolleyScanResponse>(new GetTrolleyScanRequest
                {
                    ScannedCode = trolleyCode,
                    DespatchType = _despatchType,
                    Process = ScanProcessAreaEnum.DespatchIssue,
                    TransferPointId = _despatchType == DespatchTypeEnum.CostCentre ? _selectedCostCentreId : _selectedTransferPointId
                }, response =>
                {
                    ClearIsLastScanSetting();
                    OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                });
            }
        }

        /// <summary>
        /// Clears the previous trolley warning state; any status other than Success or Warning is
        /// treated as a failure.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result, string trolleyCode)
        {
            _trolleyWarningDTO = null;
            _hasTrolleyWarningAchnowledged = false;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    OnSuccessfulTrolleyScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    OnWarningTrolleyScan(result);
                    break;
                case ScanStatusEnum.Fail:
                default:
                    OnFailedTrolleyScan(result, trolleyCode);
                    break;
            }
        }

        /// <summary>
        /// Only a trolley staged for issue has its contents loaded; any other status only gives a
        /// notice.
        /// </summary>
        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            if (scanResult.Trolley.Status == TrackedEntityStatusEnum.StagedForIssue)
            {
                GetTrolleyContents(scanResult.Trolley.Id);
            }
            else
            {
                string content = string.Format("{0} has no items associated with it", scanResult.Trolley.Description);
                RaiseNotificationRequest("Scan Trolley Result", content);
            }
        }

        /// <summary>
        /// Example: Information "Not found" and code "T1" give "The scanning of the Trolley
        /// failed." followed by "Details: Not found" and "Scanned: T1" on separate lines.
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string trolleyCode)
        {
            string content = "The scanning of the Trolley failed.";
            if (scanResult.Information != null)
            {
                content += "\nDetails: " + scanResult.Information;
            }
            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                content += "\nScanned: " + trolleyCode;
            }
            RaiseNotificationRequest("Failed", content);
        }

        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// Warning details for a trolley scan; the enumerated type defaults to Warning when the
        /// scan result gives none.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = result.EnumeratedWarningType ?? EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications
                }
            }, response =>
            {
                RaiseTrolleyWarningScreen(response.Entity, result);
            });
        }

        /// <summary>
        /// Keeps the scan result for TrolleyWarningConfirmed. Notifications are copied only when
        /// the warning has no enumerated flags (value 0). The answer returns through
        /// CompositePresentationEvent&lt;TrolleyWarningDTO&gt;.
        /// </summary>
        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            _scanTrolleyResultDTO = result;
            var warning = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.DisplayName,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType,
            };
            if (warning.EnumeratedValue == 0L)
            {
                warning.Notifications = dto.Notifications;
            }
            SoundPlayerService.PlaySound("Failure.wav");
            RegionManager.Regions["PopupRegion"].Context = warning;
            RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        /// <summary>
        /// On acceptance, trolley-specific flags are saved at once. Pack-specific flags stay on
        /// _trolleyWarningDTO and are written later with the Ids of the packs actually added. The
        /// contents then load. A null answer means refused, and nothing is loaded.
        /// </summary>
        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            _trolleyWarningDTO = dto;
            if (dto != null)
            {
                if (_scanTrolleyResultDTO.TrolleySpecificWarnings > 0)
                {
                    dto.EnumeratedValue = _scanTrolleyResultDTO.TrolleySpecificWarnings;
                    DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(new SaveTrolleyWarningRequest()
                    {
                        Entity = dto
                    });
                }
                if (_scanTrolleyResultDTO.PackSpecificWarnings > 0)
                {
                    _hasTrolleyWarningAchnowledged = true;
                    _trolleyWarningDTO.EnumeratedValue = _scanTrolleyResultDTO.PackSpecificWarnings;
                }
                GetTrolleyContents(dto.TrolleyId.Value);
            }
            else
            {
                _hasTrolleyWarningAchnowledged = false;
            }
        }

        /// <summary>
        /// Resets per-visit lists and flags and fetches the site's trolleys, which decides whether
        /// Add From Trolley is enabled.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _addedPackIds = new List<Guid>();
            _trolleysAdded = new List<Guid>();
            _addingPacksFromTrolley = false;
            GetTrolleyList();
            _issuePackCommand.RaiseCanExecuteChanged();
        }

        private void GetTrolleyList()
        {
            DataService.DispatchRequest<GetAvailableTrolleyListForSiteRequest, TrolleyListResponse>(new GetAvailableTrolleyListForSiteRequest
            {

            }, response =>
            {
                if (response.IsSuccess)
                {
                    TrolleyList = response.Entities;
                }
            });
        }

        /// <summary>
        /// Resets the scan state and reads SelectionType to fix the despatch type, the target id
        /// and the heading. DefaultQuickIssue also reads TrolleyCode and starts that trolley's scan
        /// immediately.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            Title = "Issue Items";
            ScannedCode = null;
            LastScanResult = null;
            base.OnNavigatedToView(navigationContext, callback);
            Operator = AuthorizationService.OperatorFullName;
            _totalQuantity = 0;
            _selectedTransferPointId = Guid.Empty;
            _selectedTransferPointName = string.Empty;
            _selectedCostCentreId = Guid.Empty;
            IssueTypeLabel = string.Empty;
            switch ((string)navigationContext.Parameters["SelectionType"])
            {
                case "TransferPoint":
                    _despatchType = DespatchTypeEnum.TransferPoint;
                    _selectedTransferPointId = GetIdFromContext(navigationContext) ?? Guid.Empty;
                    _selectedTransferPointName = (string)navigationContext.Parameters["TPName"];
                    IssueTypeLabel = "Transfer Point " + _selectedTransferPointName;
                    break;
                case "CostCentre":
                    _despatchType = DespatchTypeEnum.CostCentre;
                    _selectedCostCentreId = GetIdFromContext(navigationContext) ?? Guid.Empty;
                    IssueTypeLabel = "Cost Centre " + (string)navigationContext.Parameters["CCName"];
                    break;
                case "DefaultQuickIssue":
                    _despatchType = DespatchTypeEnum.Default;
                    IssueTypeLabel = "Item's Default or Trolley's Selected Transfer Point";
                    _quickIssueTrolley = (string)navigationContext.Parameters["TrolleyCode"];
                    QuickIssueTrolley(_quickIssueTrolley);
                    break;
                default:
                    _despatchType = DespatchTypeEnum.Default;
                    IssueTypeLabel = "Item's Default Transfer Point";
                    break;
            }
            IsScanFocused = true;
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchIssueDTO();
            Model.DespatchPackTracking = new List<DespatchIssuePackDTO>();
        }

        /// <summary>
        /// Each despatch type needs its own save permission; the default quick issue uses the
        /// default permission.
        /// </summary>
        public override bool CanSave()
        {
            switch (_despatchType)
            {
                case DespatchTypeEnum.TransferPoint:
                    return AuthorizationService.HasPermission(PermissionEnum.SaveTransferPointDespatch);
                case DespatchTypeEnum.CostCentre:
                    return AuthorizationService.HasPermission(PermissionEnum.SaveCostCentreDespatch);
                default:
                    return AuthorizationService.HasPermission(PermissionEnum.SaveDefaultDespatch);
            }
        }

        /// <summary>
        /// On success the rows are cleared and the returned invoices are printed. A failed save
        /// keeps the rows, so the issue can be retried.
        /// </summary>
        protected override void DispatchSaveRequest(Action<DespatchIssueDTO> onSaved)
        {
            DataService.DispatchRequest<SyvaVan.Common.Requests.Despatch.SaveDespatchIssueRequest, DespatchIssueListResponse>(
                new SyvaVan.Common.Requests.Despatch.SaveDespatchIssueRequest
                {
                    DespatchIssue = Model
                }, response =>
                {
                    if (response.IsSuccess)
                    {
                        // The list is cleared only once the issue has been saved.
                        _addedPackIds.Clear();
                        PacksToIssue.Clear();
                        PrintInvoice(response.InvoicePrints);
                    }
                });
        }

        /// <summary>
        /// Navigates back first, then prints with the current NavigationContext and the print
        /// options chosen in IssuePack.
        /// </summary>
        private void PrintInvoice(List<DespatchInvoiceDTO> invoicePrints)
        {
            GoBack();
            _despatchPrintService.PrintDespatchDocuments(invoicePrints, base.NavigationContext, _printOptionsData);
        }

        /// <summary>
        /// These subscriptions connect the warning popups and the trolley loop to this view model;
        /// the refresh timer is stopped while the screen is active.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
            EventAggregator.GetEvent<DispatchIssueAddFromPackValidationEvent>().Subscribe(ScanNextPackFromTrolley);
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrolleyWarningConfirmed);
        }

        /// <summary>
        /// Rows are dropped on leaving the screen, the subscriptions are released and the refresh
        /// timer restarts; trolleys are unlocked only through cancelPacks.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            PacksToIssue.Clear();
            EventAggregator.GetEvent<DispatchIssueAddFromPackValidationEvent>().Unsubscribe(ScanNextPackFromTrolley);
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrolleyWarningConfirmed);
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Restart);
        }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest NotificationWithCodeView
        {
            get { return _notificationWithCodeView; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        /// <summary>
        /// Raised by EndScanProcess at the end of each scan so the view can respond once the code
        /// has been handled.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest DespatchPrintOption
        {
            get { return _despatchPrintOption; }
        }
    }
}
