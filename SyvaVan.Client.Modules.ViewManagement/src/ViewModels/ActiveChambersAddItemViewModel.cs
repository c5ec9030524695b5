/*
 * Drives a screen that adds packs to a washer chamber load already in progress. It locks the
 * washer, loads the packs already on it, then takes scanned or looked-up codes, asks the server
 * about each one, and queues accepted packs until the operator confirms. Each scan response goes
 * through a chain: Warning fetches the warning text and shows a popup, Success is checked against
 * the machine's limits, pack alerts are then checked, and only after that does AddPack append the
 * pack. Three collections are kept in step: _items holds every row shown, _addedItems holds only
 * packs queued in this session and is what the save sends, and _alreadyAddedItemIds lists pack ids
 * the lookup must exclude. The collections are created only after the washer lock succeeds, and
 * leaving the view unlocks the washer and ends the session only when that lock was taken.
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
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. KeepAlive = false lets Prism drop the instance from its
    /// region once it is deactivated, so each visit starts with fresh state.
    /// </summary>
    [Export(typeof(IActiveChambersAddItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ActiveChambersAddItemViewModel : AddEditRecordViewModel<WasherLoadDTO>, IActiveChambersAddItemViewModel
    {
        #region Members

        /// <summary>
        /// Current scan text, stored after the scan modifier has been applied;
        /// DispatchGetPackRequest reads it through ScannedCode.
        /// </summary>
        private string _scannedCode;
        private bool _isScanFocused;
        /// <summary>
        /// True while a code picked in the lookup popup is being sent, so the request tells the
        /// server the code was not scanned; the scan response callback resets it.
        /// </summary>
        private bool _isLookupCode;
        private LoadWashLastScanResult _lastScanResult;
        /// <summary>
        /// Recalculated by UpdateTotalQuantity as either the sum of pack quantities or instruments
        /// times quantity, depending on a setting.
        /// </summary>
        private long _totalQuantity;
        private ItemViewModel _selectedItem;
        /// <summary>
        /// Every row shown: packs already on the load plus packs added here. It is created only
        /// after the washer lock succeeds.
        /// </summary>
        private ObservableCollection<ItemViewModel> _items;
        /// <summary>
        /// Ids of packs the lookup popup must not offer again: trackable packs loaded earlier plus
        /// every pack added in this session.
        /// </summary>
        private List<Guid> _alreadyAddedItemIds;
        /// <summary>
        /// Parsed from the MachineType navigation value and read by IsStandardWasher.
        /// </summary>
        private LookupNameEnum _washerType;
        /// <summary>
        /// Per-scan state reset in OnItemscanned: whether the operator accepted the warning popup,
        /// and the warning they accepted. AddPack copies both into the queued pack.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;
        /// <summary>
        /// Packs queued in this session, in the form the save request sends; RemoveItem drops
        /// entries by pack id.
        /// </summary>
        private List<ActiveChamberPackDTO> _addedItems;
        private string _operator;
        private Guid _originalId;
        /// <summary>
        /// Chamber number from navigation, passed to the load request. It is reset on each
        /// navigation so a previous value is not reused.
        /// </summary>
        private int? _chamberNumberOverride;
        /// <summary>
        /// Whether this instance holds the washer lock; OnViewDeactivated unlocks only when it
        /// does.
        /// </summary>
        private bool _isSuccesfulLock;
        /// <summary>
        /// Set once the operator confirms Finish Load, so OnGoBack does not ask about discarding
        /// the packs being saved.
        /// </summary>
        private bool _confirmPressed;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removeItemCommand;
        private DelegateCommand _finishLoadCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _scanCommand;
        /// <summary>
        /// Drives the quantity dialog; its Confirmation carries the current quantity in and the new
        /// quantity out.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        /// <summary>
        /// Scan result waiting on the warning popup. RaiseWarningScreen and WarningConfirmed read
        /// it because the popup's answer arrives through an event, not as a return value.
        /// </summary>
        private ScanPackWasherDTO scanPack;
        #endregion

        #region Services

        /// <summary>
        /// Checks the alerts and flags on a pack before it may be added; see GetPackAlerts.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Wires the commands. LocatePack and DoScan have no can-execute check, while remove,
        /// finish and edit are re-evaluated by RefreshProcessButtons.
        /// </summary>
        [ImportingConstructor]
        public ActiveChambersAddItemViewModel()
        {
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _finishLoadCommand = new DelegateCommand(FinishLoad, CanFinishLoad);
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _locatePackCommand = new DelegateCommand(LocatePackScanItems);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _editQuantityRequest = new InteractionRequest<Confirmation>();

            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion

        #region Properties

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemoveItemCommand
        {
            get { return _removeItemCommand; }
        }

        public ICommand FinishLoadCommand
        {
            get { return _finishLoadCommand; }
        }

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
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

        public string Name
        {
            get { return Model.Name; }
        }

        public long TotalQuantity
        {
            get { return _totalQuantity; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // Every assigned value, whether typed or set in code, passes through the scan
                    // modifier. When the modifier reports auto-enter, the scan is sent at once, as
                    // if the operator had pressed enter.
                    var modifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (modifierResult.IsAutoEnter)
                    { 
                        DoScan.Execute(null);
                    }
                        
                }
            }
        }

        public LoadWashLastScanResult LastScanResult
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

        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // The selection changes which commands apply, so their enabled state is
                    // re-evaluated.
                    RefreshProcessButtons();
                }
            }
        }

        public ObservableCollection<ItemViewModel> Items
        {
            get { return _items; }
        }

        public bool IsUltrasonic
        {
            get { return Model.WasherType == LookupNameEnum.Ultrasonic; }
        }

        public bool IsStandardWasher
        {
            get { return _washerType == LookupNameEnum.Washer; }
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

        public bool IsTrolleyWasher
        {
            get { return Model.WasherType == LookupNameEnum.JetWasher; }
        }

        public bool IsEditQuantityVisible
        {
            // Quantity editing is hidden for jet (trolley) washers and shown for every other type.
            get { return IsTrolleyWasher == false; }
        }

        #endregion


        #region Commands
        /// <summary>
        /// Removes the selected pack from all three collections: the save queue (matched by pack
        /// id), the lookup exclusion list and the shown rows. It then recounts the total.
        /// </summary>
        private void RemoveItem()
        {
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }
            var tobeRemoved = _addedItems.FirstOrDefault(x => x.Pack.Id == SelectedItem.Pack.Id);
            _addedItems.Remove(tobeRemoved);

            _alreadyAddedItemIds.Remove(SelectedItem.Pack.Id);
            _items.Remove(SelectedItem);
            UpdateTotalQuantity();
        }

        /// <summary>
        /// Only rows whose Status is "Added" can be removed, so packs already on the load stay.
        /// </summary>
        public bool CanRemoveItem()
        {
            return _selectedItem != null && _selectedItem.Status == "Added";
        }

        /// <summary>
        /// On confirmation, _confirmPressed is set before Save so that navigating back after the
        /// save skips the unsaved-packs prompt. Declining leaves the queue untouched.
        /// </summary>
        private void FinishLoad()
        {
            if (!CanFinishLoad())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Add Items", "Are you sure you want to add these items to this load?",
              result =>
              {
                  if (result)
                  {
                      _confirmPressed = true;
                      Save(true);
                  }
              });
        }

        /// <summary>
        /// Enabled only when at least one pack has been queued in this session; loaded packs alone
        /// do not count.
        /// </summary>
        private bool CanFinishLoad()
        {
            return _addedItems != null && _addedItems.Any();
        }

        /// <summary>
        /// Opens the quantity dialog for the selected row and applies the new value only if it fits
        /// the machine limits.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
                new Confirmation { Title="Edit Quantity", Content = SelectedItem.Quantity},
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The difference between the entered and current quantity, e.g. 5 - 2 = 3,
                        // and the instrument change it implies, e.g. 4 × 3 = 12 for a pack holding
                        // 4 instruments.
                        var quantityChange = (int) confirmation.Content - SelectedItem.Quantity;
                        var qtyOfInstrumentsChange = SelectedItem.QtyOfInstruments*quantityChange;

                        // A decrease cannot exceed a limit, so it skips the check; an increase is
                        // applied only when IsOverMaximumLoad says it fits.
                        if (quantityChange < 0 || !IsOverMaximumLoad(quantityChange, qtyOfInstrumentsChange))
                        {
                            SelectedItem.Quantity = (int) confirmation.Content;
                            UpdateTotalQuantity();
                        }
                        else
                        {
                            RaiseNotificationRequest("Edit Quantity", "This will exceed the machine's maximum load.", () => IsScanFocused = true);
                        }
                    }
                    // Focus returns to the scan box whether the dialog was confirmed or cancelled.
                    IsScanFocused = true;
                });
        }
    
        /// <summary>
        /// Editable only for a selected row that is not "Loaded" and whose pack exists and is
        /// non-trackable.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedItem != null && SelectedItem.Status != "Loaded" && SelectedItem.Pack != null && !SelectedItem.Pack.IsTrackable;
        }
            
        /// <summary>
        /// Opens the pack lookup popup and waits for its answer through an event. The handler is
        /// subscribed first, then the popup is shown with a filter of allowed statuses and the ids
        /// already on this load.
        /// </summary>
        private void LocatePackScanItems()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            // Base set of pack statuses the lookup may return; the settings below add more.
            var allowedStatuses = new List<TrackedEntityStatusEnum>()
            {
                TrackedEntityStatusEnum.Washer,
                TrackedEntityStatusEnum.LoadedForStandardWash,
                TrackedEntityStatusEnum.LoadedForDoubleWash,
                TrackedEntityStatusEnum.LoadedForSingleWash,
                TrackedEntityStatusEnum.LoadedForTripleWash,
                TrackedEntityStatusEnum.LoadedForManualClean,
                TrackedEntityStatusEnum.LoadedForManualRinse,
                TrackedEntityStatusEnum.LoadedForManualFullRinse,
                TrackedEntityStatusEnum.LoadedForManualHalfRinse,
                TrackedEntityStatusEnum.Dispatched,
                TrackedEntityStatusEnum.Disinfection,
                TrackedEntityStatusEnum.LoadedForDisinfection,
                TrackedEntityStatusEnum.LoadedForColdDisinfection,
                TrackedEntityStatusEnum.DryingPerformed,
                TrackedEntityStatusEnum.LoadedForDrying,
                TrackedEntityStatusEnum.LoadedForManualDry,
                TrackedEntityStatusEnum.LoadedForUltrasonic,
                TrackedEntityStatusEnum.LoadedForJetWash,
                TrackedEntityStatusEnum.LoadedForOperatingTheatre,
                TrackedEntityStatusEnum.ManualReassemble,
                TrackedEntityStatusEnum.FullReassemble,
                TrackedEntityStatusEnum.Resterilization,
                TrackedEntityStatusEnum.AdvancedWash,
                TrackedEntityStatusEnum.LowLevelDisinfectorWasher,
                TrackedEntityStatusEnum.DisinfectorWasherFlashSterilizer,
                TrackedEntityStatusEnum.ManualCleaning,
                TrackedEntityStatusEnum.ManualRinsing,
                TrackedEntityStatusEnum.LoadedForTrolleyWash,
                TrackedEntityStatusEnum.ConveyorWasher,
                TrackedEntityStatusEnum.Returned,
                TrackedEntityStatusEnum.AwaitingDryingEcoCart,
                TrackedEntityStatusEnum.Received,
                TrackedEntityStatusEnum.Sorted,
                TrackedEntityStatusEnum.Inspected,
                TrackedEntityStatusEnum.Assembled,
                TrackedEntityStatusEnum.Packed,
                TrackedEntityStatusEnum.Quarantined,
                TrackedEntityStatusEnum.LoadedForEcoCartDrying
            };

            // The Odyssey statuses are allowed only when this setting is on.
            var isOdysseyEnabled = SettingService.GetBooleanSetting(SettingEnum.OdysseyLITEnabled);
            if (isOdysseyEnabled)
            {
                allowedStatuses.AddRange(
                    new List<TrackedEntityStatusEnum>()
                    {
                        TrackedEntityStatusEnum.ReadyForSterilisationOdysseyDryCycle,
                        TrackedEntityStatusEnum.SterilisingOdysseyDryCycle,
                        TrackedEntityStatusEnum.SterilisedOdysseyDryCycle,
                        TrackedEntityStatusEnum.SterileStockOdysseyDryCycle,
                        TrackedEntityStatusEnum.ReadyForSterilisationOdysseyWDCycle,
                        TrackedEntityStatusEnum.SterilisingOdysseyWDCycle,
                        TrackedEntityStatusEnum.SterilisedOdysseyWDCycle,
                        TrackedEntityStatusEnum.SterileStockOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForWashOdysseysWDCycle,
                        TrackedEntityStatusEnum.ReadyForDryingOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForSoakOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForWashOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForRinseOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForFinalRinseOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForPatientReadyOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForSterilisationOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.SterilisingOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.SterilisedOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.SterileStockOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.ReadyForSoakOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForRinseOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForFinalRinseOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForPatientReadyOdysseyWDCycle,
                        TrackedEntityStatusEnum.LoadedForDryingOdysseyWDCycle,
                        TrackedEntityStatusEnum.ReadyForWashOdysseyDryCycle,
                        TrackedEntityStatusEnum.LoadedForWashOdysseyDryCycle,
                        TrackedEntityStatusEnum.LoadedForDryingOdysseyDryCycle,
                        TrackedEntityStatusEnum.ReadyForWashOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.LoadedForWashOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.ReadyForDryingOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.LoadedForDryingOdysseyOptimamCycle,
                        TrackedEntityStatusEnum.PatientReadyOdysseyOptimamCycle
                    });
            }

            // The GetToM statuses likewise depend on their own setting.
            var isTomBoxEnabled = SettingService.GetBooleanSetting(SettingEnum.GetToMEnabled);
            if (isTomBoxEnabled)
            {
                allowedStatuses.AddRange(
                    new List<TrackedEntityStatusEnum>()
                    {
                        TrackedEntityStatusEnum.GetToMStart,
                        TrackedEntityStatusEnum.GetToMStop,
                        TrackedEntityStatusEnum.GetToMWasherLoading,
                        TrackedEntityStatusEnum.GetToMLoadedForWash,
                        TrackedEntityStatusEnum.GetToMLoading,
                        TrackedEntityStatusEnum.LoadedForGetToM,
                        TrackedEntityStatusEnum.GetToMPerformed,
                        TrackedEntityStatusEnum.GetToMCancelled,
                        TrackedEntityStatusEnum.WasherCompleteWithPerformedGetToM,
                        TrackedEntityStatusEnum.GetToMPatientReady,
                        TrackedEntityStatusEnum.GetToMPatientReadyForSterilisation,
                        TrackedEntityStatusEnum.GetToMAwaitingDryerConfirmation,
                        TrackedEntityStatusEnum.GetToMAwaitingUnloadConfirmation,
                        TrackedEntityStatusEnum.GetToMAwaitingPackCollection,
                        TrackedEntityStatusEnum.GetToMWasherUnloadCancelled,
                        TrackedEntityStatusEnum.GetToMWasherUnloadPerformed,
                        TrackedEntityStatusEnum.GetToMDryerLoadCancelled
                    });
            }

            // AddedPackIds keeps packs already on or added to the load out of the results;
            // IsTrackable is left null.
            var searchFilter = new ScanPackLookUpFilterDTO()
                {
                    IsTrackable = null,
                    PackStatus = allowedStatuses.ToArray(),
                    AddedPackIds = _alreadyAddedItemIds
                };

            NavigateToView("PopupRegion", "ScanPackLookUpView", null, searchFilter);
        }

        /// <summary>
        /// Handles the lookup popup's answer once. It unsubscribes itself so a later lookup result
        /// does not trigger a second scan. A null result sends nothing and only returns focus to
        /// the scan box.
        /// </summary>
        void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // Tells the server that the code came from the lookup rather than from the
                // scanner. The flag is cleared again when the scan response arrives. The modifier
                // is applied without its auto-enter, so only the DoScan below dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        /// <summary>
        /// Sends the current code to the server for the load wash area; blank codes are ignored.
        /// The response callback clears the lookup flag and the last-scan markers before handing
        /// the result to OnItemscanned.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (string.IsNullOrWhiteSpace(ScannedCode))
            {
                return;
            }

            var scanRequest = new ScanRequestDTO
            {
                ScannedCode = ScannedCode,
                IsLookupCode = _isLookupCode,
                ScanProcessArea = ScanProcessAreaEnum.LoadWashArea
            };

            //When finding packs we need to exclude any packs we have added
            if (Items != null)
                scanRequest.ExistingTrackablePackIds = Items.Where(x => x.Pack.IsTrackable).
                                    Select(x => x.Pack.PackId).ToList();

            var request = new GetPackForWashAreaLoadRequest
            {
                ScanRequest = scanRequest,
                EntityId = Model.Id
            };

            DataService.DispatchRequest<GetPackForWashAreaLoadRequest, WashAreaScannedPackResponse>(
                request,
                response =>
                {
                    // Reset before the result is handled, so the next typed scan is not marked as
                    // a lookup.
                    _isLookupCode = false;
                    // Markers are cleared first so only a pack added from this response shows as
                    // the last scan.
                    ClearIsLastScanSetting();
                    OnItemscanned(response.ScanPackResult);
                });
        }

        /// <summary>
        /// Routes a scan response. Warning state is reset first so an earlier pack's acknowledgment
        /// never reaches this one. Statuses other than Success, Warning and Fail are not handled.
        /// </summary>
        private void OnItemscanned(ScanPackWasherDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    CheckMaximumAfterScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Fail:
                    HandleScanResults(result);
                    break;
            }
        }

        /// <summary>
        /// Final step of every scan path: publishes the outcome to LastScanResult, raises
        /// ScannedCodeValidated for the view, refocuses the scan box and plays the failure or
        /// success sound.
        /// </summary>
        private void HandleScanResults(ScanPackWasherDTO result)
        {
            LastScanResult = new LoadWashLastScanResult
            {
                Status = result.Status,
                IdentifiedCode = result.IdentifiedCode,
                Information = result.Information
            };

            ScannedCodeValidated.Raise(new Notification());

            IsScanFocused = true;
            if (result.Status == ScanStatusEnum.Fail)
            {
                SoundPlayerService.PlaySound("Failure.wav");
                return;
            }
            SoundPlayerService.PlaySound("Success.wav");
        }

        /// <summary>
        /// Sends extra text for a recorded scan and does nothing with the response. No request is
        /// sent when the id is null or empty.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != null && scanId != Guid.Empty)
                // update the information on the scan 
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,
                    new UpdateScanResultRequest() { EntityId = scanId.Value, AdditionalInformation = additionalInformation },
                    response => {});
        }

        /// <summary>
        /// Applies the machine limits to a successful scan. A pack that fits continues to the alert
        /// check. One that does not is turned into a Fail, noted on the server scan record, and
        /// reported.
        /// </summary>
        private void CheckMaximumAfterScan(ScanPackWasherDTO result)
        {
            var isOverMaximum = IsOverMaximumLoad(result.Pack.Quantity, result.Pack.QtyOfInstruments);

            if (isOverMaximum == false)
                GetPackAlerts(result);
            else
            {
                result.Status = ScanStatusEnum.Fail;
                result.Information = "This will exceed the machine's maximum load";
                LastScanResult = new LoadWashLastScanResult
                {
                    Status = result.Status,
                    IdentifiedCode = result.IdentifiedCode,
                    Information = result.Information
                };
                UpdateScanResultDetails(result.Id, $"Scan Failed in client: {result.Information}");
                HandleScanResults(result);
            }
        }

        /// <summary>
        /// True when adding the given amounts would pass either limit on the model; a limit of 0 or
        /// less is not checked. E.g. with MaxItems 10 and rows summing 8, a pack of quantity 3
        /// gives 11 &gt; 10, so true, while quantity 2 gives 10 and passes.
        /// </summary>
        private bool IsOverMaximumLoad(int packQuantity, long qtyOfInstruments)
        {
            if(Model.MaxItems > 0)
            {
                var itemCount = Items.Sum(x => x.Quantity);
                if (itemCount + packQuantity > Model.MaxItems)
                    return true;
            }
            
            if(Model.MaxStockItems > 0)
            {
                // Instruments are counted per row as instruments per pack times quantity, e.g.
                // rows of 4×3 and 2×1 give 14.
                var stockItemCount = Items.Sum(x => x.QtyOfInstruments * x.Quantity);
                if (stockItemCount + qtyOfInstruments > Model.MaxStockItems)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Checks alerts only for packs that have one assigned, and the service answers through a
        /// callback. Allowed packs are added. Refused ones become a Fail with the service's text,
        /// are noted on the scan record, and PackScannedEvent is published with Guid.Empty. Either
        /// way, HandleScanResults reports the outcome.
        /// </summary>
        private void GetPackAlerts(ScanPackWasherDTO result)
        {
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Washer,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            // update the information on the scan 
                            UpdateScanResultDetails(result.Id, $"Scan Failed in client: Alert failed: {info}");

                            result.Status = ScanStatusEnum.Fail;
                            result.Information = info;
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                        }
                        HandleScanResults(result);
                    }
                });
            }
            else
            {
                // Without alerts, the result is reported before the pack is added, the reverse of
                // the callback order above.
                HandleScanResults(result);
                AddPack(result);
            }
        }

        /// <summary>
        /// Queues a pack for saving and shows it as a new, last-scanned row. The
        /// ProcessPackWasherDTO sent on save takes this load's id, chamber, cycle and the current
        /// warning acknowledgment.
        /// </summary>
        private void AddPack(ScanPackWasherDTO result)
        {
            PackTrackingWasherDTO packTracking = new PackTrackingWasherDTO();
            packTracking = result.Pack;
            // A scan result without a quantity counts as one pack.
            if (result.Quantity == 0)
            {
                result.Quantity = 1;
            }
            packTracking.Quantity = result.Quantity;
            // A lot number is kept only for trackable packs whose scan carried one.
            if (result.Pack.IsTrackable)
            {
                if (result.ScannedLotNumber.HasValue)
                {
                    packTracking.LotNumber = result.ScannedLotNumber.Value;
                }
            }
            packTracking.DateTimeLoaded = GetCurrentDateAndTimeInRegion();

            var request = new ProcessPackWasherDTO
            {
                Id = packTracking.Id,
                PackId = packTracking.PackId,
                IsTrackable = packTracking.IsTrackable,
                LotNumber = packTracking.LotNumber,
                Quantity = packTracking.Quantity,
                ParentEntityId = Model.Id,
                ProcessType = PackProcessTypeEnum.LoadToWasher,
                ChamberNumber = Model.ChamberNumber,
                ReasonText = packTracking.FailReason,
                CycleId = Model.ChamberCycleId,
                HasAcknowledgedWarning = _hasWarningAcknowledged
            };



            // New rows are flagged as new and last scanned; the next scan response clears the
            // last-scan flag.
            var item = new ItemViewModel(packTracking, isNew: true, isLastScan: true);

            _items.Add(item);
            _addedItems.Add(new ActiveChamberPackDTO
            {
                Pack = request,
                Warning = _warningDTO
            });

            // Keeps this pack out of later lookup results.
            _alreadyAddedItemIds.Add(packTracking.Id);

            UpdateTotalQuantity();
            _finishLoadCommand.RaiseCanExecuteChanged();
            // Clearing the code goes through the ScannedCode setter and its scan modifier.
            ScannedCode = string.Empty;
        }

        private void ClearIsLastScanSetting()
        {
            // Does nothing before the collection exists, which is the case until the lock
            // succeeds.
            if (Items == null)
                return;

            foreach (ItemViewModel item in Items)
                item.IsLastScan = false;
        }

        /// <summary>
        /// Handles a Warning scan. The warning definition is fetched for the result's warning value
        /// and notifications, then the result is stored in scanPack and the warning popup is shown.
        /// </summary>
        private void Warning(ScanPackWasherDTO result)
        {
            var request = new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications
                }
            };
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(request,
                                                                                response =>
                                                                                {
                                                                                    scanPack = result;
                                                                                    RaiseWarningScreen(response.Entity, scanPack);
                                                                                });
        }

        /// <summary>
        /// Fills the warning with the pack's details, plays the failure sound and opens WarningView
        /// in the popup region with the warning as region context. WarningConfirmed is subscribed
        /// before navigating so the popup's answer is not missed. AnyUltrasonic passes the result's
        /// ultrasonic-warning flag in the query.
        /// </summary>
        void RaiseWarningScreen(WarningDTO dto, ScanPackWasherDTO result)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            var query = new UriQuery();
            query.Add("AnyUltrasonic", result.HasUltrasonicWarning.ToString());
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion",
                            new Uri("WarningView" + query.ToString(), UriKind.Relative));
        }

        /// <summary>
        /// Handles the warning popup's answer once. A null warning means the operator cancelled:
        /// the scan becomes a Fail, is noted on the server record and is reported. Otherwise the
        /// warning counts as acknowledged, the scan becomes a Success with "OK" and continues to
        /// the alert check, so AddPack attaches the accepted warning.
        /// </summary>
        void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // Stored even when null, which clears any warning AddPack would attach.
            _warningDTO = dto;

            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                _hasWarningAcknowledged = false;
                scanPack.Status = ScanStatusEnum.Fail;
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                HandleScanResults(scanPack);
            }
            else
            {
                _hasWarningAcknowledged = true;
                scanPack.Status = ScanStatusEnum.Success;
                scanPack.Information = "OK";
                GetPackAlerts(scanPack);
            }
        }

        #endregion


        #region Overrides

        protected override void CreateDefaultModel()
        {
            Model = new WasherLoadDTO();
        }

        /// <summary>
        /// Sends only the packs queued in this session; packs already on the load are not resent.
        /// The screen navigates back once the server answers.
        /// </summary>
        protected override void DispatchSaveRequest(Action<WasherLoadDTO> onSaved)
        {
            DataService.DispatchRequest<AddPacksToActiveChamberRequest, EmptyResponse>
                (new AddPacksToActiveChamberRequest {Packs = _addedItems}, result =>
                {
                    GoBack();
                });
        }

        /// <summary>
        /// Reads navigation values before the base handling runs. A ChamberNumber, when given, must
        /// be an integer or int.Parse throws; without one, the override stays null.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _chamberNumberOverride = null;

            //Set chamber type
            var machineType = GetValueFromContext("MachineType");
            // A machine type is optional: Active Chambers opens this for a tunnel washer's chamber
            // without one. When given, it must be a LookupNameEnum name.
            if (!string.IsNullOrWhiteSpace(machineType))
                _washerType = (LookupNameEnum)Enum.Parse(typeof(LookupNameEnum), machineType);
            RaisePropertyChanged(() => IsStandardWasher);

            var chamberNumber = GetValueFromContext("ChamberNumber");
            if(!string.IsNullOrWhiteSpace(chamberNumber))
                _chamberNumberOverride = int.Parse(chamberNumber);

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Locks the washer before loading it. On failure, the lock flag is cleared so leaving does
        /// not unlock a lock held elsewhere; the screen then goes back, reports the reason and
        /// stops the refresh timer. On success, the collections are created, the load is fetched in
        /// loading mode with any chamber override, and the rows are built.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            _originalId = id;

            Title = "Add Items";
            Operator = AuthorizationService.OperatorFullName;
            ScannedCode = null;
            // Each visit starts unconfirmed and assumes the lock until the server answers
            // otherwise.
            _confirmPressed = false;
            _isSuccesfulLock = true;
            DataService.DispatchRequest<LockWasherRequest, LockUnlockResponse>(
                new LockWasherRequest {WasherId = id},
                result =>
                {
                    if (result.IsSuccess == false)
                    {
                        _isSuccesfulLock = false;
                        callback();
                        // the model is locked
                        GoBack();
                        RaiseNotificationRequest("Washer Already Locked", result.FailureReason, () => EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop) );
                        return;
                    }

                    LastScanResult = null;
                    // Created here rather than in the constructor, so these stay null when the
                    // lock fails; OnGoBack and ClearIsLastScanSetting check for that.
                    _items = new ObservableCollection<ItemViewModel>();
                    _alreadyAddedItemIds = new List<Guid>();
                    _addedItems = new List<ActiveChamberPackDTO>();
                    DataService.DispatchRequest<GetWasherLoadRequest, WasherLoadResponse>(
                        new GetWasherLoadRequest { EntityId = id, isUnloading = false, ChamberNumberOverride = _chamberNumberOverride }, response =>
                        {
                            Model = response.Entity;
                            // Marks the model as being loaded, not unloaded.
                            Model.WasherProcessType = WasherProcessTypeEnum.Load;
                            SetViewMode(callback);
                        });
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.LoadWash;
        }

        /// <summary>
        /// Asks before leaving when packs were queued but Finish Load was not confirmed; declining
        /// keeps the operator on the screen.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            if (_confirmPressed == false && _addedItems != null && _addedItems.Any())
            {
                RaiseConfirmInteractionRequest("Added Items",
                    "Are you sure you want to cancel? Any added packs will not be saved.",
                    result =>
                    {
                        if (result)
                        {
                            base.OnGoBack(canContinue);
                        }
                    });
            }
            else
            {
                base.OnGoBack(canContinue);
            }
        }

        /// <summary>
        /// Resets the shared quantity label colour in the application resources. It releases the
        /// lock and session only when this instance took the lock.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            System.Windows.Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
            if (_isSuccesfulLock)
            {
                UnlockWasher();
                EndSession();
            }
            base.OnViewDeactivated();
        }


        #endregion


        #region Methods

        private void UnlockWasher()
        {
            DataService.DispatchRequest<UnlockWasherRequest, LockUnlockResponse>(new UnlockWasherRequest { WasherId = Model.Id});
        }

        private void EndSession()
        {
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest()); //unlocks record
        }

        /// <summary>
        /// Last step of loading: builds the rows, refreshes command states, focuses scanning and
        /// then signals that navigation is complete.
        /// </summary>
        private void SetViewMode(Action callback)
        {
            InitItems();
            RefreshProcessButtons();
            IsScanFocused = true;
            callback();
        }

        private void RefreshProcessButtons()
        {
            _finishLoadCommand.RaiseCanExecuteChanged();
            _editQuantityCommand.RaiseCanExecuteChanged();
            _removeItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds the rows from the loaded model, newest first. Only trackable loaded packs go
        /// into the exclusion list, and the save queue is emptied because those packs are already
        /// on the load.
        /// </summary>
        private void InitItems()
        {
            _items.Clear();
            _alreadyAddedItemIds.Clear();
            _addedItems.Clear();

            foreach (var packTracking in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _items.Add(new ItemViewModel(packTracking, isNew: false, isLastScan: false));
                if (packTracking.IsTrackable)
                    _alreadyAddedItemIds.Add(packTracking.Id);
            }

            UpdateTotalQuantity();
        }

        /// <summary>
        /// Recounts the total and colours the quantity label against the matching limit. With the
        /// IsAtLeastOneInstrumentExists setting on, each row adds instruments times quantity (4 × 3
        /// = 12) and the limit is MaxStockItems. Otherwise, each row adds its quantity and the
        /// limit is MaxItems.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;

            var isAtLeastOneInstrumentExists = SettingService.GetBooleanSetting(SettingEnum.IsAtLeastOneInstrumentExists);

            //Loop each pack and add together quantity or quantity of instruments in case stock
            foreach (var packTracking in Items)
            {
                if (isAtLeastOneInstrumentExists)
                { 
                    _totalQuantity += packTracking.Pack.QtyOfInstruments * packTracking.Quantity;
                } else
                {
                    _totalQuantity += packTracking.Quantity;
                }
            }


            if (Model != null)
            {
                var warningCountPercentage = SettingService.GetNumberSetting(SettingEnum.MultipleInstrumentsListWarningCountPercentage);


                var maxItems = 0;
                if (isAtLeastOneInstrumentExists)
                {
                    maxItems = Model.MaxStockItems;
                } else
                {
                    maxItems = Model.MaxItems;
                }


                // No limit or an empty load shows green. Reaching or passing the limit shows red,
                // e.g. 50 of 50. Reaching the warning percentage of the limit shows orange.
                if (maxItems == 0 || _totalQuantity == 0)
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
                }
                //Quantity = 100% could be 0/0 so set quantity label to green
                else if (_totalQuantity >= maxItems)
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.Red;
                }
                else if (warningCountPercentage > 0 && (((double)_totalQuantity / maxItems) >= warningCountPercentage/100))
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.Orange;
                }
                else
                {
                    Application.Current.Resources["WasherQtyLabelColour"] = System.Windows.Media.Brushes.SeaGreen;
                }
            }

            RaisePropertyChanged(() => TotalQuantity);
            // Command states are re-evaluated after every recount, which covers the add, remove
            // and edit paths.
            RefreshProcessButtons();
        }

        /// <summary>
        /// Exposed for the view to show the quantity dialog raised by EditQuantity.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Raised after every reported scan so the view can react to the result.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated
        {
            get; private set;
        }

        #endregion
    }
}
