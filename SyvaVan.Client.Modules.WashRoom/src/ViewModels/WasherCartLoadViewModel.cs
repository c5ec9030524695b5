/*
 * Runs the washer cart loading screen, where an operator scans packs onto a locked cart and each
 * row is saved to the server as soon as it is added, changed or removed. Editing navigation locks
 * the cart, loads it and builds PackViewModel rows. Each scanned code is sent to the server, and
 * the result is routed by status through warning confirmation, the cart load limits, pack alerts
 * and mandatory set checking before AddPack places it on the cart. Because several of these steps
 * finish in asynchronous callbacks or event subscriptions, LastScanResult, the warning fields and
 * _processType carry state between them, and each step relies on the earlier one having set it.
 * Leaving the view unlocks the cart and restores the shared quantity colour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The view model is exported under its interface, and KeepAlive = false lets the Prism region
    /// drop the view when it is navigated away from.
    /// </summary>
    [Export(typeof(IWasherCartLoadViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class WasherCartLoadViewModel : AddEditRecordViewModel<WasherCartLoadDTO>, IWasherCartLoadViewModel
    {
        /// <summary>
        /// Lookup service passed in by the container; all server traffic shown here goes through
        /// the inherited DataService instead.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private string _operator;
        /// <summary>
        /// Holds the code after the scan modifier has been applied, so it can differ from the raw
        /// value given to the ScannedCode setter.
        /// </summary>
        private string _scannedCode;
        /// <summary>
        /// True only while a code picked from the lookup popup is being scanned; it goes in the
        /// scan request and is reset in the response callback.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Server id of the most recent scan. It is cleared before each request so that an older id
        /// is not used, and SetCheckCompleted uses it to record a declined set check.
        /// </summary>
        private Guid? _scanResultId;
        private PackViewModel _selectedPack;
        /// <summary>
        /// Result whose pack is currently being processed. The warning and set-check steps read it
        /// back after their popups close.
        /// </summary>
        private ScanPackWasherDTO _lastScanResult;
        /// <summary>
        /// Cart being loaded. It comes from the navigation id and then from the loaded model, is
        /// sent as ParentEntityId with every pack save, and is reset to Guid.Empty once the cart is
        /// unlocked.
        /// </summary>
        private Guid _cartId;
        private readonly ObservableCollection<PackViewModel> _packs;
        private readonly DelegateCommand _editQuantityCommand;
        private readonly DelegateCommand _removeItemCommand;
        private readonly DelegateCommand _LocatePackCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private bool _isScanFocused;
        /// <summary>
        /// Either the sum of row quantities or the sum of instruments times quantity, depending on
        /// the IsStockBasedCapacity setting.
        /// </summary>
        private long _totalQuantity;
        /// <summary>
        /// Set just before every SavePackForCart call and read inside it to tell the server whether
        /// the row is new, updated or deleted.
        /// </summary>
        private PackProcessTypeEnum _processType;
        /// <summary>
        /// Pack ids of trackable rows already on the cart, passed to the lookup popup. It is
        /// created in OnNavigatedToView and rebuilt by UpdateTotalQuantity, which needs it to
        /// exist.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;
        /// <summary>
        /// This flag and _warningDTO hold a confirmed warning for the current scan. OnPackScanned
        /// resets both at the start of every scan, so an acknowledgement never carries over to the
        /// next pack.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;
        private readonly InteractionRequest<Confirmation> _scanTrolley;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        /// <summary>
        /// This flag and _addingFromInvoice send SavePackForCart down the event-publishing path in
        /// place of a server save.
        /// </summary>
        private bool _addingFromTrolley;
        private bool _addingFromInvoice;
        /// <summary>
        /// When true, the cart accepts one washer program type. The first pack sets
        /// _validatingProgramTypeId, and that id is sent with every later scan request.
        /// </summary>
        private bool _isValidateProgramType;
        private Guid? _validatingProgramTypeId;
        private string _validatingProgramTypeName;

        /// <summary>
        /// The pack alert service
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WasherCartLoadViewModel"/> class.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="settingsService">The settings service.</param>
        [ImportingConstructor]
        public WasherCartLoadViewModel(ILookupsDataService dataService, ISettingsService settingsService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();
            // Edit and remove have CanExecute checks that depend on SelectedPack. The SelectedPack
            // setter re-evaluates them.
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _scanCommand = new DelegateCommand(ScanPackRequest);
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _scanTrolley = new InteractionRequest<Confirmation>();
            _selectTrolley = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            // The colour converters are shared singletons, so each new view model hands them the
            // settings service again.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Commands

        /// <summary>
        /// Get the command to locate scanned packs.
        /// </summary>
        public ICommand LocatePack
        {
            get
            {
                return _LocatePackCommand;
            }
        }

        /// <summary>
        /// Get the command to do the scanning process.
        /// </summary>
        public ICommand DoScan
        {
            get
            {
                return _scanCommand;
            }
        }

        /// <summary>
        /// Get the command to edit an item quantity.
        /// </summary>
        public ICommand EditQuantityCommand
        {
            get
            {
                return _editQuantityCommand;
            }
        }

        /// <summary>
        /// Get the command to remove an item.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                return _removeItemCommand;
            }
        }

        #endregion

        /// <summary>
        /// Has no setter. InitPacks raises the change after recomputing the validation flag.
        /// </summary>
        public bool IsProgramTypeVisible
        {
            get
            {
                return _isValidateProgramType;
            }
        }

        public string ValidatingProgramType
        {
            get
            {
                return _validatingProgramTypeName;
            }
            set
            {
                if (_validatingProgramTypeName != value)
                {
                    _validatingProgramTypeName = value;
                    RaisePropertyChanged(() => ValidatingProgramType);
                }
            }
        }

        #region View Properties
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return Model.Name; }
        }

        /// <summary>
        /// Gets or sets the operator.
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
        /// Read-only for the view. UpdateTotalQuantity raises its change after recomputing it.
        /// </summary>
        public long TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// Gets or sets the scanned code.
        /// </summary>
        /// <value>The scanned code.</value>
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                // The raw incoming value is compared with the stored modified code, so the same
                // raw scan can still be processed when the modifier changes it.
                if (_scannedCode != value)
                {
                    var scanValueResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = scanValueResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    // An auto-enter result starts the scan at once, with no separate scan command
                    // from the view.
                    if (scanValueResult.IsAutoEnter)
                    {
                        this.DoScan.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the last scan result.
        /// </summary>
        /// <value>The last scan result.</value>
        public ScanPackWasherDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }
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
        /// Gets or sets the currently selected pack.
        /// </summary>
        /// <value>The selected pack.</value>
        public PackViewModel SelectedPack
        {
            get
            {
                return _selectedPack;
            }
            set
            {
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    // Changing the selection can enable or disable editing, which trackable rows
                    // do not allow, and removal, which needs a selection.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removeItemCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the packs on the cart.
        /// </summary>
        /// <value>The packs.</value>
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }
        #endregion

        private void LocateScanPacks()
        {
            // The subscription is made before the popup opens. SetSelectedScannedCode removes it
            // on the first result, so each lookup gets a single callback.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
                .Subscribe(SetSelectedScannedCode);

            // Pack statuses that the lookup grid offers by default. The two settings below widen
            // the list.
            IList<TrackedEntityStatusEnum> PackGridLocatesIncludedList = new List<TrackedEntityStatusEnum>
                {
                    TrackedEntityStatusEnum.FullyDecontaminated,
                    TrackedEntityStatusEnum.PartialDecontamination,
                    TrackedEntityStatusEnum.PartialInvoice,
                    TrackedEntityStatusEnum.CompleteInvoice,
                    TrackedEntityStatusEnum.FinalInspectionPassed,
                    TrackedEntityStatusEnum.FinalInspectionFailed,
                    TrackedEntityStatusEnum.FinalSetCheckPass,
                    TrackedEntityStatusEnum.FinalSetCheckFail,
                    TrackedEntityStatusEnum.Quarantine,
                    TrackedEntityStatusEnum.AdhocPackAssembly,
                    TrackedEntityStatusEnum.BuiltUpPackAssembly,
                    TrackedEntityStatusEnum.CustomPackExternal,
                    TrackedEntityStatusEnum.ManualPack,
                    TrackedEntityStatusEnum.ERODChangeover,
                    TrackedEntityStatusEnum.WasherLoaded,
                    TrackedEntityStatusEnum.WasherUnloaded,
                    TrackedEntityStatusEnum.MachineLoaded,
                    TrackedEntityStatusEnum.MachineUnloaded,
                    TrackedEntityStatusEnum.AutoclaveLoaded,
                    TrackedEntityStatusEnum.AutoclaveUnloaded,
                    TrackedEntityStatusEnum.DecontaminationHold,
                    TrackedEntityStatusEnum.QuarantineReleased,
                    TrackedEntityStatusEnum.WrappedPackHeldInPreLoad,
                    TrackedEntityStatusEnum.WrappedPackLoaded,
                    TrackedEntityStatusEnum.WrappedPackUnloaded,
                    TrackedEntityStatusEnum.WrappedPackLoadHold,
                    TrackedEntityStatusEnum.WrappedPackUnloadHold,
                    TrackedEntityStatusEnum.AutoclaveCartLoad,
                    TrackedEntityStatusEnum.AutoclaveCartUnload,
                    TrackedEntityStatusEnum.StartionBarcode,
                    TrackedEntityStatusEnum.Awaiting,
                    TrackedEntityStatusEnum.ContaminatedForWithdrawal,
                    TrackedEntityStatusEnum.ISOStockAdjustment,
                    TrackedEntityStatusEnum.MachineTestFailure,
                    TrackedEntityStatusEnum.WasherTestFailure,
                    TrackedEntityStatusEnum.BackLoading,
                    TrackedEntityStatusEnum.PartialInspectionFailed,
                    TrackedEntityStatusEnum.FullInspectionPassed,
                };

            // When location tracking is on, located, logistics, issue and washer held or back-load
            // statuses also become selectable.
            if (SettingService.GetBooleanSetting(SettingEnum.Locations))
            {
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.AdhocLocate);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationSessionVolume);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationTransferOut);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationRecieved);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationStockTakeLocated);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationTransferIn);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsInvoice);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsInResponseTo);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsPartialInvoice);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsConsignmentStock);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsLocatedCallOff);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsIssued);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsCallOff);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsLocatedJob);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LogisticsSessionVolume);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueReceiveInvoice);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssuePartialInvoice);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueConsignment);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueLocatedCallOff);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueReceived);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueCallOff);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueLocatedJob);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.IssueSessionVolume);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherPackHeld);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherBuiltUpHeld);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherAdhocHeld);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherCartHeld);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherPackBackLoadReady);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherBuiltUpBackLoadReady);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherAdhocBackLoadReady);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherCartBackLoadReady);
            }

            // Bi-directional transfer washing adds the in-transit, returned, received and
            // sterilising statuses.
            if (SettingService.GetBooleanSetting(SettingEnum.IsBiDirectionalTransferWashEnabled))
            {
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherSterilising);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.LocationRecieved);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.NonCSSDTransferCartWaitingCollection);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.NonCSSDTransferCartInProgress);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.NonCSSDTransferCartCompleted);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherSterilised);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherPackReturned);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherCartReturned);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherPackInTransit);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherCartInTransit);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.InTransit);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherBuiltUpInTransit);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.NonCSSDTransferCartReceived);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherAdhocInTransit);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherPackReceived);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherCartReceived);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.WasherBuiltUpReceived);
                PackGridLocatesIncludedList.Add(TrackedEntityStatusEnum.NonCSSDTransferCartReturned);
            }

            // A null IsTrackable leaves trackability unset in the filter. The ids of trackable
            // packs already on the cart go with the status list.
            ScanPackLookUpFilterDTO filterDto = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = PackGridLocatesIncludedList.ToArray(),
                AddedPackIds = _alreadyAddedPackIds
            };

            NavigateToView("PopupRegion", "ScanPackLookUpView", parameter: filterDto);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
                .Unsubscribe(SetSelectedScannedCode);

            // A null result means the popup closed without a choice. Only focus is restored in
            // that case.
            if (result != null)
            {
                // The scan modifier is applied to the code here, and only the Execute call below
                // starts a scan, flagged as a lookup.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // Focus goes back to the scan box whether or not a pack was chosen.
            IsScanFocused = true;
        }

        private void ScanPackRequest()
        {
            // The box gets focus first, so an empty or whitespace code is simply ignored and the
            // operator can scan again.
            IsScanFocused = true;
            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                DispatchGetPackRequest();
            }
        }

        private void DispatchGetPackRequest()
        {
            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                _scanResultId = null;

                var scanRequest = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode,
                    ScanProcessArea = ScanProcessAreaEnum.WasherCart
                };

                // Only trackable rows are sent, so the server can tell whether that individual
                // pack is already on this cart.
                if (Packs != null)
                {
                    scanRequest.ExistingTrackablePackIds = Packs.Where(x => x.Model.IsTrackable).Select(x => x.Model.PackId).ToList();
                }

                // The program type id is null until the first pack fixes it. The server receives
                // it so that it can check later packs against it.
                DataService.DispatchRequest<GetPackForWashAreaLoadRequest, WashAreaScannedPackResponse>(
                    new GetPackForWashAreaLoadRequest()
                    {
                        ScanRequest = scanRequest,
                        EntityId = Model.Id,
                        SelectedProgramTypeId = _validatingProgramTypeId
                    },
                    response =>
                    {
                        _isLookupCode = false;
                        _scanResultId = response.ScanPackResult.Id;
                        // Every row loses its last-scan highlight before the new result is
                        // handled, so only the latest added or merged row stays marked.
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        /// <summary>
        /// Decides how a server scan result is processed. Each path ends in HandleScanResults,
        /// either directly or through callbacks.
        /// </summary>
        private void OnPackScanned(ScanPackWasherDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                // An Ok result still has to pass the cart limits, pack alerts and set checking
                // before it is added.
                case ScanStatusEnum.Ok:
                    CheckMaximumAfterScan(result);
                    break;

                // A warning is shown to the operator first. WarningConfirmed resumes at the Ok
                // path or fails the scan.
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;

                case ScanStatusEnum.Fail:
                    FailScan(result);
                    break;

                // Any other status skips the checks and only records the result. It plays the
                // success sound because it is not Fail.
                default:
                    HandleScanResults(result);
                    break;
            }
        }

        /// <summary>
        /// Last step of every scan path: it shows the result, plays the sound and returns focus.
        /// </summary>
        private void HandleScanResults(ScanPackWasherDTO result)
        {
            LastScanResult = result;
            switch (result.Status)
            {
                // A failed code is left in the box so the operator can see what was scanned. Any
                // other status clears it for the next scan.
                case ScanStatusEnum.Fail:
                    SoundPlayerService.PlaySound("Failure.wav");
                    break;

                default:
                    SoundPlayerService.PlaySound("Success.wav");
                    ScannedCode = String.Empty;
                    break;
            }
            EndScanProcess();
        }

        private void EndScanProcess()
        {
            // The view is told that the scan has finished.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Results without an id, or with an empty id, have no server scan record to annotate.
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                // The note is sent without waiting; the empty callback ignores the response.
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation }, response => { });
            }
        }

        private void FailScan(ScanPackWasherDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackWasherDTO result)
        {
            // The large popup appears only when the setting is on. Otherwise the failure is
            // reported only through HandleScanResults.
            if (SettingService.GetBooleanSetting(SettingEnum.EnableLargeNotificationDisplay))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                LargeNotificationData data = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The pack code is added only when the server returned a pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation()
            {
                Content = data
            },
            confirmation =>
            {
                // Closing the popup runs EndScanProcess again, which puts focus back into the scan
                // box after the popup has had it.
                EndScanProcess();
            });
        }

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

        private void CheckMaximumAfterScan(ScanPackWasherDTO result)
        {
            // Only results whose pack fits within both cart limits go on to the alert check.
            if (!IsOverMaximumLoad(result.Pack.Quantity, result.Pack.QtyOfInstruments))
            {
                GetPackAlerts(result);
            }
            else
            {
                // The result is turned into a failure in the client, and the same reason is
                // written to the server scan record.
                result.Status = ScanStatusEnum.Fail;
                result.Information = "This will exceed the cart's maximum load";

                ScanPackWasherDTO failedScan = new ScanPackWasherDTO()
                {
                    Status = result.Status,
                    IdentifiedCode = result.IdentifiedCode,
                    Information = result.Information,
                };

                LastScanResult = failedScan;
                UpdateScanResultDetails(result.Id, $"Scan Failed in client: {result.Information}");
                HandleScanResults(result);
            }
        }

        /// <summary>
        /// Checks if the quantity and instruments of the pack to be added will push the total over the maximum load level of the cart in either the quantity or all packed instruments.
        /// </summary>
        /// <param name="packQuantity"> The quantity of the pack being scanned.</param>
        /// <param name="qtyOfInstruments"> The total number of instruments of the pack being scanned.</param>
        private bool IsOverMaximumLoad(int packQuantity, long qtyOfInstruments)
        {
            // A limit of zero or less turns the row-quantity check off. For example, with MaxItems
            // 10, rows totalling 8 and a scanned quantity of 3, 11 > 10 returns true. A total of
            // exactly 10 would pass.
            if (Model.MaxItems > 0)
            {
                int packsTotalQty = Packs.Sum(x => x.Quantity);
                if (packsTotalQty + packQuantity > Model.MaxItems)
                {
                    return true;
                }
            }

            // This limit applies whatever IsStockBasedCapacity says. With MaxStockItems 100, rows
            // 5×4 and 10×5 make 70, and a pack of 12 instruments with quantity 3 adds 36, so 106 >
            // 100 returns true.
            if (Model.MaxStockItems > 0)
            {
                // This sums QtyOfInstruments multiplied by each row's Quantity, the same way
                // UpdateTotalQuantity does.
                long packsTotalQtyOfInstruments = Packs.Sum(x => x.QtyOfInstruments * x.Quantity);
                qtyOfInstruments *= packQuantity;

                if (packsTotalQtyOfInstruments + qtyOfInstruments > Model.MaxStockItems)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetPackAlerts(ScanPackWasherDTO result)
        {
            // The alert service is asked only for packs flagged as having alerts or flags.
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.CSSD,
                    Callback = (canProceed, info) =>
                    {
                        // Proceeding goes on to set checking. A refusal fails the scan with the
                        // reason the alert service gave.
                        if (canProceed)
                        {
                            CheckForMandatorySetChecking(result);
                        }
                        else
                        {
                            result.Status = ScanStatusEnum.Fail;
                            result.Information = info;
                            UpdateScanResultDetails(result.Id, $"Scan Failed in client: Alert failed: {info}");
                            // The empty Guid is published on this failure, as WarningConfirmed
                            // does when a warning is cancelled.
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                            HandleScanResults(result);
                        }
                    }
                });
            }
            else
            {
                CheckForMandatorySetChecking(result);
            }
        }

        private void CheckForMandatorySetChecking(ScanPackWasherDTO result)
        {
            // An outstanding set check stops the pack only when mandatory set checking is on.
            // Otherwise the pack is added as it is.
            if (result.Pack.IsSetCheckOutstanding)
            {
                if (SettingService.GetBooleanSetting(SettingEnum.MandatorySetChecking))
                {
                    SetCheckPack(result);
                }
                else
                {
                    AddPack(result);
                }
            }
            else
            {
                AddPack(result);
            }
        }

        /// <summary>
        /// Asks whether to set check the pack now. Agreeing opens the set-check popup and
        /// SetCheckCompleted finishes the scan; declining fails it.
        /// </summary>
        private void SetCheckPack(ScanPackWasherDTO result)
        {
            SoundPlayerService.PlaySound("Failure.wav");

            string content = result.Pack.UniqueCode + ": " + result.Pack.Description + Environment.NewLine + Environment.NewLine + "This Item needs to be set checked before it can be added to the Cart" + Environment.NewLine + Environment.NewLine + "Do you wish to do this now?";

            RaiseConfirmInteractionRequest("Item Set Checking", content, c =>
            {
                // The confirmation result is a nullable bool, so a null result counts as
                // declining.
                if (c == true)
                {
                    // Subscribes before navigating to the set-check popup, and SetCheckCompleted
                    // unsubscribes itself. A failed pack fetch removes the subscription.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(
                        SetCheckCompleted);
                    DataService.DispatchRequest<GetPackForSetCheckingRequest, PackResponse>(new GetPackForSetCheckingRequest { EntityId = result.Pack.Id }, response =>
                    {
                        if (response.IsSuccess)
                        {
                            // LastScanResult is stored before the popup opens because
                            // SetCheckCompleted adds that result once the check finishes.
                            LastScanResult = result;
                            UriQuery parms = new UriQuery();
                            // The popup receives the calling function's name as a query parameter
                            // and the fetched pack as its context.
                            parms.Add("FromFunction", "Washer Cart Load");
                            NavigateToView("PopupRegion", "WashAreaSetCheckingView", parms, response.Entity);
                        }
                        else
                        {
                            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(SetCheckCompleted);
                        }
                    });
                }
                else
                {
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Mandatory Set Check outstanding";
                    UpdateScanResultDetails(result.Id, $"Scan Failed in client: Set checking declined: {result.Information}");
                    HandleScanResults(result);
                }
            });
        }

        private void SetCheckCompleted(PackFullDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(SetCheckCompleted);
            // A null pack from the popup means the set check was not completed, so the scan fails.
            if (result != null)
            {
                AddPack(LastScanResult);
            }
            else
            {
                LastScanResult.Status = ScanStatusEnum.Fail;
                LastScanResult.Information = "Mandatory Set Check outstanding";
                UpdateScanResultDetails(_scanResultId, $"Scan Failed in client: Set checking not completed: {LastScanResult.Information}");
                HandleScanResults(LastScanResult);
            }
        }

        private void AddPack(ScanPackWasherDTO result)
        {
            PackTrackingWasherDTO packTracking = new PackTrackingWasherDTO();
            packTracking = result.Pack;
            // A lot number scanned with the code replaces the pack's own lot only for trackable
            // packs.
            if (result.Pack.IsTrackable)
            {
                if (result.ScannedLotNumber.HasValue)
                {
                    packTracking.LotNumber = result.ScannedLotNumber.Value;
                }
            }
            // The load time is set on the client, in local time.
            packTracking.DateTimeLoaded = DateTime.Now;
            var existingPack = Packs.FirstOrDefault(p => p.Model.PackId == packTracking.PackId);

            // A pack id that is not on the cart yet becomes a new top row. That row is highlighted
            // unless invoice or trolley adding is active.
            if (existingPack == null)
            {
                var vm = new PackViewModel(packTracking, !_addingFromInvoice && !_addingFromTrolley);
                Packs.Insert(0, vm);
                _processType = PackProcessTypeEnum.New;
                SavePackForCart(vm);

                // Only here does the first added pack fix the cart's program type, and only while
                // no type has been chosen yet.
                if (_isValidateProgramType)
                {
                    if (_validatingProgramTypeId.HasValue == false)
                    {
                        _validatingProgramTypeId = packTracking.PackWasherProgramTypeId;
                        ValidatingProgramType = packTracking.PackWasherProgramType;
                    }
                }
                
            }
            else
            {
                // For a pack id already on the cart, a row is reused only when the loading user
                // and invoice pack also match. Anything else gets its own row.
                existingPack = Packs.FirstOrDefault(p =>
                    p.Model.PackId == packTracking.PackId
                    && p.Model.UserLoadedId == packTracking.UserLoadedId
                    && p.Model.InvoicePackId == packTracking.InvoicePackId);
                if (existingPack == null)
                {
                    PackViewModel addPack = new PackViewModel(packTracking, !_addingFromInvoice);
                    Packs.Insert(0, addPack);
                    _processType = PackProcessTypeEnum.New;
                    SavePackForCart(addPack);
                }
                else
                {
                    // Matching rows are merged: a row with quantity 2 and a scan of 3 becomes 5,
                    // and the save sends the full 5 as an Update.
                    existingPack.Quantity += packTracking.Quantity;
                    existingPack.IsLastScan = true;
                    _processType = PackProcessTypeEnum.Update;
                    SavePackForCart(existingPack);
                }
            }

            // Every path ends here, so callers do not call HandleScanResults themselves.
            HandleScanResults(result);
        }

        /// <summary>
        /// Clears the last-scan highlight on every row. It returns early when there is no
        /// collection.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (Packs == null)
            {
                return;
            }
            foreach (var tempPack in Packs)
            {
                tempPack.IsLastScan = false;
            }
        }

        private void Warning(ScanPackWasherDTO result)
        {
            // The warning text is fetched from the enumerated warning value and the notifications
            // returned with the scan.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                    new GetWarningsRequest
                    {
                        EntityFilter = new EnumeratedValuesFilterDTO { EnumeratedValue = (long)result.EnumeratedWarningValue, Type = EnumeratedTypeEnum.WarningType, Notifications = result.Notifications }
                    },
                    response =>
                    {
                        // LastScanResult has to be set before RaiseWarningScreen, which fills the
                        // warning from it.
                        LastScanResult = result;
                        RaiseWarningScreen(response.Entity);
                    });
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = LastScanResult.Pack.Id;
            dto.PackCode = LastScanResult.Pack.UniqueCode;
            dto.PackDescription = LastScanResult.Pack.Description;
            dto.PackGIAI = LastScanResult.Pack.GIAI;
            dto.PackUserCode = LastScanResult.Pack.UserCode;
            // The lot number scanned with the code is shown when there is one; otherwise the
            // pack's stored lot is shown.
            dto.PackLot = LastScanResult.ScannedLotNumber.HasValue ? LastScanResult.ScannedLotNumber.ToString() :
                LastScanResult.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            // The view model subscribes before navigating, and WarningConfirmed unsubscribes on
            // the first reply. The DTO reaches the warning view through the popup region's
            // context.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(this.WarningConfirmed);
            this.RegionManager.Regions["PopupRegion"].Context = dto;
            this.RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Null means the warning was cancelled. Otherwise the acknowledgement is kept so
        /// SavePackForCart sends it with the pack, and the scan goes on to the load-limit check
        /// and then alerts.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            _warningDTO = dto;
            if (dto == null)
            {
                _hasWarningAcknowledged = false;
                LastScanResult.Status = ScanStatusEnum.Fail;
                UpdateScanResultDetails(LastScanResult.Id, $"Scan Failed in client: Warning cancelled");
                // Cancelling publishes the empty Guid, as the alert-failure path does, before the
                // failure is recorded.
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                HandleScanResults(LastScanResult);
            }
            else
            {
                _hasWarningAcknowledged = true;
                LastScanResult.Status = ScanStatusEnum.Ok;
                LastScanResult.Information = "OK";
                CheckMaximumAfterScan(LastScanResult);
            }
        }

        /// <summary>
        /// Only non-trackable rows have an editable quantity; each trackable row stands for one
        /// pack id.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.IsTrackable;
        }

        private void EditQuantity()
        {
            if (!this.CanEditQuantity())
            {
                // A direct call while editing is not allowed throws, which matches what the
                // command's CanExecute reports.
                throw new InvalidOperationException();
            }

            // The dialog receives the current quantity, and the confirmed content is cast back to
            // int.
            _editQuantityRequest.Raise(new Confirmation { Title = "Edit Quantity", Content = SelectedPack.Quantity }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var packQtyChange = (int)confirmation.Content - SelectedPack.Quantity;
                    // The per-pack count is passed in as qtyOfInstruments, and IsOverMaximumLoad
                    // multiplies it by packQtyChange. With 4 instruments and a change of +3,
                    // the instrument check is given 4 × 3 = 12.
                    long qtyOfInst = SelectedPack.QtyOfInstruments;
                    // Lowering a quantity is always allowed. An increase is tested as if the
                    // difference had just been scanned, so 5 to 8 checks three more items against
                    // MaxItems.
                    if (packQtyChange < 0 || !IsOverMaximumLoad(packQtyChange, qtyOfInst))
                    {
                        SelectedPack.Quantity = (int)confirmation.Content;
                        _processType = PackProcessTypeEnum.Update;
                        SavePackForCart(SelectedPack);
                    }
                    else
                    {
                        RaiseNotificationRequest("Edit Quantity", "This will exceed the cart's maximum load.", () =>
                        {
                            IsScanFocused = true;
                        });
                    }
                }
                // Focus returns to the scan box on every outcome, including cancel.
                IsScanFocused = true;
            });

        }

        private bool CanRemoveItem()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// Asks for confirmation, then sends a Delete for the selected row and takes it off the
        /// cart.
        /// </summary>
        private void RemoveItem()
        {
            if (!this.CanRemoveItem())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove Item", "Are you sure you wish to remove the item '" + SelectedPack.Description + "'?", c =>
            {
                if (c == true)
                {
                    // The delete is sent while the row is still in the collection, so the total
                    // worked out inside SavePackForCart still counts it. UpdateTotalQuantity
                    // therefore runs again after the removal.
                    _processType = PackProcessTypeEnum.Delete;
                    SavePackForCart(SelectedPack);
                    // Remove matches the row through PackViewModel.Equals, which compares the
                    // wrapped DTOs.
                    Packs.Remove(SelectedPack);
                    UpdateTotalQuantity();
                }
                IsScanFocused = true;
            });
        }

        private void SavePackForCart(PackViewModel pack)
        {
            // In normal loading each change is saved at once. Invoice or trolley adding only
            // publishes the pack and leaves saving and totals alone.
            if (!_addingFromInvoice && !_addingFromTrolley)
            {
                // Quantity is the row's full current value, not the change. The acknowledgement
                // and warning recorded for the current scan go with the row.
                ProcessPackWasherCartDTO dto = new ProcessPackWasherCartDTO
                {
                    Id = pack.Model.Id,
                    PackId = pack.Model.PackId,
                    IsTrackable = pack.Model.IsTrackable,
                    LotNumber = pack.Model.LotNumber,
                    Quantity = pack.Quantity,
                    ParentEntityId = _cartId,
                    ProcessType = _processType,
                    HasAcknowledgedWarning = _hasWarningAcknowledged
                };
                // No response callback is given, and the totals are recalculated without waiting
                // for the save.
                DataService.DispatchRequest<SaveWasherCartPackRequest, WasherCartPackResponse>(
                    new SaveWasherCartPackRequest()
                    {
                        Entity = dto,
                        warning = _warningDTO
                    });
                UpdateTotalQuantity();
            }
            else
            {
                // The invoice pack id is published when there is one; otherwise the pack id is
                // published.
                if (pack.Model.InvoicePackId.HasValue)
                {
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(pack.Model.InvoicePackId.Value);
                }
                else
                {
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(pack.Model.PackId);
                }
            }
        }

        /// <summary>
        /// Recomputes the total and the added-pack list from every row, then sets the shared
        /// quantity colour from the total and the active limit.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            int max = 0;
            _alreadyAddedPackIds.Clear();

            var isStockBasedCapacity = SettingService.GetBooleanSetting(SettingEnum.IsStockBasedCapacity);

            foreach (var pack in Packs)
            {
                // Stock-based capacity counts instruments: a row of 4 instruments × quantity 3
                // adds 12. Otherwise that row adds 3.
                if (isStockBasedCapacity)
                {
                    _totalQuantity = _totalQuantity + (pack.QtyOfInstruments * pack.Quantity);
                }
                else
                {
                    _totalQuantity = _totalQuantity + pack.Quantity;
                }

                // Only trackable rows go into the list handed to the lookup filter.
                if (pack.Model.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(pack.Model.PackId);
                }
            }
            if (Model != null)
            {
                // The warning threshold is a percentage. For example, 80 with a maximum of 50
                // turns the colour orange from a total of 40, since 40 / 50 = 0.8, and red from
                // 50.
                double warningAt = SettingService.GetNumberSetting(SettingEnum.WasherLoadCapacityWarning);

                if (isStockBasedCapacity)
                {
                    max = Model.MaxStockItems;
                }
                else
                {
                    max = Model.MaxItems;
                }

                // A cart with no limit, or an empty cart, stays green. This also keeps the
                // division below from running with a zero maximum.
                if (max == 0 || TotalQuantity == 0)
                {
                    // The brush is an application-wide resource, so every view bound to
                    // WasherQtyLabelColour changes with it.
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
                }
                else if (TotalQuantity >= max)
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.Red;
                }
                else if (warningAt > 0 && ((double)TotalQuantity / max) >= warningAt / 100)
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.Orange;
                }
                else
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
                }
            }

            // When the cart is empty, the program type is freed so that the next pack added sets
            // it again.
            if (_totalQuantity == 0)
            {
                _validatingProgramTypeId = null;
                ValidatingProgramType = "Set On First Pack Added";
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        /// <summary>
        /// Clears the rows, creates the added-pack list that UpdateTotalQuantity needs and resets
        /// program type validation before the base navigation handling runs.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();
            RaisePropertyChanged(() => Packs);
            _alreadyAddedPackIds = new List<Guid>();
            UpdateTotalQuantity();

            _isValidateProgramType = false;
            _validatingProgramTypeId = null;
            ValidatingProgramType = "Set On First Pack Added";

            base.OnNavigatedToView(navigationContext, callback);
            IsScanFocused = true;
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Only existing carts are supported; adding through this screen always throws.
            throw new InvalidOperationException("Washer Cart contents can only be edited");
        }

        /// <summary>
        /// Locks the cart under the navigation id first, resets the operator and scan fields, and
        /// then loads the cart. The navigation callback runs only after the rows have been built.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            _cartId = id;
            LockCart();
            this.Title = "Load Cart";
            this.Operator = AuthorizationService.OperatorFullName;
            // Null goes through the ScannedCode setter and so through the scan modifier.
            this.ScannedCode = null;
            this.LastScanResult = null;
            DataService.DispatchRequest<GetWasherCartLoadRequest, WasherCartLoadResponse>(
                new GetWasherCartLoadRequest
                {
                    EntityId = id
                },
                response =>
                {
                    Model = response.Entity;
                    _cartId = Model.Id;
                    InitPacks();
                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new WasherCartLoadDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Rebuilds the rows from the loaded model and recomputes the totals and the program type.
        /// </summary>
        private void InitPacks()
        {
            //if program type computation is required, default to true
            _isValidateProgramType = AuthorizationService.HasMachineProgramFunction && ((Model.AllowMixedProgramTypes.HasValue == false) || Model.AllowMixedProgramTypes.Value == false);
            RaisePropertyChanged(() => IsProgramTypeVisible);


            _packs.Clear();
            // Rows are listed newest first and none is highlighted. With validation on, the loop
            // leaves the program type of the last row, which is the earliest loaded pack.
            foreach (var packTrackingDto in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _packs.Add(new PackViewModel(packTrackingDto, false));

                if (_isValidateProgramType)
                {
                    _validatingProgramTypeId = packTrackingDto.PackWasherProgramTypeId;
                    ValidatingProgramType = packTrackingDto.PackWasherProgramType;
                }

            }
            UpdateTotalQuantity();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AddEditWasherCart;
        }

        protected override void DispatchSaveRequest(Action<WasherCartLoadDTO> onSaved)
        {
            // Nothing is sent, and onSaved never runs, while the cart process type is None.
            if (Model.WasherCartProcessType != WasherProcessTypeEnum.None)
            {
                // The pack list is sent empty, so this save carries the cart's own fields only.
                // Pack rows are saved one at a time by SavePackForCart.
                Model.Packs = new List<PackTrackingWasherDTO>();
                DataService.DispatchRequest<SaveWasherCartLoadRequest, WasherCartLoadResponse>(
                    new SaveWasherCartLoadRequest { Entity = Model },
                    response => onSaved(response.Entity));
            }
        }

        protected override void OnSaved(WasherCartLoadDTO entity)
        {
            base.OnSaved(entity);
            // The process type is reset to None, so another save needs a new process type first.
            Model.WasherCartProcessType = WasherProcessTypeEnum.None;
        }

        #region - Events -

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The refresh timer is stopped while this view is active and restarted when it is
            // deactivated.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
        }

        protected override void OnViewDeactivated()
        {
            // The cart is unlocked before _cartId is cleared at the end, because the unlock
            // request reads it.
            UnlockCart();
            base.OnViewDeactivated();
            // The shared quantity colour is set back to its default so other views do not keep
            // this cart's colour.
            Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
            _cartId = Guid.Empty;
        }

        private void LockCart()
        {
            // Sent without a response callback; the cart id must already be set.
            DataService.DispatchRequest<LockWasherCartRequest, LockUnlockResponse>(
                new LockWasherCartRequest
                {
                    WasherCartId = _cartId
                });
        }

        private void UnlockCart()
        {
            DataService.DispatchRequest<UnlockWasherCartRequest, LockUnlockResponse>(
                new UnlockWasherCartRequest
                {
                    WasherCartId = _cartId
                });
        }
        #endregion

        #region - IWasherCartLoadViewModel -

        /// <summary>
        /// Interaction requests that the view binds to for its dialogs and popups.
        /// </summary>
        public IInteractionRequest EditQuantityRequest { get { return _editQuantityRequest; } }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest SelectTrolley { get { return _selectTrolley; } }

        public IInteractionRequest ScanTrolley { get { return _scanTrolley; } }
        public IInteractionRequest LargeNotificationView { get { return _largeNotificationView; } }

        #endregion

        #region - ViewModels -
        /// <summary>
        /// Wraps one PackTrackingWasherDTO for a cart row. Its setters write straight into the
        /// wrapped DTO, so any other holder of the same DTO, such as Model.Packs, sees the changes.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingWasherDTO _model;
            private bool _isLastScan;
            public PackViewModel(PackTrackingWasherDTO model, bool isLastScan)
            {
                _model = model;
                // The initial value decides whether the row starts highlighted as the latest scan.
                IsLastScan = isLastScan;
            }
            public PackTrackingWasherDTO Model { get { return _model; } }
            public string PackItemType
            {
                get
                {
                    return _model.PackItemType;
                }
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
                get
                {
                    return _model.UniqueCode;
                }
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
                get
                {
                    return _model.Description;
                }
                set
                {
                    if (_model.Description != value)
                    {
                        _model.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }
            public int Quantity
            {
                get
                {
                    return _model.Quantity;
                }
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
            /// Read-only, and 0 when there is no model, so the sums in the view model still work
            /// for such rows.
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
                get
                {
                    return _model.DateTimeLoaded;
                }
                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }
            public int LotNumber
            {
                get
                {
                    return _model.LotNumber;
                }
                set
                {
                    if (_model.LotNumber != value)
                    {
                        _model.LotNumber = value;
                        RaisePropertyChanged(() => LotNumber);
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

            public string UserLoadedName
            {
                get
                {
                    return _model.UserLoadedName;
                }
                set
                {
                    if (_model.UserLoadedName != value)
                    {
                        _model.UserLoadedName = value;
                        RaisePropertyChanged(() => UserLoadedName);
                    }
                }
            }

            public UltraSonicWashStatusEnum UltraSonicWashStatus
            {
                get { return _model.UltraSonicWashStatus; }
                set
                {
                    if (_model.UltraSonicWashStatus != value)
                    {
                        _model.UltraSonicWashStatus = value;
                        RaisePropertyChanged(() => UltraSonicWashStatus);
                    }
                }
            }

            /// <summary>
            /// Two statuses get readable text; any other status shows its enum name.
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
            /// Rows compare equal when their wrapped DTOs are equal, which is what Packs.Remove
            /// relies on. GetHashCode uses the same DTO to stay consistent.
            /// </summary>
            public override bool Equals(Object obj)
            {
                var other = obj as PackViewModel;
                return other != null && _model.Equals(other._model);
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }

        #endregion
    }
}
