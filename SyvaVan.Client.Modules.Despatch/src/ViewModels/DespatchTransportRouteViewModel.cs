/*
 * Drives the screen where an operator loads trolleys onto a transport route. The operator adds
 * empty, returns or already-loaded trolleys, scans or picks packs onto the selected trolley, and
 * then issues the load, which saves a scheduled route and prints despatch documents. Navigation
 * supplies the route, schedule, vehicle and optional scheduled-route ids and starts a fetch of the
 * route's stops. Those stops then filter the required-pack search and are used to check every
 * trolley and pack destination. A scan runs from ScannedCode through DespatchGetPackRequest and
 * OnPackScanned, then through duplicate checks, an optional warning popup, pack alerts and stop
 * prompts, before AddPackDirectToTrolley places it and HandleScanResults finishes. Fields such as
 * scanPack, _warningDTO, _hasWarningAcknowledged and _selectedTransferPointId hold the state of a
 * single scan across these asynchronous callbacks.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Responses.Transport;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Logistics;


namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
	[Export(typeof(IDespatchTransportRouteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchTransportRouteViewModel : SearchResultsViewModel<RequiredPackFilterDTO, RequiredPackDTO>, IDespatchTransportRouteViewModel
    {
        #region Fields

        /// <summary>
        /// Called once a save succeeds, to print the invoices and delivery documents returned by
        /// the server using the print options chosen in IssueLoad.
        /// </summary>
        readonly IDespatchPrintService _despatchPrintService;
        /// <summary>
        /// All commands are built in the constructor. Those with a CanExecute delegate only
        /// re-query it when RaiseCanExecuteChanged is called, so every change to SelectedTrolley,
        /// SelectedPack or the trolley list is followed by a batch of those calls.
        /// </summary>
        DelegateCommand _cancelLoadCommand;
        DelegateCommand _issueLoadCommand;
        DelegateCommand _addTrolleyCommand;
        DelegateCommand _addEmptyTrolleyCommand;
        DelegateCommand _addLoadedTrolleyCommand;
        DelegateCommand _addPackCommand;
        DelegateCommand _removePackCommand;
        DelegateCommand _removeTrolleyCommand;
        DelegateCommand _locatePackCommand;
        DelegateCommand _scanCommand;
        DelegateCommand _filterCommand;
        /// <summary>
        /// Holds the rows of the last required-pack search. AddPackDirectToTrolley checks it by
        /// unique code to decide whether a fresh search is needed after a scan.
        /// </summary>
        ObservableCollection<RequiredPackDTO> _requiredPacks;
        /// <summary>
        /// Backing list for Trolleys. AddTrolleyToList and RemoveTrolleyFromList change it in place
        /// and raise the property change themselves. UpdateTrolleys swaps in a new collection with
        /// the same items so that bound grids rebind.
        /// </summary>
        ObservableCollection<DespatchTransportTrolleyDTO> _trolleys;
        /// <summary>
        /// Stored by RaiseWarningScreen from the callbacks passed down the warning path.
        /// </summary>
        Action<ScanPackDespatchIssueDTO> _noAlertFoundCallback;
        Action<bool, string, ScanPackDespatchIssueDTO> _alertFoundCallback;

        /// <summary>
        /// Guid.Empty means a new load. A value read from navigation means an already despatched
        /// route is being reopened. That turns on IsDespatchedRoute, makes IssueLoadRequest send an
        /// update, and loads the existing trolleys read-only.
        /// </summary>
        Guid _scheduledRouteId = Guid.Empty;
        /// <summary>
        /// Stop that scanned packs are issued to. It comes from the selected trolley's stop, a
        /// scanned pack's default stop or a user prompt. Null means none is chosen yet, so
        /// SetTransferPoint takes its first-pack branch and DespatchGetPackRequest asks for a
        /// ToTrolley despatch.
        /// </summary>
        Guid? _selectedTransferPointId;
        string _selectedTransferPointName;
        /// <summary>
        /// Stop chosen in the filter popup and preselected the next time the popup opens. Null
        /// means the search covers every stop on the route.
        /// </summary>
        Guid? _selectedFilterTransferPointId;
        string _selectedFilterTransferPointName;
        /// <summary>
        /// Backing value for ScannedCode, already passed through the scan modifier.
        /// </summary>
        string _scannedCode;
        /// <summary>
        /// Set only for the request started by a pack lookup, sent in that scan request, and
        /// cleared when its response arrives.
        /// </summary>
        bool _isLookupCode;
        bool _isScanFocused;
        ScanPackDespatchIssueDTO _lastScanResult;
        /// <summary>
        /// The scan waiting on the warning popup. It is set when the warning text comes back and
        /// read again by RaiseWarningScreen and WarningConfirmed.
        /// </summary>
        ScanPackDespatchIssueDTO scanPack;
        /// <summary>
        /// Both warning fields are cleared at the start of every scan and set only when the user
        /// confirms a warning. AddPackDirectToTrolley saves a warning history only while the flag
        /// is true.
        /// </summary>
        WarningDTO _warningDTO;
        bool _hasWarningAcknowledged;

        DespatchTransportTrolleyDTO _selectedTrolley;
        PackTrackingDespatchIssueDTO _selectedPack;

        /// <summary>
        /// Ids read from the navigation parameters. The route id drives the stop list and the pack
        /// popup, the vehicle id is stamped on every trolley, and the schedule id is sent when the
        /// load is saved.
        /// </summary>
        Guid _routeId;
        Guid _scheduleId;
        Guid _vehicleId;
        /// <summary>
        /// Ids of trolleys currently on the load. They are passed as IdsToExclude so the trolley
        /// lookup does not offer a trolley that is already added.
        /// </summary>
        List<Guid> _addedTrolleyIds;
        /// <summary>
        /// Trolleys that were already on a reopened route. OnGoBack keeps these when the user
        /// closes without issuing and unloads all others.
        /// </summary>
        List<Guid> _originalAddedTrolleyIds;
        /// <summary>
        /// The route's stops, replaced when the stop request answers. It starts as an empty list,
        /// so checks made before the answer arrives see no stops.
        /// </summary>
        List<ForeignKeyItem> _stopsOnRoute;
        /// <summary>
        /// Built in IssueLoad and possibly edited in the print popup. The same object supplies the
        /// reference split to the save request and the options to the print call.
        /// </summary>
        DespatchPrintOptionsData _printOptionsData;

        /// <summary>
        /// Set when the save succeeds, so OnGoBack skips its discard prompt and unload. Reset on
        /// navigation and on a plain go-back.
        /// </summary>
        bool _loadIssued;

        /// <summary>
        /// Popups bound by the view: the stop picker (used for filtering, off-route packs and
        /// trolley stops), the large scan-failure notice and the print options dialog.
        /// </summary>
        readonly InteractionRequest<Confirmation> _selectTransferPoint;
        readonly InteractionRequest<Confirmation> _largeNotificationView;
        readonly InteractionRequest<Confirmation> _despatchPrintOption;
        
        #endregion //Fields

        #region Constructor

        /// <summary>
        /// MEF builds the view model through this constructor. Scan, locate and add-pack share
        /// CanAddPackToTrolley, so all three enable and disable together.
        /// </summary>
        [ImportingConstructor]
        public DespatchTransportRouteViewModel(IDespatchPrintService despatchPrintService, ISettingsService settingsService)
        {
            _despatchPrintService = despatchPrintService;
            _cancelLoadCommand = new DelegateCommand(CancelLoad);
            _issueLoadCommand = new DelegateCommand(IssueLoad, CanIssueLoad);
            _addTrolleyCommand = new DelegateCommand(AddTrolley);
            _addEmptyTrolleyCommand = new DelegateCommand(AddEmptyTrolley);
            _addLoadedTrolleyCommand = new DelegateCommand(AddLoadedTrolley);
            _addPackCommand = new DelegateCommand(AddPackToTrolley, CanAddPackToTrolley);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _removeTrolleyCommand = new DelegateCommand(RemoveTrolley, CanRemoveTrolley);
            _scanCommand = new DelegateCommand(DespatchGetPackRequest, CanAddPackToTrolley);
            _locatePackCommand = new DelegateCommand(LocateScanPacks, CanAddPackToTrolley);
            _filterCommand = new DelegateCommand(FilterTransferPoint);

            // Raised at the end of every scan through EndScanProcess.
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            _despatchPrintOption = new InteractionRequest<Confirmation>();
            _selectTransferPoint = new InteractionRequest<Confirmation>();

            // Need SettingsService for Colours
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #endregion //Constructor

        #region Public Properties

        public ICommand FilterCommand { get { return _filterCommand; } }

        /// <summary>
        /// Opens the stop picker over the route's stops, preselecting the current filter stop. When
        /// no filter stop is set, no stop matches and the index passed is -1. Cancelling leaves the
        /// filter unchanged and runs no search.
        /// </summary>
        void FilterTransferPoint()
        {
            _selectTransferPoint.Raise(new Confirmation
            {
                Title = "Select Trasfer Point",
                Content = new SelectTransferPointChildModel
                {
                    TransferPoints = _stopsOnRoute.Distinct(),
                    ShowTransferPointList = true,
                    Message = "Select which transfer point to filter the packs by.",
                    DefaultTransferPointIndex = _stopsOnRoute.IndexOf(_stopsOnRoute.FirstOrDefault(t => t.Id == _selectedFilterTransferPointId)),
                    ShowClearFilter = true
                }
            },
            delegate(Confirmation confirmation)
            {
                // On confirm the filter is first reset to every stop, then narrowed to the chosen
                // one. For a route with stops A, B and C, choosing B leaves [B], and clearing the
                // filter (null content) leaves [A, B, C].
                if (confirmation.Confirmed)
                {
                    Filter.TransferPointIds.Clear();
                    Filter.TransferPointIds.AddRange(_stopsOnRoute.Select(stops => stops.Id));

                    if (confirmation.Content != null)
                    {
                        var result = (ForeignKeyItem)confirmation.Content;
                        _selectedFilterTransferPointName = result.Description;
                        _selectedFilterTransferPointId = result.Id;
                        Filter.TransferPointIds.RemoveAll(id => id != _selectedFilterTransferPointId);
                    }
                    else
                    {
                        _selectedFilterTransferPointName = string.Empty;
                        _selectedFilterTransferPointId = null;
                    }

                    // The search runs in both cases so the grid reflects the new filter at once.
                    Search();
                }
            });
        }

        /// <summary>
        /// DoScan is also run from the ScannedCode setter on auto-enter and after a pack lookup.
        /// </summary>
        public ICommand DoScan { get { return _scanCommand; } }
        public ICommand LocatePack { get { return _locatePackCommand; } }

        /// <summary>
        /// Handles the answer from the pack lookup popup. It unsubscribes first so each lookup is
        /// handled once. A non-null pick is scanned as a lookup code; null only clears the box and
        /// refocuses it.
        /// </summary>
        void SetSelectedPackScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribe from event
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedPackScannedCode);
            if (result != null)
            {
                // Marks the next request as a lookup code; the flag is reset only when a scan
                // response arrives. The modifier is applied without its auto-enter, so only the
                // DoScan below dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // DoScan has already copied the code into its request, so clearing the box here does
            // not affect the pending scan.
            ClearScanResults();
            IsScanFocused = true;
        }

        /// <summary>
        /// Sends the scanned code to the server for the selected trolley. With a stop already
        /// chosen the despatch type is ToTransferPoint and the stop id is sent; otherwise ToTrolley
        /// with no stop. A blank or whitespace code sends nothing.
        /// </summary>
        void DespatchGetPackRequest()
        {           
            // The same rule that enables the command: a permitted user and a selected trolley that
            // is not a returns trolley.
            if (!CanAddPackToTrolley())
                throw new InvalidOperationException();

            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                var despatchType = DespatchTypeEnum.ToTrolley;

                if(_selectedTransferPointId != null)
                {
                    despatchType = DespatchTypeEnum.ToTransferPoint;
                }

                var scanRequest = new ScanRequestDTO {ScannedCode = ScannedCode, IsLookupCode = _isLookupCode };

                // The trolley's current packs go with the request: trackable ones by pack id and,
                // when lot numbers are enabled, non-trackable ones as id and lot pairs.
                if(SelectedTrolley.Packs != null)
                {
                    scanRequest.ExistingTrackablePackIds = SelectedTrolley.Packs.Where(x => x.PackTracking.IsTrackable).Select(x => x.PackTracking.PackId).ToList();
                    if (SettingService.GetBooleanSetting(SettingEnum.Module_All_LotNumber_Enabled))
                    {
                        scanRequest.ExistingNTPs = SelectedTrolley.Packs.Where(x => !x.PackTracking.IsTrackable).Select(x => new PackIdAndLotDTO { Id = x.PackTracking.PackId, Lot = x.LotNumber}).ToList();
                    }
                }

                DataService.DispatchRequest<GetPackForDespatchTransportRequest, DespatchTransportScannedPackResponse>
                (
                    new GetPackForDespatchTransportRequest { ScanRequest = scanRequest, DespatchType = despatchType, TPId = despatchType == DespatchTypeEnum.ToTransferPoint ? _selectedTransferPointId : null },
                    delegate(DespatchTransportScannedPackResponse response)
                    {
                        // The lookup flag is cleared before the result is handled, so the next
                        // typed scan goes out as a normal code.
                        _isLookupCode = false;
                        OnPackScanned(response.ScanPackResult);
                    }
                );          
            }
        }

        /// <summary>
        /// Decides which stop the scanned pack is issued to, then adds it. With no stop chosen yet,
        /// an on-route pack adopts its own default stop, and an off-route pack makes the user pick
        /// one. With a stop already set, an off-route pack only asks for confirmation and keeps the
        /// existing stop. If either prompt is cancelled, the pack is not added and no result is
        /// recorded.
        /// </summary>
        void SetTransferPoint(ScanPackDespatchIssueDTO result)
        {
            // Both the name and the id must be empty for this to count as the trolley's first stop
            // decision.
            if(string.IsNullOrEmpty(_selectedTransferPointName) && !_selectedTransferPointId.HasValue)
            {
                // No transfer point preset, so prompt if item being issued is not on route
                if (result != null && result.Pack != null)
                {
                    if(!_stopsOnRoute.Select(x => x.Id).Contains(result.Pack.DefaultTransferPointId))
                    {
                        _selectTransferPoint.Raise(new Confirmation
                        {
                            Title = "Select Stop",
                            Content = new SelectTransferPointChildModel
                            {
                                TransferPoints = _stopsOnRoute,
                                ShowTransferPointList = true,
                                Message = string.Format("The item {0} {1} is going to {2}, this is not on your route, where would you like to take it?", result.Pack.UniqueCode, result.Pack.Description, result.Pack.DefaultTransferPointName)
                            }
                        },
                        delegate(Confirmation confirmation)
                        {
                            // The picked stop is stored only for a Success result. From then on it
                            // becomes the despatch stop for later scans on this trolley.
                            if (confirmation.Confirmed &&  ((confirmation.Content) != null))
                            {
                                if (result.Status == ScanStatusEnum.Success)
                                {
                                    var tp = (ForeignKeyItem)confirmation.Content;
                                    _selectedTransferPointName = tp.Description;
                                    _selectedTransferPointId = tp.Id;
                                }

                                // HandleScanResults runs here even when AddPackDirectToTrolley has
                                // already recorded the result or returned early after merging a
                                // quantity.
                                AddPackDirectToTrolley(result);
                                HandleScanResults(result);

                            }
                        });                       

                        // The prompt's callback completes the add, so the direct add below must be
                        // skipped.
                        return;
                    }                    
                }

                // For example, on a trolley with no stop, a pack whose default stop X is on the
                // route makes X the despatch stop, so the next scan is sent as ToTransferPoint X.
                if (result.Status == ScanStatusEnum.Success)
                {
                    _selectedTransferPointName = result.Pack.DefaultTransferPointName;
                    _selectedTransferPointId = result.Pack.DefaultTransferPointId;
                }

                AddPackDirectToTrolley(result);
                HandleScanResults(result);
            }
            else
            {
                // A stop is already set, so the list is hidden and the user only confirms.
                // AddPackDirectToTrolley then overwrites the pack's default stop with the chosen
                // one.
                if (result != null && result.Pack != null)
                {
                    if(!_stopsOnRoute.Select(x => x.Id).Contains(result.Pack.DefaultTransferPointId))
                    {
                        _selectTransferPoint.Raise(new Confirmation
                        {
                            Title = "Select Despatch Trolley",
                            Content = new SelectTransferPointChildModel
                            {
                                TransferPoints = _stopsOnRoute,
                                ShowTransferPointList = false,
                                Message = string.Format("The item {0} {1} is going to {2}, this is not on your route, are you sure you want to load it?", result.Pack.UniqueCode, result.Pack.Description, result.Pack.DefaultTransferPointName)
                            }
                        },
                        delegate(Confirmation confirmation)
                        {
                            if (confirmation.Confirmed)
                            {
                                AddPackDirectToTrolley(result);
                                HandleScanResults(result);
                            }
                        });

                        // The confirmation callback performs the add, so the direct add below must
                        // not run as well.
                        return;
                    }
                }         

                AddPackDirectToTrolley(result);
                HandleScanResults(result);
            }

        }

        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// Entry point for every scan response. The warning state of the previous scan is cleared
        /// first, so a history is saved only for a warning confirmed during this scan. A status
        /// outside the three handled cases does nothing.
        /// </summary>
        void OnPackScanned(ScanPackDespatchIssueDTO result)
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
                case ScanStatusEnum.Failure:
                    FailScan(result);     
                    break;
            }
        }

        /// <summary>
        /// A success passes the duplicate checks, then the alert check. Either alert outcome then
        /// goes through SetTransferPoint before the pack is added.
        /// </summary>
        void OnSuccessfulScan(ScanPackDespatchIssueDTO result)
        {
            if (!IsDuplicatePack(result, FailScan))
            {
                GetPackAlerts(result, NoAlertFound, AlertFound);                
            }
        }

        /// <summary>
        /// The duplicate check runs before the warning popup, so a duplicate fails without showing
        /// the warning.
        /// </summary>
        void OnWarningScan(ScanPackDespatchIssueDTO result)
        {
            if (!IsDuplicatePack(result, FailScan))
            {
                DisplayWarningMessage(result, NoAlertFound, AlertFound);                
            }
        }

        #endregion //Public Methods

        #region Active Aware Methods

        #region PackAlertService

        /// <summary>
        /// Property-injected by MEF and used by both GetPackAlerts overloads.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        #endregion

        /// <summary>
        /// Variant that adds the pack directly once alerts allow it, without the SetTransferPoint
        /// prompts. A refused alert fails the scan with the alert's text. A pack with no alert is
        /// recorded as scanned first and then added.
        /// </summary>
        void GetPackAlerts(ScanPackDespatchIssueDTO result)
        {
            // Check to see if the item has an alert assigned.
            if (result.Pack.IsAlertAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Transport,
                    Callback = delegate(bool canProceed, string info)
                    {
                        if (canProceed)
                        {
                            AddPackDirectToTrolley(result);
                        }
                        else
                        {
                            result.Status = ScanStatusEnum.Failure;
                            result.Information = info;

                            HandleScanResults(result);
                        }
                    }
                });

            }
            else
            {
                HandleScanResults(result);
                AddPackDirectToTrolley(result);
            }
        }

        /// <summary>
        /// Only forwards to Warning, keeping the same callbacks.
        /// </summary>
        void DisplayWarningMessage(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            Warning(result, noAlertFoundCallback, alertFoundCallback);
        }

        /// <summary>
        /// Fetches the warning text for the result's enumerated warning value and notifications. It
        /// keeps the scan in scanPack so the popup answer can find it later.
        /// </summary>
        void Warning(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>
            (
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications
                    }
                },
                delegate(GetWarningResponse response)
                {
                    scanPack = result;
                    RaiseWarningScreen(response.Entity, noAlertFoundCallback, alertFoundCallback);
                }
            );
        }

        /// <summary>
        /// Copies the pack's identity onto the warning for the popup. The lot shown is the scanned
        /// lot when present, otherwise the pack's own lot. WarningConfirmed is subscribed and the
        /// region context set before navigating, so the popup can read the warning and its answer
        /// arrives here.
        /// </summary>
        void RaiseWarningScreen(WarningDTO dto, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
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

            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Unsubscribes first so each popup answer is handled once. A null answer means the warning
        /// was rejected and fails the scan. Otherwise the acknowledgement is stored, the scan is
        /// marked Success and it goes back through OnSuccessfulScan, so the duplicate and alert
        /// checks run again.
        /// </summary>
        void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            if (dto == null)
            {
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
                return;
            }

            _hasWarningAcknowledged = true;
            _warningDTO = dto;
            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";
            OnSuccessfulScan(scanPack);
        }

        /// <summary>
        /// Fails the scan through the callback and returns true when the pack is already loaded.
        /// Trackable packs match on pack id within the selected trolley. Non-trackable packs match
        /// on pack id and lot (the scanned lot preferred), and only when lot numbers are enabled.
        /// Any pack id on another trolley also fails. Example: with lots on and pack P lot 5
        /// already loaded, scanning P lot 5 fails, while scanning P lot 6 passes this first check.
        /// </summary>
        bool IsDuplicatePack(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> callback)
        {
            if (SelectedTrolley.Packs != null)
            {
                if (result.Pack.IsTrackable)
                {
                    var pack = SelectedTrolley.Packs.FirstOrDefault(p => p.PackTracking.PackId == result.Pack.PackId);

                    if (pack != null)
                    {
                        result.Status = ScanStatusEnum.Failure;
                        result.Information = "Item already added";
                        callback(result);
                        return true;
                    }
                }
                else
                {
                    var lot = result.Pack.LotNumber;

                    if (result.ScannedLotNumber != null)
                    {
                        lot = result.ScannedLotNumber.Value;
                    }

                    var pack = SelectedTrolley.Packs.FirstOrDefault(p => (p.PackTracking.PackId == result.Pack.PackId) && (p.LotNumber == lot));

                    if (pack != null && SettingService.GetBooleanSetting(SettingEnum.Module_All_LotNumber_Enabled))
                    {
                        result.Status = ScanStatusEnum.Failure;
                        result.Information = "Item already added";
                        callback(result);
                        return true;
                    }
                }
            }

            // check if ids are already in other trolleys
            if (GetPackIdsToExclude().Contains(result.Pack.PackId))
            {
                result.Status = ScanStatusEnum.Failure;
                result.Information = "Item already added on another trolley";
                callback(result);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the optional failure popup, then records the failed result, which plays the
        /// failure sound and ends the scan.
        /// </summary>
        void FailScan(ScanPackDespatchIssueDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        /// <summary>
        /// The popup only appears when the failed-scan setting is on. Failures may come without a
        /// pack, so the unique code is added only when one exists.
        /// </summary>
        void OnFailedScan(ScanPackDespatchIssueDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.Module_Despatch_Failed_Scan_Show_Popup))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                    
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }


        /// <summary>
        /// Passes a new copy of the notification data to the popup. Closing the popup ends the scan
        /// again so focus returns to the scan box.
        /// </summary>
        void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation 
            { 
                Content = new LargeNotificationData
                {
                    Title = data.Title,
                    Content = data.Content,
                    AdditionalInfo = data.AdditionalInfo

                }
            },
            delegate
            {
                EndScanProcess();
            });
        }

        /// <summary>
        /// Path taken when the pack has no alert: the stop decision in SetTransferPoint comes next.
        /// </summary>
        void NoAlertFound(ScanPackDespatchIssueDTO result)
        {
            SetTransferPoint(result);
        }

        /// <summary>
        /// Places the scanned pack on the selected trolley, creating the pack list when the trolley
        /// has none. The lot is the scanned lot when present, otherwise the pack's lot. If an entry
        /// with the same id and lot already exists, its quantity and loaded time are copied onto
        /// the incoming pack so the new entry carries them.
        /// </summary>
        void AddPackDirectToTrolley(ScanPackDespatchIssueDTO result)
        {
            if (SelectedTrolley.Packs == null)
            {
                SelectedTrolley.Packs = new List<DespatchIssuePackFullDTO>();
            }

            var pack = result.Pack;

            var lot = pack.LotNumber;

            if (result.ScannedLotNumber != null)
            {
                lot = result.ScannedLotNumber.Value;
            }

            if(SelectedTrolley != null && SelectedTrolley.Packs != null)
            {
                var existingPack = SelectedTrolley.Packs.Where(p => p.PackTracking.PackId == pack.Id && p.LotNumber == lot).FirstOrDefault();

                if (existingPack != null)
                {
                    pack.Quantity = existingPack.Quantity;
                    pack.DateTimeLoaded = existingPack.DateTimeLoaded;
                }
            }
            
            // The loaded time falls back to the current regional time when the pack has none. With
            // a selected trolley the entry is tagged with that trolley and flagged AddedByTrolley
            // and NewRecord, which CanIssueLoad counts as a change.
            var newPackToAdd = new DespatchIssuePackFullDTO 
            { 
                Id = result.Pack.Id,
                DateTimeLoaded = SelectedTrolley == null ? GetCurrentDateAndTimeInRegion() : result.Pack.DateTimeLoaded ?? GetCurrentDateAndTimeInRegion(),
                Quantity = SelectedTrolley == null ? 1 : result.Pack.Quantity,
                DefaultTransferPointId = result.Pack.DefaultTransferPointId,
                IsTrackable = result.Pack.IsTrackable,
                PackTracking = result.Pack,
                LotNumber = lot,
                Trolley = SelectedTrolley == null ? null : new ForeignKeyItem { Id = SelectedTrolley.Id, Description = SelectedTrolley.Name},
                AddedByTrolley = SelectedTrolley == null ? false : true,
                NewRecord = true,
            };

            // Create Warning History for acknowledged warnings
            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            // The issue stop is the chosen stop when one is set, otherwise the trolley's own stop,
            // and the pack's default stop is overwritten to match. The else branch needs
            // SelectedTrolley.TransferPoint to be set.
            if (_selectedTransferPointId.HasValue)
            {
                // alter the transfer point if there has just been a change                
                newPackToAdd.IssueTransferPointId = _selectedTransferPointId.Value;
                newPackToAdd.IssueToTransferPointName = _selectedTransferPointName;
                newPackToAdd.PackTracking.DefaultTransferPointId = _selectedTransferPointId.Value;
                newPackToAdd.PackTracking.DefaultTransferPointName = _selectedTransferPointName;
            }
            else
            {
                newPackToAdd.IssueTransferPointId = SelectedTrolley.TransferPoint.Id;
                newPackToAdd.IssueToTransferPointName = SelectedTrolley.TransferPoint.Description;
                newPackToAdd.PackTracking.DefaultTransferPointId = SelectedTrolley.TransferPoint.Id;
                newPackToAdd.PackTracking.DefaultTransferPointName = SelectedTrolley.TransferPoint.Description;
            }

            // If the item has already been added, amend the quantity of the existing SelectedTrolleyPack entry, otherwise add the new one
            
            var duplicatePack = SelectedTrolley.Packs.FirstOrDefault(p => p.PackTracking.PackId == newPackToAdd.PackTracking.PackId && p.LotNumber == newPackToAdd.LotNumber && p.Trolley == null);

            // A merge happens only for an entry with no trolley and a new entry not added by a
            // trolley. The early return then skips the refresh and HandleScanResults.
            if(duplicatePack != null && !newPackToAdd.AddedByTrolley)
            {
                duplicatePack.Quantity += newPackToAdd.Quantity;
                return;
            }
            else
            {
                // Inserted at the front of Packs. The pack grid sorts by unique code anyway
                // through SelectedTrolleyPacks.
                SelectedTrolley.Packs.Insert(0, newPackToAdd);

                // The pack count has changed, so every command whose enabled state depends on it
                // is re-queried.
                _removePackCommand.RaiseCanExecuteChanged();
                _addPackCommand.RaiseCanExecuteChanged();
                _addTrolleyCommand.RaiseCanExecuteChanged();
                _addEmptyTrolleyCommand.RaiseCanExecuteChanged();
                _addLoadedTrolleyCommand.RaiseCanExecuteChanged();
                _removeTrolleyCommand.RaiseCanExecuteChanged();

                // The first pack gives a stopless trolley its stop, and the trolley weight is
                // recomputed from its packs.
                UpdateTrolleyTransferPoint(new ForeignKeyItem(newPackToAdd.IssueTransferPointId, newPackToAdd.IssueToTransferPointName, true));
                // The trolley is given the current exclusion list so the pack popup does not offer
                // packs already on trolleys.
                SelectedTrolley.ExcludedPackIds = Filter.ExcludePackIds;
                RefreshTrolleyGrids();

                // A search runs again only when the scanned pack was listed as required, so it can
                // drop out of the required list.
                if (RequiredPacks.Where(x => x.UniqueCode == newPackToAdd.PackTracking.UniqueCode).Any())
                {
                    Search();
                }
            }

            HandleScanResults(result);
        }

        /// <summary>
        /// A new collection of the same trolleys always differs from the old reference, so the
        /// Trolleys setter always raises change and bound grids rebind.
        /// </summary>
        void UpdateTrolleys()
        {
            Trolleys = new ObservableCollection<DespatchTransportTrolleyDTO>(Trolleys);
        }

        /// <summary>
        /// Stamps the active module on the confirmed warning and saves it without waiting. The
        /// empty response is ignored.
        /// </summary>
        void CreateWarningHistory()
        {
            // Nothing is saved when no warning has been stored; _warningDTO is set only when a
            // warning is confirmed.
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;
                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>
                (
                    new SaveWarningRequest
                    {
                        Entity = _warningDTO,
                    },
                    delegate(EmptyResponse response)
                    {

                    }
                 );
            }
        }

        /// <summary>
        /// Publishes the result and plays the matching sound. Only a non-failure clears the scan
        /// box; a failed code stays visible so the user can see or correct it.
        /// </summary>
        void HandleScanResults(ScanPackDespatchIssueDTO result)
        {
            LastScanResult = result;

            if (result.Status == ScanStatusEnum.Failure)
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
        /// Tells the view a scan finished through ScannedCodeValidated and puts focus back in the
        /// scan box. The focus change is raised only if focus was not already flagged.
        /// </summary>
        void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// An alert the user may proceed past continues to the stop decision. A refused alert fails
        /// the scan with the alert service's text.
        /// </summary>
        void AlertFound(bool canProceed, string info, ScanPackDespatchIssueDTO result)
        {
            if (canProceed)
            {
                SetTransferPoint(result);
                return;
            }
            else
            {
                result.Status = ScanStatusEnum.Failure;
                result.Information = info;
            }

            HandleScanResults(result);
        }

        /// <summary>
        /// Plays the failure sound before showing the alert, then passes the user's decision and
        /// the same result to the alert callback. A pack without an alert goes straight to the
        /// no-alert callback.
        /// </summary>
        void GetPackAlerts(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            // Check to see if the item has an alert assigned.
            if (result.Pack.IsAlertAssigned)
            {
                SoundPlayerService.PlaySound("Failure.wav");

                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Transport,
                    Callback = delegate(bool canProceed, string info)
                    {
                        alertFoundCallback.Invoke(canProceed, info, result);
                    }
                });

            }
            else
            {
                noAlertFoundCallback.Invoke(result);
            }
        }

        #endregion


        #region Emply & Loaded Trolley Management
        #region Command

        #region Properties
        #region CancelLoadCommand

        /// <summary>
        /// Bound to the cancel button; CancelLoad asks for confirmation before anything is
        /// unloaded.
        /// </summary>
        public ICommand CancelLoadCommand
        {
            get { return _cancelLoadCommand; }
        }

        #endregion

        #region IssueLoadCommand

        public ICommand IssueLoadCommand
        {
            get { return _issueLoadCommand; }
        }

        /// <summary>
        /// True when there is at least one trolley, every trolley has a stop, and something is new:
        /// a trolley added in this session or a pack flagged NewRecord. A reopened route whose
        /// trolleys came from PopulateExistingTrolleys, which sets no IsNew flag, stays disabled
        /// until a trolley is added or one of its packs is NewRecord.
        /// </summary>
        public bool CanIssueLoad()
        {
            if (Trolleys != null)
            {
                if (Trolleys.Any())
                {
                    if (Trolleys.All(t => t.TransferPoint != null))
                    {
                        if (Trolleys.Any(t => t.IsNew))
                        {
                            return true;
                        }

                        if (Trolleys.Where(t => t.Packs != null).SelectMany(t => t.Packs).Any(p => p.NewRecord))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion
        #endregion
        
        /// <summary>
        /// After confirmation, sends the current trolley list in one unload request and goes back
        /// when the server replies. On a reopened route that has not been issued, GoBack runs
        /// OnGoBack, which asks again before leaving.
        /// </summary>
        void CancelLoad()
        {
            var message = "Are you sure you want to cancel this issue?" + Environment.NewLine + Environment.NewLine + "All items and trolleys (except those that were originally loaded) will be unloaded";

            RaiseConfirmInteractionRequest("Cancel Despatch", message,
            delegate(bool confirm)
            {
                if (confirm)
                {
                    DataService.DispatchRequest<UnloadTrolleyRequest, EmptyResponse>
                    (
                        new UnloadTrolleyRequest
                        {
                            Trolleys = new List<DespatchTransportTrolleyDTO>(Trolleys),
                        },
                        delegate(EmptyResponse response)
                        {
                            GoBack();
                        }
                    );                    
                }
            });
        }

        /// <summary>
        /// Builds the print options from the printer service and settings. A reference split
        /// setting of "Trolley" or "TransferPoint" selects that split, and any other value
        /// combines. The invoice split comes from a boolean setting, and the combine option is its
        /// opposite.
        /// </summary>
        public void IssueLoad()
        {
            if (!CanIssueLoad())
                throw new InvalidOperationException();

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

            _printOptionsData.ReferenceSplitOn = SettingService.GetStringSetting(SettingEnum.Module_Despatch_Reference_Split_By);
            _printOptionsData.ShowTrolleyOption = true;

            switch (_printOptionsData.ReferenceSplitOn)
            {
                case "Trolley":
                    _printOptionsData.ReferenceSplitByTrolley = true;
                    _printOptionsData.ReferenceSplitByTP = false;
                    _printOptionsData.ReferenceCombine = false;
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

            _printOptionsData.PrintingSplitByTP = SettingService.GetBooleanSetting(SettingEnum.Module_Despatch_Invoices_Split_By_TransferPoint);
            _printOptionsData.PrintingCombine = !_printOptionsData.PrintingSplitByTP;

            // For example, packs issued to stops A, A and B give two distinct stops, so
            // MultipleTransferPoints is set.
            if(Trolleys.Where(t => t.Packs != null).SelectMany(t => t.Packs).Select(p => p.IssueTransferPointId).Distinct().Count() > 1)
            {
                _printOptionsData.MultipleTransferPoints = true;
            }
                
            // With the popup setting on, the user may edit the options, and the three reference
            // booleans are turned back into the split string before saving. Cancelling the popup
            // abandons the issue. With the setting off, the load is issued with the defaults.
            if( SettingService.GetBooleanSetting(SettingEnum.Module_Despatch_Pop_Up_Print_Options))
            {
                _despatchPrintOption.Raise(new Confirmation 
                {
                    Title = "Despatch Print Options",
                    Content = _printOptionsData

                },
                delegate(Confirmation confirmation)
                {
                    if (confirmation.Confirmed && (confirmation.Content != null))
                    {
                        _printOptionsData = (DespatchPrintOptionsData)confirmation.Content;
                        if (_printOptionsData.ReferenceSplitByTrolley)
                        {
                            _printOptionsData.ReferenceSplitOn = "Trolley";
                        }
                        else if(_printOptionsData.ReferenceSplitByTP)
                        {
                            _printOptionsData.ReferenceSplitOn = "TransferPoint";
                        }
                        else
                        {
                            _printOptionsData.ReferenceSplitOn = "None";
                        }

                        IssueLoadRequest();
                    }
                });
            }
            else
            {
                IssueLoadRequest();
            }
        }

        /// <summary>
        /// Saves the load as a scheduled route with every trolley. IsUpdateSchedule is set when
        /// reopening an existing route. OperatorId must have a value, since .Value throws when it
        /// is null. An unsuccessful response does nothing, so the user stays on the screen.
        /// </summary>
        void IssueLoadRequest()
        {
            var scheduledRoute = new CreateScheduledRouteDTO
            {
                Id = _scheduledRouteId,
                ExpectedVehicleId = _vehicleId,
                ScheduleId = _scheduleId,
                ExpectedOperatorId = AuthorizationService.OperatorId.Value,
                Trolleys = new List<DespatchTransportTrolleyDTO>(Trolleys),
                ReferenceSplitOn = _printOptionsData.ReferenceSplitOn,
                IsUpdateSchedule = _scheduledRouteId != Guid.Empty
            };

            DataService.DispatchRequest<SaveScheduledRouteRequest, SaveScheduledRouteResponse>
            (
                new SaveScheduledRouteRequest { Entity = scheduledRoute },
                delegate(SaveScheduledRouteResponse response)
                {
                    if (response.IsSuccess)
                    {
                        _loadIssued = true;
                        PrintInvoice(response.InvoicePrints);
                    }
                }
            );            
        }

        void PrintInvoice(List<DespatchInvoiceDTO> invoicePrints)
        {
            // clear the filter, otherwise the master-detail will try and find this schedule
            EventAggregator.GetEvent<CompositePresentationEvent<ScheduleDTO>>().Publish(null);

            // _loadIssued is already true here, so OnGoBack skips the discard prompt and the
            // unload.
            GoBack();

            // Printing starts after navigating back, using the documents returned by the save and
            // the chosen options.
            _despatchPrintService.PrintDespatchDocuments(invoicePrints, NavigationContext, _printOptionsData);            
        }
        #endregion

        #region Add Tolley Command

        #region Properties
        #region AddTrolleyCommand

        /// <summary>
        /// The three add commands have no CanExecute delegate, so they stay enabled.
        /// </summary>
        public ICommand AddTrolleyCommand
        {
            get { return _addTrolleyCommand; }
        }

        #endregion

        #region AddEmptyTrolleyCommand

        public ICommand AddEmptyTrolleyCommand
        {
            get { return _addEmptyTrolleyCommand; }
        }

        #endregion

        #region AddLoadedTrolleyCommand

        public ICommand AddLoadedTrolleyCommand
        {
            get { return _addLoadedTrolleyCommand; }
        }

        #endregion

        #endregion
        /// <summary>
        /// Each add command subscribes its own handler to TrolleyScannedEvent before opening the
        /// trolley lookup, and each handler unsubscribes itself on its first call. AddTrolley and
        /// AddEmptyTrolley share the empty-trolley filter but add the trolley as normal and as
        /// returns respectively.
        /// </summary>
        public void AddTrolley()
        {
            EventAggregator.GetEvent<TrolleyScannedEvent>().Subscribe(SetSelectedScannedCodeTrolley);
            NavigateToView("PopupRegion", "ScanTrolleyLookUpView", null, CreateEmptyTrolleyFilter());
        }

        public void AddEmptyTrolley()
        {
            EventAggregator.GetEvent<TrolleyScannedEvent>().Subscribe(SetSelectedScannedCodeEmptyTrolley);
            NavigateToView("PopupRegion", "ScanTrolleyLookUpView", null, CreateEmptyTrolleyFilter());
        }

        public void AddLoadedTrolley()
        {
            EventAggregator.GetEvent<TrolleyScannedEvent>().Subscribe(SetSelectedScannedCodeLoadedTrolley);
            NavigateToView("PopupRegion", "ScanTrolleyLookUpView", null, CreateLoadedTrolleyFilter());
        }

        /// <summary>
        /// Lists loaded despatch trolleys, including ones in transit, at the user's default and
        /// owner sites, leaving out trolleys already on this load.
        /// </summary>
        TrolleyFilterDTO CreateLoadedTrolleyFilter()
        {
            return new TrolleyFilterDTO
            {
                IdsToExclude = _addedTrolleyIds,
                IncludeInactive = false,
                IncludeEmptyLoadableTrolleys = false,
                ExcludeInTransitTrollies = false,
                IncludeLoadedDespatchTrolleys = true,
                PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.FilterResultCount),
                PageNumber = 1,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                SearchOwnerAndCurrentSites = true
            };
        }

        /// <summary>
        /// Lists empty loadable trolleys that are not in transit, leaving out trolleys already on
        /// this load.
        /// </summary>
        TrolleyFilterDTO CreateEmptyTrolleyFilter()
        {
            return new TrolleyFilterDTO
            {
                IdsToExclude = _addedTrolleyIds,
                IncludeInactive = false,
                IncludeEmptyLoadableTrolleys = true,
                ExcludeInTransitTrollies = true,
                PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.FilterResultCount),
                PageNumber = 1,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                SearchOwnerAndCurrentSites = true
            };
        }

        /// <summary>
        /// A null result means the lookup was closed without a pick, so nothing is added.
        /// </summary>
        void SetSelectedScannedCodeTrolley(ScanPackLookUpResultDTO result)
        {
            //unsubscribe from the event
            EventAggregator.GetEvent<TrolleyScannedEvent>().Unsubscribe(SetSelectedScannedCodeTrolley);

            if (result != null)
            {
                SetSelectedScannedCode(result.Id);
            }
        }

        void SetSelectedScannedCodeEmptyTrolley(ScanPackLookUpResultDTO result)
        {
            //unsubscribe from the event
            EventAggregator.GetEvent<TrolleyScannedEvent>().Unsubscribe(SetSelectedScannedCodeEmptyTrolley);

            if (result != null)
            {
                SetSelectedScannedCode(result.Id, true);
            }
        }

        void SetSelectedScannedCodeLoadedTrolley(ScanPackLookUpResultDTO result)
        {
            //unsubscribe from the event
            EventAggregator.GetEvent<TrolleyScannedEvent>().Unsubscribe(SetSelectedScannedCodeLoadedTrolley);

            if (result != null)
            {
                SetSelectedScannedCode(result.Id, false, true);
            }
        }

        /// <summary>
        /// Fetches the chosen trolley and adds it once its stop is settled. Failure shows the
        /// server's reason as a lock message, and a successful response with no trolley does
        /// nothing. Non-loaded trolleys that already carry packs are refused. Returns trolleys get
        /// a name suffix and must have a stop, either picked here or preset and on the route.
        /// Loaded trolleys headed off route need confirmation and a new stop. Other trolleys only
        /// pass the preset-stop check.
        /// </summary>
        void SetSelectedScannedCode(Guid trolleyId, bool isEmptyTrolley = false, bool isLoadedTrolley = false)
        {
            DataService.DispatchRequest<GetTrolleyForDespatchTransport, DespatchTransportTrolleyResponse>
            (
                new GetTrolleyForDespatchTransport
                {
                    EntityId = trolleyId,
                },
                delegate(DespatchTransportTrolleyResponse response)
                {
                    if(response.IsSuccess && response.Entity != null)
                    {
                        if(response.Entity.PackCount > 0 && !isLoadedTrolley)
                        {
                            RaiseNotificationRequest("Error", "Only trolleys with no items on can be added.");
                            return;
                        }

                        // Marking a returns trolley makes CanAddPackToTrolley false while it is
                        // selected, so it cannot be scanned onto.
                        response.Entity.IsEmptyTrolley = isEmptyTrolley;

                        if (isEmptyTrolley)
                        {
                            response.Entity.Name += " (Returns)";

                            if (!response.Entity.IsTransferPointPreSet)
                            {
                                _selectTransferPoint.Raise(new Confirmation
                                {
                                    Title = "Select Stop",
                                    Content = new SelectTransferPointChildModel
                                    {
                                        TransferPoints = _stopsOnRoute,
                                        ShowTransferPointList = true,
                                        Message = string.Format("Please select a stop for this trolley.")
                                    }
                                },
                                delegate(Confirmation confirmation)
                                {
                                    if (confirmation.Confirmed && (confirmation.Content) != null)
                                    {
                                        var tp = (ForeignKeyItem)confirmation.Content;
                                        response.Entity.TransferPoint = tp;
                                        AddTrolleyToList(response.Entity);
                                    }
                                    else
                                    {
                                        // Declining to pick a stop unloads the trolley on the
                                        // server and leaves it off the list.
                                        UnloadTrolley(response.Entity);
                                        // do not add the trolley to the list if they do not select a transfer point
                                    }
                                });

                                return;
                            }
                            else
                            {
                                // Check to see if the transfer point is on the route                                
                                if (IsTransferPointPreSetAndOnRoute(response.Entity))
                                {
                                    AddTrolleyToList(response.Entity);
                                }
                            }
                        }
                        else
                        {
                            if (isLoadedTrolley)
                            {
                                // Loaded trolleys come with a stop, compared by id with the
                                // route's stops. An on-route loaded trolley is added as it is.
                                if (!_stopsOnRoute.Select(x => x.Id).Contains(response.Entity.TransferPoint.Id))
                                {
                                    RaiseConfirmInteractionRequest("Transfer point not on route", "This trolley is going to " + response.Entity.TransferPoint.Description + ", this is not on your route. Do you wish to continue?",
                                    delegate(bool result)
                                    {
                                        if (result)
                                        {
                                            _selectTransferPoint.Raise(new Confirmation
                                            {
                                                Title = "Select Stop",
                                                Content = new SelectTransferPointChildModel
                                                {
                                                    TransferPoints = _stopsOnRoute,
                                                    ShowTransferPointList = true,
                                                    Message = string.Format("Please select a stop for this trolley.")
                                                }
                                            },
                                            delegate(Confirmation confirmation)
                                            {
                                                if (confirmation.Confirmed && (confirmation.Content) != null)
                                                {
                                                    var tp = (ForeignKeyItem)confirmation.Content;
                                                    response.Entity.TransferPoint = tp;
                                                    AddTrolleyToList(response.Entity);
                                                }
                                                else
                                                {
                                                    UnloadTrolley(response.Entity);
                                                    // do not add the trolley to the list if they do not select a transfer point
                                                }
                                            });
                                        }
                                        else
                                        {
                                            // Declining the off-route confirmation unloads the
                                            // trolley and leaves it off the list.
                                            UnloadTrolley(response.Entity);
                                        }

                                    });

                                    return;
                                }
                                else
                                {
                                    AddTrolleyToList(response.Entity);
                                    return;
                                }
                            }
                            else
                            {
                                // A plain trolley with no preset stop passes and is added without
                                // one; its stop comes later from its first pack.
                                if (IsTransferPointPreSetAndOnRoute(response.Entity))
                                {
                                    AddTrolleyToList(response.Entity);
                                }
                            }
                        }
                    }
                    else if(!response.IsSuccess)
                    {
                        RaiseNotificationRequest("Trolley Already Locked", response.FailureReason);
                    }
                }
            );

        }

        /// <summary>
        /// Only trolleys with a preset stop are checked. The check uses List.Contains, so a match
        /// follows ForeignKeyItem's equality rather than the id comparison used elsewhere. An
        /// off-route trolley is unloaded when the notice closes, and false tells the caller not to
        /// add it.
        /// </summary>
        public bool IsTransferPointPreSetAndOnRoute(DespatchTransportTrolleyDTO trolley)
        {
            // Check to see if the trolleys pre-set transfer point is on the route
            if (trolley.IsTransferPointPreSet && !_stopsOnRoute.Contains(trolley.TransferPoint))
            {
                RaiseNotificationRequest("Error", "This trolley has a preset transfer point of " + trolley.TransferPoint.Description + " which is not on this route.",
                () =>
                {
                    DataService.DispatchRequest<UnloadTrolleyRequest, EmptyResponse>(new UnloadTrolleyRequest { Trolleys = new List<DespatchTransportTrolleyDTO> { trolley } });
                });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags the trolley as new so CanIssueLoad counts it, stamps the vehicle and selects it.
        /// Selecting it copies its stop into the chosen stop. Its id is recorded so later lookups
        /// exclude it. A loaded trolley that already has packs triggers a search so those packs
        /// leave the required list.
        /// </summary>
        void AddTrolleyToList(DespatchTransportTrolleyDTO trolley)
        {
            trolley.VehicleId = _vehicleId;
            trolley.IsNew = true;
            _trolleys.Add(trolley);

            RaisePropertyChanged(() => Trolleys);
            SelectedTrolley = trolley;
            RaisePropertyChanged(() => SelectedTrolleyPacks);
            RaisePropertyChanged(() => AddPackEnabled);
            _addPackCommand.RaiseCanExecuteChanged();
            _removeTrolleyCommand.RaiseCanExecuteChanged();
            _issueLoadCommand.RaiseCanExecuteChanged();
            _locatePackCommand.RaiseCanExecuteChanged();
            _scanCommand.RaiseCanExecuteChanged();
            _addedTrolleyIds.Add(trolley.Id);

            if(trolley.Packs != null)
            {
                if(trolley.Packs.Any())
                {
                    Search();
                }                
            }
        }

        /// <summary>
        /// The stop list is emptied before the request so stale stops from a previous route are not
        /// used. The response replaces the stops, sets the filter to every stop, and runs the
        /// screen's first search, since PerformInitialSearch is false.
        /// </summary>
        void GetStopsForRoute(Guid routeId)
        {
            _stopsOnRoute = new List<ForeignKeyItem>();

            DataService.DispatchRequest<GetStopsForRouteRequest, StopListResponse>
            (
                new GetStopsForRouteRequest { RouteId = routeId },
                delegate(StopListResponse response)
                {
                    _stopsOnRoute = new List<ForeignKeyItem>(response.Entities);
                    Filter.TransferPointIds = new List<Guid>(response.Entities.Select(x => x.Id));
                    // Perform search with new criteria
                    Search();
                }
            );
        }

        #endregion

        #region Remove Trolley Command

        #region RemoveTrolleyCommand

        public ICommand RemoveTrolleyCommand
        {
            get { return _removeTrolleyCommand; }
        }

        #endregion

        /// <summary>
        /// Asks for confirmation, with a shorter message when PackCount is zero. It unloads the
        /// trolley on the server and removes it from the list only after the server replies.
        /// </summary>
        public void RemoveTrolley()
        {
            if (!CanRemoveTrolley())
                throw new InvalidOperationException();

            var message = "Are you sure you want to remove this trolley and all its items?";

            if (SelectedTrolley.PackCount == 0)
            {
                message = "Are you sure you want to remove this trolley?";
            }

            RaiseConfirmInteractionRequest("Remove Trolley", message,
            delegate(bool confirm)
            {
                if (confirm)
                {
                    DataService.DispatchRequest<UnloadTrolleyRequest, EmptyResponse>
                    (
                        new UnloadTrolleyRequest { Trolleys = new List<DespatchTransportTrolleyDTO> { SelectedTrolley } },
                        delegate(EmptyResponse response)
                        {
                            RemoveTrolleyFromList(SelectedTrolley);                           
                        }
                    );   
                }
            });            
        }

        /// <summary>
        /// Read-only trolleys, the ones loaded from a reopened route, cannot be removed.
        /// </summary>
        public bool CanRemoveTrolley()
        {
            return SelectedTrolley != null && !SelectedTrolley.IsReadOnly;
        }

        /// <summary>
        /// Takes the trolley's pack detail ids out of the search exclusion and removes the trolley.
        /// The selection is cleared through the field, which skips the setter, so the chosen stop
        /// fields keep their last values until another trolley is selected. The search then brings
        /// the unloaded packs back into the required list.
        /// </summary>
        void RemoveTrolleyFromList(DespatchTransportTrolleyDTO trolley)
        {
            if (trolley.PackCount > 0)
            {
                foreach (var pack in trolley.Packs)
                {
                    Filter.ExcludePackIds.Remove(pack.PackTracking.PackDetailId);
                }
            }
            
            _trolleys.Remove(trolley);

            RaisePropertyChanged(() => Trolleys);
            _selectedTrolley = null;
            RaisePropertyChanged(() => SelectedTrolley);
            _addPackCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => AddPackEnabled);
            _removeTrolleyCommand.RaiseCanExecuteChanged();
            _issueLoadCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => SelectedTrolleyPacks);
            _addedTrolleyIds.Remove(trolley.Id);
            Search();
        }

        #endregion

        #region Add Pack Command

        #region AddPackCommand

        public ICommand AddPackCommand
        {
            get { return _addPackCommand; }
        }

        #endregion

        /// <summary>
        /// Opens the pack picker for the route with the selected trolley as context. Before
        /// opening, it rebuilds the exclusion list so packs on any trolley are not offered.
        /// </summary>
        public void AddPackToTrolley()
        {
            if (!CanAddPackToTrolley())
                throw new InvalidOperationException();


            var uriQuery = new UriQuery();
            uriQuery.Add("RouteId", _routeId.ToString());

            UpdatePackDetailIdsToExclude();
            SelectedTrolley.ExcludedPackIds = Filter.ExcludePackIds;
            NavigateToView("PopupRegion", "DespatchTransportPackView", uriQuery, SelectedTrolley);
        }

        /// <summary>
        /// Requires the pack-tracking permission and a selected trolley that is not a returns
        /// trolley.
        /// </summary>
        public bool CanAddPackToTrolley()
        {
            return AuthorizationService.HasPermission(PermissionEnum.TransportCreatePackTracking) && SelectedTrolley != null && !SelectedTrolley.IsEmptyTrolley;
        }


        /// <summary>
        /// Bindable copy of the add-pack rule; callers raise its change next to the command's.
        /// </summary>
        public bool AddPackEnabled
        {
            get { return CanAddPackToTrolley(); }
        }

        #endregion

        #region Remove Pack Command

        #region RemovePackCommand

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        #endregion

        /// <summary>
        /// After confirmation, removes the selected pack's entry and recomputes the weight as
        /// trolley weight plus pack weights, for example 20 + 1.5 + 2 = 23.5. The trolley is
        /// removed and re-added so the list shows the change. Only packs that were not NewRecord
        /// are removed on the server as well.
        /// </summary>
        public void RemovePack()
        {
            if (!CanRemovePack())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Item", "Are you sure you want to remove this item from the selected trolley?",
            delegate(bool confirmed)
            {
                if (confirmed)
                {
                    var trolley = SelectedTrolley;
                    // Entries are matched by comparing PackTracking with the selected pack object,
                    // since the pack grid lists those same objects.
                    var packToRemove = SelectedTrolley.Packs.FirstOrDefault(x => x.PackTracking == SelectedPack);
                    trolley.Packs.Remove(packToRemove);

                    Trolleys.Remove(SelectedTrolley);
                    trolley.TotalWeight = trolley.TrolleyWeight + trolley.Packs.Sum(x => x.PackTracking.PackWeight);

                    // Once PackCount reaches zero, the trolley's stop and the chosen stop are
                    // cleared, so the next first pack decides the stop again.
                    if (trolley.PackCount == 0)
                    {
                        trolley.TransferPoint = null;
                        _selectedTransferPointId = null;
                        _selectedTransferPointName = string.Empty;
                    }

                    Trolleys.Add(trolley);
                    _selectedPack = null;
                    // Set through the field and raised by hand, so the setter does not re-derive
                    // the chosen stop from the trolley.
                    _selectedTrolley = trolley;

                    RaisePropertyChanged(() => Trolleys);
                    RaisePropertyChanged(() => SelectedTrolleyPacks);
                    RaisePropertyChanged(() => SelectedPack);
                    RaisePropertyChanged(() => SelectedTrolley);
                    RaisePropertyChanged(() => AddPackEnabled);
                    _removePackCommand.RaiseCanExecuteChanged();
                    _addPackCommand.RaiseCanExecuteChanged();
                    _addTrolleyCommand.RaiseCanExecuteChanged();
                    _addEmptyTrolleyCommand.RaiseCanExecuteChanged();
                    _addLoadedTrolleyCommand.RaiseCanExecuteChanged();
                    _removeTrolleyCommand.RaiseCanExecuteChanged();
                    _locatePackCommand.RaiseCanExecuteChanged();

                    if (!packToRemove.NewRecord)
                    {
                        DataService.DispatchRequest<RemoveTrolleyPackRequest, EmptyResponse>
                        (
                            new RemoveTrolleyPackRequest
                            {
                                IsTrolleyBeingLoaded = true,
                                TrolleyId = trolley.Id,
                                PackId = packToRemove.Id,
                            },
                            delegate(EmptyResponse unloadResponse)
                            {

                            }
                        );
                    }
                    

                    //Function to refresh the grid.                    
                    Search();
                }
            });
        }

        /// <summary>
        /// Read-only packs from a reopened route cannot be removed.
        /// </summary>
        public bool CanRemovePack()
        {
            return SelectedPack != null && !SelectedPack.IsReadOnly && SelectedTrolley != null;
        }

        #endregion
        #endregion //Emply & Loaded Trolley Management

        #region Public Properties

        /// <summary>
        /// Replaced by DispatchSearchRequest on every search.
        /// </summary>
        public ObservableCollection<RequiredPackDTO> RequiredPacks 
        {
            get { return _requiredPacks; }
            set
            {
                if (_requiredPacks != value)
                {
                    _requiredPacks = value;
                    RaisePropertyChanged(() => RequiredPacks);
                }
            }
        }

        /// <summary>
        /// The add-pack state is raised as well, since the trolley list feeds the enabled state
        /// shown by the view.
        /// </summary>
        public ObservableCollection<DespatchTransportTrolleyDTO> Trolleys
        {
            get
            {
                return _trolleys;
            }
            set
            {
                if (_trolleys != value)
                {
                    _trolleys = value;
                    RaisePropertyChanged(() => Trolleys);
                    RaisePropertyChanged(() => AddPackEnabled);
                }
            }
        }

        /// <summary>
        /// Builds a new collection sorted by unique code on every read, or an empty one when there
        /// is no trolley or no packs. The view only sees pack changes when this property's change
        /// is raised, which is why callers raise it after any edit.
        /// </summary>
        public ObservableCollection<PackTrackingDespatchIssueDTO> SelectedTrolleyPacks
        {
            get
            {
                if (SelectedTrolley != null && SelectedTrolley.Packs != null && SelectedTrolley.Packs.Any())
                {
                    return new ObservableCollection<PackTrackingDespatchIssueDTO>(SelectedTrolley.Packs.Select(x => x.PackTracking).OrderBy(x => x.UniqueCode));
                }

                return new ObservableCollection<PackTrackingDespatchIssueDTO>();
            }
        }

        /// <summary>
        /// Keeps the chosen stop in step with the trolley's stop. A null trolley or a stopless
        /// trolley clears it, so that trolley's first scan decides the stop.
        /// </summary>
        public DespatchTransportTrolleyDTO SelectedTrolley
        {
            get
            {
                return _selectedTrolley;
            }
            set
            {
                if (_selectedTrolley != value)
                {
                    _selectedTrolley = value;

                    if(_selectedTrolley != null && _selectedTrolley.TransferPoint != null)
                    {
                        _selectedTransferPointId = _selectedTrolley.TransferPoint.Id;
                        _selectedTransferPointName = _selectedTrolley.TransferPoint.Description;
                    }
                    else
                    {
                        _selectedTransferPointId = null;
                        _selectedTransferPointName = string.Empty;
                    }
                    
                    RaisePropertyChanged(() => SelectedTrolley);
                    RaisePropertyChanged(() => SelectedTrolleyPacks);
                    RaisePropertyChanged(() => AddPackEnabled);
                    _addPackCommand.RaiseCanExecuteChanged();
                    _removeTrolleyCommand.RaiseCanExecuteChanged();
                    _scanCommand.RaiseCanExecuteChanged();
                    _locatePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public PackTrackingDespatchIssueDTO SelectedPack
        {
            get
            {
                return _selectedPack;
            }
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
        /// Every new value goes through the scan modifier. When the modifier reports auto-enter,
        /// the scan runs at once without a separate submit.
        /// </summary>
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                if (_scannedCode != value)
                {
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    if(result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackDespatchIssueDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }
            set
            {
                if(_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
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

        /// <summary>
        /// True only when a scheduled-route id arrived on navigation, that is, when reopening an
        /// existing route.
        /// </summary>
        public bool IsDespatchedRoute
        {
            get
            {
                return _scheduledRouteId != Guid.Empty;
            }
        }

        #endregion //Public Properties

        #region Overrides

        /// <summary>
        /// Resets selection and state, reads the ids and starts the stop request, then builds fresh
        /// trolley and id lists. The base handler runs after this setup. On a reopened route the
        /// remove commands are set inactive and the existing trolleys are loaded.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Reset collections and save states
            _selectedTrolley = null;
            _selectedPack = null;
            _loadIssued = false;
            

            // Update Properties
            RaisePropertyChanged(() => SelectedTrolley);
            RaisePropertyChanged(() => SelectedPack);
            RaisePropertyChanged(() => AddPackEnabled);
            _addPackCommand.RaiseCanExecuteChanged();
            _removePackCommand.RaiseCanExecuteChanged();

            // Setup Variables
            _scheduledRouteId = GetIdFromContextParameter("ScheduledRouteId");
            _scheduleId = GetIdFromContextParameter("id");
            _routeId = GetIdFromContextParameter("RouteId");
            _vehicleId = GetIdFromContextParameter("VehicleId");
            GetStopsForRoute(_routeId);

            _addedTrolleyIds = new List<Guid>();
            _originalAddedTrolleyIds = new List<Guid>();
            _trolleys = new ObservableCollection<DespatchTransportTrolleyDTO>();
            _selectedFilterTransferPointId = null;
            _selectedFilterTransferPointName = string.Empty;
            _selectedTransferPointName = null;
            _selectedTransferPointId = null;

            // Update Command Buttons
            _addTrolleyCommand.RaiseCanExecuteChanged();
            _addEmptyTrolleyCommand.RaiseCanExecuteChanged();
            _removeTrolleyCommand.RaiseCanExecuteChanged();
            _issueLoadCommand.RaiseCanExecuteChanged();

            // Clear scan
            ClearScanResults();

            // Call base
            base.OnNavigatedToView(navigationContext, callback);

            if(_scheduledRouteId != Guid.Empty)
            {
                _removePackCommand.IsActive = false;
                _removeTrolleyCommand.IsActive = false;
                PopulateExistingTrolleys();
            }

            // Update Properties
            RaisePropertyChanged(() => IsDespatchedRoute);
        }

        /// <summary>
        /// Acts only when a trolley with packs is selected. A stopless trolley takes the given
        /// stop, is removed and re-added to refresh the list, and is reselected through the setter
        /// so the chosen stop follows. The weight is always recomputed here.
        /// </summary>
        void UpdateTrolleyTransferPoint(ForeignKeyItem transferPoint)
        {
            if (Trolleys != null)
            {
                if (Trolleys.Any())
                {
                    if (SelectedTrolley != null)
                    {
                        if (SelectedTrolley.Packs != null)
                        {
                            if (SelectedTrolley.Packs.Any())
                            {
                                if (SelectedTrolley.TransferPoint == null)
                                {
                                    var updatedTrolley = SelectedTrolley;
                                    Trolleys.Remove(SelectedTrolley);
                                    updatedTrolley.TransferPoint = transferPoint;
                                    Trolleys.Add(updatedTrolley);
                                    SelectedTrolley = updatedTrolley;
                                }

                                SelectedTrolley.TotalWeight = SelectedTrolley.TrolleyWeight + SelectedTrolley.Packs.Sum(x => x.PackTracking.PackWeight);                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the exclusion list before each search, so trackable packs already on any
        /// trolley do not show as required. Non-trackable packs stay listed.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<RequiredPackDTO>> callback)
        {
            UpdatePackDetailIdsToExclude();

            DataService.DispatchRequest<RequiredPackSearchRequest, RequiredPackSearchResponse>
            (
                new RequiredPackSearchRequest { EntityFilter = Filter },
                delegate(RequiredPackSearchResponse response)
                {
                    RequiredPacks = new ObservableCollection<RequiredPackDTO>(response.Entities);
                    callback.Invoke(response);
                }
            );
        }

        /// <summary>
        /// Loads the trolleys already on the reopened route and marks each trolley and its packs
        /// read-only. Their ids are recorded both as current and as original, so OnGoBack keeps
        /// them and the lookup excludes them.
        /// </summary>
        void PopulateExistingTrolleys()
        {
            DataService.DispatchRequest<GetScheduledJobContentRequest, GetScheduledJobContentResponse>
            (
                new GetScheduledJobContentRequest { EntityId =  _scheduledRouteId },
                delegate(GetScheduledJobContentResponse response)
                {
                    var trolleys = response.Entities.ToList();

                    foreach(var trolley in trolleys)
                    {
                        trolley.IsReadOnly = true;

                        if(trolley.Packs != null)
                        {             
                            trolley.Packs.ForEach(delegate(DespatchIssuePackFullDTO p)
                            {
                                p.PackTracking.IsReadOnly = true;                                
                            });                            
                        }
                    }

                    trolleys.ForEach(t => t.VehicleId = _vehicleId);

                    trolleys.ForEach(Trolleys.Add);
                    _addedTrolleyIds = new List<Guid>(Trolleys.Select(t => t.Id));
                    _originalAddedTrolleyIds = new List<Guid>(Trolleys.Select(t => t.Id));
                    UpdateTrolleys();
                }
            );
        }

        /// <summary>
        /// The first search waits until the route's stops are known.
        /// </summary>
        public override bool PerformInitialSearch { get { return false; } }

        public override string Title
        {
            get { return "Despatch to Transport Route"; }
        }

        /// <summary>
        /// When the filter is cleared on navigation, the filter selection change is raised so the
        /// view resets it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<RequiredPackFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(RequiredPackFilterDTO filter)
            {
                if (ClearFilterOnNavigateToView)
                {
                    RaisePropertyChanged(() => SelectedFilterId);
                }

                callback(filter);
            });
        }

        /// <summary>
        /// Runs when returning from a popup such as the pack picker. A trolley that gained packs
        /// but has no stop takes the first pack's default stop, and the weight is recomputed. The
        /// grids refresh in every case.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            ClearScanResults();

            if(SelectedTrolley != null)
            {
                if(SelectedTrolley.Packs != null)
                {
                    if(SelectedTrolley.Packs.Any())
                    {
                        if(SelectedTrolley.TransferPoint == null)
                        {
                            var pack = SelectedTrolley.Packs.FirstOrDefault();

                            if(pack != null)
                            {
                                UpdateTrolleyTransferPoint(new ForeignKeyItem(pack.PackTracking.DefaultTransferPointId, pack.PackTracking.DefaultTransferPointName, true));
                            }
                        }

                        SelectedTrolley.TotalWeight = SelectedTrolley.TrolleyWeight + SelectedTrolley.Packs.Sum(x => x.PackTracking.PackWeight);
                    }
                }
            }

            RefreshTrolleyGrids();
            base.OnNavigatedBackToView(navigationContext);
        }

        /// <summary>
        /// The filter starts fresh on every navigation to this screen.
        /// </summary>
        public override bool ClearFilterOnNavigateToView { get { return true; } }

        /// <summary>
        /// On a reopened route that was not issued, confirmation unloads every trolley not
        /// originally on it before leaving. Declining stays on the screen. In every other case the
        /// flag is reset and the screen closes directly.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            if(IsDespatchedRoute && !_loadIssued)
            {
                RaiseConfirmInteractionRequest("Close", "Are you sure you want to close the window? All changes will be lost",
                delegate(bool c)
                {
                    if (c)
                    {
                        var trolleysToUnLoad = Trolleys.Where(t => !_originalAddedTrolleyIds.Contains(t.Id));

                        DataService.DispatchRequest<UnloadTrolleyRequest, EmptyResponse>
                        (
                            new UnloadTrolleyRequest { Trolleys = new List<DespatchTransportTrolleyDTO>(trolleysToUnLoad) },
                            delegate(EmptyResponse response)
                            {
                                base.OnGoBack(canContinue);
                            }
                        );
                    }
                });
            }
            else
            {
                _loadIssued = false;
                base.OnGoBack(canContinue);
            }
        }

        #endregion //Overrides

        #region InteractionRequests

        public IInteractionRequest SelectTransferPoint
        {
            get { return _selectTransferPoint; }
        }

        public IInteractionRequest DespatchPrintOption
        {
            get { return _despatchPrintOption; }
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        /// <summary>
        /// Content for the stop picker. DefaultTransferPointIndex and ShowClearFilter are set only
        /// by the filter popup, and a confirmed picker returns the chosen ForeignKeyItem as
        /// content, or null to clear.
        /// </summary>
        public sealed class SelectTransferPointChildModel
        {
            public IEnumerable<ForeignKeyItem> TransferPoints { get; set; }
            public string Message { get; set; }
            public bool ShowTransferPointList { get; set; }
            public int DefaultTransferPointIndex { get; set; }
            public bool ShowClearFilter { get; set; }
        }
    
        #endregion //InteractionRequests

        #region Private Methods

        /// <summary>
        /// Clears through the properties, so the bound scan box and result panel update.
        /// </summary>
        void ClearScanResults()
        {
            LastScanResult = null;
            ScannedCode = null;
        }

        /// <summary>
        /// Assigns a new list each time. Any earlier reference, such as a trolley's
        /// ExcludedPackIds, keeps the old list.
        /// </summary>
        void UpdatePackDetailIdsToExclude()
        {
            var packDetailIds = Trolleys.Where(x => x.Packs != null).SelectMany(x => x.Packs).Where(x => x.IsTrackable).Select(x => x.PackTracking.PackDetailId);
            Filter.ExcludePackIds = new List<Guid>(packDetailIds);
        }

        /// <summary>
        /// Refreshes the trolley list binding as a side effect, so every duplicate check also
        /// rebinds the grids.
        /// </summary>
        List<Guid> GetPackIdsToExclude()
        {
            UpdateTrolleys();
            return Trolleys.Where(x => x != SelectedTrolley && x.Packs != null).SelectMany(x => x.Packs).Select(x => x.PackTracking.PackId).ToList();
        }

        /// <summary>
        /// Unloads one trolley on the server without waiting; the response is ignored.
        /// </summary>
        void UnloadTrolley(DespatchTransportTrolleyDTO trolley)
        {
            DataService.DispatchRequest<UnloadTrolleyRequest, EmptyResponse>
            (
                new UnloadTrolleyRequest { Trolleys = new List<DespatchTransportTrolleyDTO>{ trolley } },
                delegate(EmptyResponse unloadResponse)
                {
                }
            );
        }

        /// <summary>
        /// Raises the pack and selection changes, rebinds the trolley list and re-queries whether
        /// the load can be issued.
        /// </summary>
        void RefreshTrolleyGrids()
        {
            RaisePropertyChanged(() => SelectedTrolleyPacks);
            RaisePropertyChanged(() => SelectedTrolley);
            UpdateTrolleys();
            _issueLoadCommand.RaiseCanExecuteChanged();
        }

        #endregion

    }
}
