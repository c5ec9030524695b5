/*
 * Runs a screen for loading packs onto an existing despatch trolley: opening it for editing locks
 * the trolley, loads its current packs and allowed transfer points, and unlocking happens when the
 * view deactivates. Each scanned code goes to the server together with the packs already loaded.
 * The response is routed by status: warnings need confirmation in a popup, then transfer-point
 * checks may ask the user to pick a destination, then pack alerts are checked before the pack is
 * added or its quantity raised. Every add, edit, removal or destination change is saved at once
 * with one request per pack, and the save callback recomputes the total, the weight gauge and the
 * issue label. Asynchronous callbacks share Model, the Packs collection, the scan result being
 * processed with its warning flags, and an id list kept in step with
 * Model.AllowedDespatchTransferPoints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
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
using SyvaVan.Client.Modules.Despatch.Interactivity;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchTrolleyLoadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class DespatchTrolleyLoadViewModel : AddEditRecordViewModel<DespatchTrolleyPackDTO>,
        IDespatchTrolleyLoadViewModel
    {
        /// <summary>
        /// Filled by MEF property injection after construction, so it is not available inside the
        /// constructor; GetPackAlerts is its only user and relies on it being set by the time a
        /// scan is processed.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        private string _issueTypeLabel;
        private string _operator;
        /// <summary>
        /// Set from the navigation id when the screen opens for editing and reset to Guid.Empty on
        /// deactivation; while it is empty, ScanPackRequest ignores scans, and every pack save
        /// sends it as ParentEntityId.
        /// </summary>
        private Guid _trolleyId;
        /// <summary>
        /// Set to true before the lock request returns and back to false only when the server
        /// refuses the lock, so deactivation skips the unlock only for a refused lock.
        /// </summary>
        private bool _isSuccesfulTrolleyLock;
        /// <summary>
        /// Read from the transfer point selection setting on each navigation; when false, every
        /// found pack is forced onto the trolley's own transfer point and the destination picker is
        /// never shown for scans.
        /// </summary>
        private bool _allowDespatchToMultipleTransferPoints;
        /// <summary>
        /// Sent with every scan request and kept in step with Model.AllowedDespatchTransferPoints:
        /// each place that adds or removes a point updates both lists together, so a change to one
        /// must be mirrored in the other.
        /// </summary>
        private List<Guid> _allowedTransferPointIds;
        private string _scannedCode;
        /// <summary>
        /// True only for a scan that comes from the lookup event; it travels in the next scan
        /// request and is cleared again when that response arrives.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Holds the scan being processed across the asynchronous warning popup; RaiseWarningScreen
        /// and WarningConfirmed read and change it, because they receive only a WarningDTO.
        /// </summary>
        private ScanPackDespatchIssueDTO _lastScanResult;
        private bool _isScanFocused;
        /// <summary>
        /// Ids of trackable packs added during this visit; RemovePack takes ids out again and
        /// navigation starts it as a new empty list.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;
        private readonly ObservableCollection<PackViewModel> _packs;
        private PackViewModel _selectedPack;
        /// <summary>
        /// Backing fields for read-only bound properties; only UpdateTotalQuantity and
        /// UpdateMaximumWeight write them, and those methods raise the change notifications
        /// themselves.
        /// </summary>
        private long _totalQuantity;
        private string _maximumWeight;
        private bool _isMaximumWeightVisible;
        private int _percentageLoadedWeight;
        private bool _quickIssueTrolleyVisible;
        /// <summary>
        /// Reset at the start of every scan in OnPackScanned and set when a warning is confirmed;
        /// AddPack saves the warning history only when the flag is true, so a confirmed warning is
        /// recorded only if its pack is really added.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _issueTrolleyCommand;
        private DelegateCommand _changeDespatchLocationCommand;
        /// <summary>
        /// The view binds to these requests to show the quantity editor, the large failure notice
        /// and the destination picker; the callbacks passed to Raise carry on the workflow after
        /// the user closes each dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private readonly InteractionRequest<Confirmation> _selectTransferPoint;

        /// <summary>
        /// The can-execute predicates given here read SelectedPack and Packs, so code that changes
        /// either must call RaiseCanExecuteChanged for the buttons to update; the SelectedPack
        /// setter and UpdateTotalQuantity do that.
        /// </summary>
        [ImportingConstructor]
        public DespatchTrolleyLoadViewModel(ISettingsService settingsService)
        {
            _packs = new ObservableCollection<PackViewModel>();
            _allowedTransferPointIds = new List<Guid>();
            _alreadyAddedPackIds = new List<Guid>();

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            _scanCommand = new DelegateCommand(ScanPackRequest);
            _issueTrolleyCommand = new DelegateCommand(IssueTrolley, CanIssueTrolley);
            _changeDespatchLocationCommand = new DelegateCommand(ChangeDespatchLocation, CanChangeDespatchLocation);


            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            _selectTransferPoint = new InteractionRequest<Confirmation>();

            // Hands the injected settings service to the shared converter instances so they can
            // read settings; each newly constructed view model replaces the service held there.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Logic

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand IssueTrolleyCommand
        {
            get { return _issueTrolleyCommand; }
        }

        public ICommand ChangeDespatchLocationCommand
        {
            get { return _changeDespatchLocationCommand; }
        }

        /// <summary>
        /// Read from the setting each time the getter runs and never announced through
        /// PropertyChanged, so a setting change shows only when the binding next reads it; the same
        /// setting also decides whether scans send the non-trackable packs already loaded.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get
            {
                return !SettingService.GetBooleanSetting(SettingEnum.DefaultDespatchRemoveScanScreen);
            }
        }

        /// <summary>
        /// Besides the system setting, the value also requires the IssueDespatchTrolley permission;
        /// both are combined in OnNavigatedToView.
        /// </summary>
        public bool IsIssueTrolleyVisible
        {
            get
            {
                //If system setting for trolley quick issue is disabled then don't display 
                return _quickIssueTrolleyVisible;  
            }
        }

        /// <summary>
        /// Uses the same setting that OnNavigatedToView copies into
        /// _allowDespatchToMultipleTransferPoints, so the change-location button appears exactly
        /// when scans may target several transfer points.
        /// </summary>
        public bool IsChangeDespatchLocationVisible
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.DisplayDespatchTrolleyTransferPointSelection);
            }
        }

        public bool IsMaximumWeightVisible
        {
            get { return _isMaximumWeightVisible; }
        }

        public int PercentageLoadedWeight
        {
            get { return _percentageLoadedWeight; }
        }

        #endregion

        #region Calling Service(s)

        #region Properties, Bindings and RaisePropertyChanged

        /// <summary>
        /// Gets the name of the despatch trolley.
        /// </summary>        
        public string Name
        {
            // Reads straight from Model and raises no change notification of its own, so it is
            // only valid after the trolley response has replaced Model.
            get { return Model.DespatchTrolleyName; }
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

        /// <summary>
        /// The total quantity of items loaded on the trolley
        /// </summary>
        public long TotalQuantity
        {
            // Recomputed from Packs by UpdateTotalQuantity rather than kept as a running total, so
            // it cannot drift after removals or quantity edits.
            get { return _totalQuantity; }
        }

        public string MaximumWeight
        {
            get { return _maximumWeight; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            // The equality check compares the incoming raw value with the stored code after the
            // modifier, so a raw value that the modifier changes is processed again even when the
            // stored code would stay the same. When the modifier reports auto-enter, the scan is
            // sent at once from inside the setter.
            set
            {
                if (_scannedCode != value)
                {
                    var modifiedResult = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = modifiedResult.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    // if the scan value ended in the autoEnter value, do scan
                    if (modifiedResult.IsAutoEnter)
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
                // A reference check, so assigning the same object after changing its fields raises
                // nothing; HandleScanResults raises the notification again for that reason.
                if (!ReferenceEquals(_lastScanResult, value))
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected pack.
        /// </summary>
        public PackViewModel SelectedPack
        {
            get
            {
                return _selectedPack;
            }
            set
            {
                // All three commands depend on whether a pack is selected, so each selection
                // change has to re-evaluate them or the buttons would keep their old enabled
                // state.
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);

                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                    _changeDespatchLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the packs.
        /// </summary>
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        /// <summary>
        /// Sets the selected scanned code.
        /// </summary>
        /// <param name="result">The result.</param>
        void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Not subscribing again
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // With a null result no scan is sent, but focus still returns to the scan box.
            if (result != null)
            {
                // The lookup flag goes with the next scan request and is cleared again when that
                // response arrives. The modifier is applied without its auto-enter, so only the
                // DoScan below dispatches.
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
        /// Runs before every scan response is handled, so only the pack created or incremented by
        /// that scan ends up highlighted.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (Packs == null)
            {
                return;
            }

            foreach (var pack in Packs)
            {
                pack.IsLastScan = false;
            }
        }

        #region Scan Processing

        /// <summary>
        /// Both guards are needed: a blank code has nothing to look up, and before editing
        /// navigation has set the trolley id the request would have no trolley to work against.
        /// </summary>
        private void ScanPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode) && _trolleyId != Guid.Empty)
            {
                DispatchGetPackRequest();
            }
        }

        /// <summary>
        /// Builds the scan request from the current code and the packs already shown, then hands
        /// the response to OnPackScanned; nothing else happens until the server answers.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var requestScan = new ScanRequestDTO()
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };

                if (Packs != null)
                {
                    // Trackable packs go by id alone, while non-trackable ones go with their lot
                    // and only when the remove-scan-screen setting is on.
                    requestScan.ExistingTrackablePackIds = Packs.Where(x => x.Model.IsTrackable).Select(x => x.Model.PackId).ToList();

                    if (SettingService.GetBooleanSetting(SettingEnum.DefaultDespatchRemoveScanScreen))
                    {
                        requestScan.ExistingNTPs = Packs.Where(x => !x.Model.IsTrackable).Select(x => new PackIdAndLotDTO()
                        {
                            Id = x.Model.PackId,
                            Lot = x.LotNumber,
                        }).ToList();
                    }
                }

                // TPId is the trolley's current primary transfer point and is null before the
                // first found pack has set one; AllowedTransferPoints sends the live id list.
                DataService.DispatchRequest<GetPackForDespatchTrolleyLoadRequest, DespatchIssueScannedPackResponse>(
                    new GetPackForDespatchTrolleyLoadRequest()
                    {
                        ScanRequest = requestScan,
                        TPId = Model.TrolleyTransferPointId,
                        TrolleyId = Model.Id,
                        AllowedTransferPoints = _allowedTransferPointIds
                    },
                    response =>
                    {
                        // Cleared before the result is handled, so a later typed scan is not sent
                        // as a lookup even if handling this one fails.
                        _isLookupCode = false;

                        ClearIsLastScanSetting();

                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        /// <summary>
        /// The result is stored in the field without raising PropertyChanged; the bound
        /// LastScanResult is announced later in HandleScanResults. Any status other than the three
        /// listed is not handled, so no sound plays and focus is not reset.
        /// </summary>
        private void OnPackScanned(ScanPackDespatchIssueDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            _lastScanResult = result;

            switch (result.Status)
            {
                case ScanStatusEnum.Found:
                    ValidateTransferPoint(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.NotFound:
                    FailScan(result);
                    break;
            }
        }

        /// <summary>
        /// The final step of every scan path, whether it was found, refused by a warning, alert or
        /// transfer-point choice, or not found; it sets the visible result, plays the sound and
        /// refocuses.
        /// </summary>
        private void HandleScanResults(ScanPackDespatchIssueDTO result)
        {
            LastScanResult = result;

            // The property changed event was not working - <ScanResultBaseDTO> sets LastScanResult but the raising of PropertyChanged is not hit
            RaisePropertyChanged(() => LastScanResult);

            if (result.Status == ScanStatusEnum.NotFound)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                // A failed scan leaves the code in the box for the operator to see, while a
                // success clears it for the next scan; the clear goes through the ScannedCode
                // setter and its modifier.
                ScannedCode = string.Empty;
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();
        }

        /// <summary>
        /// The ScannedCodeValidated notification is how the view learns that a scan has finished,
        /// whatever its outcome.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Writes a client-side failure reason onto the server's record of the scan; a scan result
        /// without an id is skipped, because there is no record to update.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // this works as fire and forget, do not want this to raise request complete/request failed events

            if (scanId != null && scanId != Guid.Empty)
            {
                DataService.DispatchRequest(true, new UpdateScanResultRequest()
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                }, (EmptyResponse response) => { });
            }
        }

        /// <summary>
        /// The optional dialog is raised first; its callback runs EndScanProcess again when the
        /// user closes it, which refocuses scanning after the dialog has taken focus.
        /// </summary>
        private void FailScan(ScanPackDespatchIssueDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackDespatchIssueDTO result)
        {
            // With the setting off, the only failure feedback is the sound and result display in
            // HandleScanResults.
            if (SettingService.GetBooleanSetting(SettingEnum.DisplayDialogsForFailedScans))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The pack code is added only when the response includes a pack with a code; the
                // failure text comes from the server's Information field.
                if ((result.Pack != null) && (result.Pack.UniqueCode != null))
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// Copies the data into a new instance for the dialog, so the caller's object is not the
        /// one the view receives.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(
                    new Confirmation
                    {
                        Content = new LargeNotificationData
                        {
                            Title = data.Title,
                            Content = data.Content,
                            AdditionalInfo = data.AdditionalInfo
                        }

                    },
                    (Confirmation confirmation) =>
                    {
                        EndScanProcess();
                    });
        }

        /// <summary>
        /// Asks the server for the full warning details for the pack, using the warning value and
        /// notifications from the scan; the popup opens only when that answer arrives. The scan
        /// result must include a pack, because its id is read here.
        /// </summary>
        private void Warning(ScanPackDespatchIssueDTO result)
        {
            var dispatcher = DataService;
            dispatcher.DispatchRequest(new GetWarningsRequest()
            {
                EntityFilter = new EnumeratedValuesFilterDTO()
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.LocationAndPerson,
                    Notifications = result.Notifications,
                    EntityId = result.Pack.Id,
                    EntityType = TrackedEntityTypeEnum.Pack,
                    ScannedLotNumber = result.ScannedLotNumber
                }
            },
            (GetWarningResponse response) =>
            {
                RaiseWarningScreen(response.Entity);
            });
        }

        /// <summary>
        /// Fills in the pack details from the scan being processed, subscribes WarningConfirmed,
        /// places the DTO in the popup region's context and then navigates there. WarningConfirmed
        /// removes its own subscription, so each warning is handled once.
        /// </summary>
        void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = _lastScanResult.Pack.Id;
            dto.PackCode = _lastScanResult.Pack.UniqueCode;
            dto.PackDescription = _lastScanResult.Pack.Description;
            dto.PackUserCode = _lastScanResult.Pack.UserCode;
            dto.PackGIAI = _lastScanResult.Pack.GIAI;
            // The scanned lot takes precedence: a scanned lot of 7 gives "7", and without one the
            // pack's own lot number is shown.
            dto.PackLot = _lastScanResult.ScannedLotNumber != null ? _lastScanResult.ScannedLotNumber.ToString() : _lastScanResult.Pack.LotNumber.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A null DTO means the user cancelled: the scan is audited, turned into NotFound and
        /// finished. A DTO means it was acknowledged: the scan becomes Found with "OK" and
        /// continues through the normal transfer-point and alert checks, and the DTO is kept so
        /// AddPack can save it as history.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            _warningDTO = dto;
            if (dto == null)
            {   
                //Acknowledge Warning cancelled - need to audit. 
                UpdateScanResultDetails(_lastScanResult.Id, "Scan Failed in client: Warning cancelled");

                _hasWarningAcknowledged = false;
                 _lastScanResult.Status = ScanStatusEnum.NotFound;

                HandleScanResults(_lastScanResult);
                return;
            }
            else
            {
                _hasWarningAcknowledged = true;
                _lastScanResult.Status = ScanStatusEnum.Found;
                _lastScanResult.Information = "OK";
                ValidateTransferPoint(_lastScanResult);
            }
        }

        /// <summary>
        /// Stamps the warning with the active module and saves it; the empty callback ignores the
        /// outcome, so adding the pack does not wait for it.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;
                var dispatcher = DataService;
                dispatcher.DispatchRequest(new SaveWarningRequest()
                {
                    Entity = _warningDTO
                },
                (EmptyResponse response) =>
                {
                });
            }
        }

        /// <summary>
        /// The last check before AddPack: a pack with an assigned alert is sent to the alert
        /// service, whose callback either adds the pack or records the reason and ends the scan as
        /// NotFound. Packs without alerts are added at once.
        /// </summary>
        private void GetPackAlerts(ScanPackDespatchIssueDTO result)
        {   
            if (result.Pack.IsAlertAssigned)
            {
                SoundPlayerService.PlaySound("Failure.wav");
                
                PackAlertService.GetPackAlerts(
                   new PackAlertRequirement()
                   {
                       PackDetailId = result.Pack.PackDetailId,
                       ScannedArea = ScannedAreaEnum.Despatch,
                       Callback = (canProceed, info) =>
                       {
                           if (canProceed)
                           {
                               AddPack(result);
                           }
                           else
                           {
                               UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);   
                               result.Status = ScanStatusEnum.NotFound;
                               result.Information = info;
                               HandleScanResults(result);
                           }
                       }
                   });
            }
            else
            {
                AddPack(result);
            }
        }

        /// <summary>
        /// Saves any acknowledged warning first, applies the scanned lot, then either inserts a new
        /// row or increments the matching row, saves that change and finishes the scan. The total
        /// quantity is refreshed by the save callback.
        /// </summary>
        private void AddPack(ScanPackDespatchIssueDTO result)
        {
            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            var packTracking = new PackTrackingDespatchIssueDTO();
            
            packTracking = result.Pack;

            // The scanned lot replaces the pack's stored lot, so the same pack scanned with a
            // different lot becomes a separate row.
            if (result.ScannedLotNumber != null)
            {
                packTracking.LotNumber = result.ScannedLotNumber.Value;
            }

            ScannedCode = string.Empty;

            // Rows match on pack id and lot: pack P lot 3 scanned twice gives one row with
            // quantity 2, while P lot 4 adds a second row.
            PackViewModel existingPackEntry =
                Packs.FirstOrDefault(
                    p =>
                        p.PackId == packTracking.PackId &&
                        p.LotNumber == packTracking.LotNumber);

            // New rows go to the top with the load time in the region's time zone, are highlighted
            // as the last scan, and are saved as an addition.
            if (existingPackEntry == null)
            {
                packTracking.DateTimeLoaded = base.GetCurrentDateAndTimeInRegion();
                var existingPack = new PackViewModel(packTracking, true);

                Packs.Insert(0, existingPack);
                SavePackForTrolley(existingPack, PackProcessTypeEnum.AddToRegister);

                if (result.Pack.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(result.Pack.Id);
                }
            }
            else
            {
                // A repeat scan raises the existing row by one and is saved as an edit rather than
                // an addition.
                existingPackEntry.Quantity++;
                existingPackEntry.IsLastScan = true;

                SavePackForTrolley(existingPackEntry, PackProcessTypeEnum.EditRegister);
            }

            HandleScanResults(result);
        }

        #endregion

        /// <summary>
        /// Only non-trackable packs carry an editable quantity; trackable packs are counted one
        /// scan at a time.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null &&
                   !SelectedPack.Model.IsTrackable;
        }

        /// <summary>
        /// Shows the quantity editor with the current quantity. A confirmed new value is applied
        /// directly, or after an over-weight confirmation when the gauge is shown and the quantity
        /// rises. Focus returns to scanning whatever the outcome.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
            new Confirmation
            {
                Title = "Edit Quantity",
                Content = new EditQuantityDespatchData()
                {
                    Quantity = SelectedPack.Quantity,
                    InformationMessage = "Note - Items will be recorded with the same lot number, with no separate check if the Item has been autoclaved."
                }
            },
            (Confirmation confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    var response = (EditQuantityDespatchData)confirmation.Content;
                    if (SelectedPack.Quantity != response.Quantity)
                    {
                        if(IsMaximumWeightVisible)
                        {
                            if(SelectedPack.Quantity < response.Quantity)
                            {
                                // Weight scales with quantity: with 20 kg loaded and a selected
                                // row of 6 kg at quantity 3, a new quantity of 5 gives 20 − 6 + 6
                                // × 5 / 3 = 24 kg, which asks for confirmation when the maximum is
                                // 22 kg.
                                decimal requestWeight = CurrentLoadedWeight() - SelectedPack.Weight + (SelectedPack.Weight * response.Quantity) / SelectedPack.Quantity;
                                if(requestWeight > Model.MaximumWeight)
                                {
                                    var message = string.Format("Changing the quantity will take the trolley over it's maximum weight.{0}{0}Do you wish to continue?", Environment.NewLine);
                                    RaiseConfirmInteractionRequest("Trolley Over Maximum Weight", message, c =>
                                    {
                                        if (c)
                                        {
                                            ChangeQuantityConfirmed(response.Quantity);
                                        }

                                    });
                                }
                                else
                                {
                                    ChangeQuantityConfirmed(response.Quantity);
                                }
                            }
                            else
                            {
                                ChangeQuantityConfirmed(response.Quantity);
                            }
                        }
                        else
                        {
                            ChangeQuantityConfirmed(response.Quantity);
                        }
                    }
                }
                IsScanFocused = true;
            });
        }

        /// <summary>
        /// Setting Quantity also raises Weight for the row; totals are recomputed here straight
        /// away and again when the save callback runs.
        /// </summary>
        private void ChangeQuantityConfirmed(int newQuantity)
        {
            SelectedPack.Quantity = newQuantity;

            SavePackForTrolley(SelectedPack, PackProcessTypeEnum.EditRegister);
            UpdateTotalQuantity();

            IsScanFocused = true;
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// After confirmation, the removal is saved from the row's current values, then the row
        /// leaves the list; the primary transfer point is checked again because the removed pack
        /// may have been the last one using it.
        /// </summary>
        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }            

            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                c =>
                {
                    if (c)
                    {
                        SavePackForTrolley(SelectedPack, PackProcessTypeEnum.RemoveFromRegister);
                        _alreadyAddedPackIds.Remove(SelectedPack.PackId);
                        // Collection removal uses PackViewModel.Equals, so it removes the first
                        // row with the same tracking id and lot.
                        Packs.Remove(SelectedPack);
                        CheckPrimaryTransferPointStillValid();
                        UpdateTotalQuantity();
                    }
                    IsScanFocused = true;
                });
        }

        private bool CanChangeDespatchLocation()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// Offers the trolley's allowed points plus the pack's default point when that point is
        /// missing, sorted by description. A newly chosen point is added to both allowed lists
        /// before the row is saved and the primary point is checked again.
        /// </summary>
        void ChangeDespatchLocation()
        {
            if (!CanChangeDespatchLocation())
            {
                throw new InvalidOperationException();
            }

            var message = string.Format("Select the location the Item will be despatched to");

            List<ForeignKeyItem> availablePacktransferPoints = Model.AllowedDespatchTransferPoints.ToList();

            if (availablePacktransferPoints.FirstOrDefault(x => x.Id == SelectedPack.DefaultTransferPointId) == null)
            {
                availablePacktransferPoints.Insert(0, new ForeignKeyItem(SelectedPack.DefaultTransferPointId, SelectedPack.DefaultTransferPoint, true));
            }

            _selectTransferPoint.Raise(new Confirmation
            {
                Title = "Select Despatch Transfer Point",
                Content = new SelectTransferPointChildModel { TransferPoints = availablePacktransferPoints.OrderBy(x => x.Description), ShowTransferPointList = true, Message = message }
            },
               (Confirmation confirmation) =>
               {
                   if (confirmation.Confirmed && confirmation.Content != null)
                   {
                       var selectedPoint = (ForeignKeyItem)confirmation.Content;

                       if (SelectedPack.DespatchTransferPointId != selectedPoint.Id)
                       {
                           SelectedPack.DespatchTransferPointId = selectedPoint.Id;
                           SelectedPack.DespatchTransferPointName = selectedPoint.Description;

                           if (Model.AllowedDespatchTransferPoints.FirstOrDefault(x => x.Id == SelectedPack.DespatchTransferPointId) == null)
                           {
                               Model.AllowedDespatchTransferPoints.Add(new ForeignKeyItem(SelectedPack.DespatchTransferPointId.Value, SelectedPack.DespatchTransferPointName, true));
                               _allowedTransferPointIds.Add(SelectedPack.DespatchTransferPointId.Value);
                           }

                           SavePackForTrolley(SelectedPack, PackProcessTypeEnum.EditTransferPoint);
                           CheckPrimaryTransferPointStillValid();
                       }
                   }
               });
        }

        /// <summary>
        /// Issue needs at least one loaded pack; UpdateTotalQuantity re-evaluates this after every
        /// change to the list.
        /// </summary>
        private bool CanIssueTrolley()
        {
            return Packs.Any();
        }

        /// <summary>
        /// Leaves this screen and opens the despatch issue popup with the trolley code in the
        /// query, so issuing starts for this trolley.
        /// </summary>
        private void IssueTrolley()
        {
            if (!CanIssueTrolley())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            parameters.Add("SelectionType", "DefaultQuickIssue");
            parameters.Add("TrolleyCode", Model.DespatchTrolleyCode);

            GoBack();
            NavigateToView("PopupRegion", "DespatchIssuePackView", parameters);
        }

        /// <summary>
        /// One request persists each row change. The destination sent is the chosen despatch point,
        /// or the pack's default point when none is chosen.
        /// </summary>
        private void SavePackForTrolley(PackViewModel pack, PackProcessTypeEnum processType)
        {
            var processPack = new ProcessPackDespatchTrolleyDTO()
            {
                Id = pack.Model.Id,
                PackId = pack.PackId,
                IsTrackable = pack.Model.IsTrackable,
                LotNumber = pack.LotNumber,
                Quantity = pack.Quantity,
                ParentEntityId = _trolleyId,
                ProcessType = processType,
                ProcessModule = ModuleEnum.Despatch,
                TransferPointId = pack.DespatchTransferPointId != null ? pack.DespatchTransferPointId.Value : pack.DefaultTransferPointId
            };

            DataService.DispatchRequest(new SaveDespatchTrolleyPackProcessRequest()
            {
                Entity = processPack
            }, (DespatchTrolleyPackProcessResponse response) =>
            {
                if (!response.IsSuccess)
                {
                    RaiseNotificationRequest("Process Error", response.FailureReason);
                }
                else
                {
                    // A new NTP tracking id returned by the server is stored on the row's model,
                    // so later edits and removals of that row send it as the Id.
                    if (response.NewNTPTrackingId != Guid.Empty)
                    {
                        pack.SetNTPTrackingId(response.NewNTPTrackingId);
                    }
                }

                // Runs after failures as well, so totals, label and gauge always reflect the local
                // list.
                UpdateTotalQuantity();
            });
        }

        /// <summary>
        /// Saves a trolley-level change with the same request type; the pack fields are left empty,
        /// and only the trolley id, process type and transfer point are filled. The result is
        /// ignored.
        /// </summary>
        private void SaveTrolleyDetails(PackProcessTypeEnum processType, Guid despatchTransferPointId)
        {
            var processPack = new ProcessPackDespatchTrolleyDTO()
            {
                Id = Guid.Empty,
                PackId = Guid.Empty,
                IsTrackable = true,
                LotNumber = 0,
                Quantity = 0,
                ParentEntityId = _trolleyId,
                ProcessType = processType,
                ProcessModule = ModuleEnum.Despatch,
                TransferPointId = despatchTransferPointId
            };

            DataService.DispatchRequest(new SaveDespatchTrolleyPackProcessRequest()
            {
                Entity = processPack
            }, (DespatchTrolleyPackProcessResponse response) => { });
        }

        /// <summary>
        /// Sums the row quantities, for example 2 + 1 + 5 = 8, then refreshes the title and label,
        /// the issue button and the weight gauge, because all of them depend on the list.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (PackViewModel pack in Packs)
            {
                _totalQuantity += pack.Quantity;
            }

            RaisePropertyChanged(() => TotalQuantity);
            SetIssueLabel();

            _issueTrolleyCommand.RaiseCanExecuteChanged();

            UpdateMaximumWeight();            
        }

        /// <summary>
        /// A missing model or a maximum weight of 0 hides the gauge. Otherwise 12.5 kg loaded
        /// against 50 kg shows "12.50 / 50.00 kg" and 25 percent; the cast truncates, so 33.3
        /// becomes 33, and an overloaded trolley gives values above 100.
        /// </summary>
        private void UpdateMaximumWeight()
        {
            if(Model == null || Model.MaximumWeight == 0)
            {
                _maximumWeight = string.Empty;
                _isMaximumWeightVisible = false;
                _percentageLoadedWeight = 0;
            }
            else
            {
                _isMaximumWeightVisible = true;
                decimal weight = CurrentLoadedWeight();
                _maximumWeight = string.Format("{0} / {1} {2}", weight.ToString("0.00"), Model.MaximumWeight.ToString("0.00"), "kg");
                _percentageLoadedWeight = (int)((weight / Model.MaximumWeight) * 100);
                
            }

            RaisePropertyChanged(() => IsMaximumWeightVisible);
            RaisePropertyChanged(() => MaximumWeight);
            RaisePropertyChanged(() => PercentageLoadedWeight);
        }

        /// <summary>
        /// Adds up each row's Weight, which is its unit weight times its quantity.
        /// </summary>
        private decimal CurrentLoadedWeight()
        {
            decimal currentWeight = 0;
            if (Model != null || Model.Packs != null)
            {
                foreach (var returnLoad in Packs)
                {
                    currentWeight += returnLoad.Weight;
                }
            }

            return currentWeight;
        }

        /// <summary>
        /// Also rebuilds the screen title. The label shows the trolley's primary transfer point or,
        /// when there is none yet, says that the next scan decides it.
        /// </summary>
        private void SetIssueLabel()
        {
            if (Model == null)
            {
                return;
            }
            Title = "Despatch Trolley - " + Model.DespatchTrolleyCode + " - " + Model.DespatchTrolleyName;

            if (_allowDespatchToMultipleTransferPoints)
            {
                if (!string.IsNullOrEmpty(Model.TrolleyTransferPointName))
                {
                    IssueTypeLabel = Model.TrolleyTransferPointName;

                    if (Packs != null && Packs.Any())
                    {
                        // With two packs going to A and one to B there are 2 distinct
                        // destinations, so the label adds "and other locations".
                        if (Packs.Select(x => x.DespatchTransferPointId).Distinct().Count() > 1)
                        {
                            IssueTypeLabel = Model.TrolleyTransferPointName + " and other locations";
                        }
                    }
                }
                else
                {
                    IssueTypeLabel = "Set By Scan Item's Default Transfer Point";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Model.TrolleyTransferPointName))
                {
                    IssueTypeLabel = Model.TrolleyTransferPointName;
                }
                else
                {
                    IssueTypeLabel = "Set By Scan Item's Default Transfer Point";
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from the loaded trolley, newest first and none highlighted, and warns
        /// when every stored pack is non-trackable.
        /// </summary>
        private void PopulateExistingPacks()
        {
            Packs.Clear();

            if (Model.Packs != null &&
                Model.Packs.Any() &&
                Model.Packs.All(x => x.IsTrackable == false))
            {
                RaiseNotificationRequest("Trolley with non trackable items", "This trolley only has non trackable items associated with it. Please review and remove them if no longer on the trolley");
            }

            if (Model.Packs != null &&
                Model.Packs.Any())
            {
                foreach (var pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
                {
                    Packs.Add(new PackViewModel(pack, false));
                }

                UpdateTotalQuantity();
            }
        }

        /// <summary>
        /// Replaces the list instance with the ids from the model; the list is sent as-is in later
        /// scan requests.
        /// </summary>
        private void SetAllowedTransferPoints()
        {
            _allowedTransferPointIds.Clear();

            if (Model != null)
            {
                _allowedTransferPointIds = Model.AllowedDespatchTransferPoints.Select(x => x.Id).ToList();
            }
        }

        /// <summary>
        /// Applies only when the primary transfer point was not preset. If packs remain but none
        /// uses the primary point, that point is dropped and the first remaining allowed point
        /// takes its place and is saved. If the trolley is empty, everything is cleared so the next
        /// found pack sets the primary again. Single expects the primary point to appear exactly
        /// once in the allowed list, and First expects at least one other entry to remain.
        /// </summary>
        private void CheckPrimaryTransferPointStillValid()
        {
            if (!Model.IsTransferPointPreSet)
            {
                if (Packs != null && Packs.Any())
                {
                    if (Packs.FirstOrDefault(x => x.DespatchTransferPointId == Model.TrolleyTransferPointId) == null)
                    {
                        var alreadyCheckedList = Model.AllowedDespatchTransferPoints.Single(x => x.Id == Model.TrolleyTransferPointId.Value);
                        _allowedTransferPointIds.Remove(Model.TrolleyTransferPointId.Value);
                        Model.AllowedDespatchTransferPoints.Remove(alreadyCheckedList);
                        Model.TrolleyTransferPointId = Model.AllowedDespatchTransferPoints.First().Id;
                        Model.TrolleyTransferPointName = Model.AllowedDespatchTransferPoints.First().Description;
                        SetIssueLabel();

                        SaveTrolleyDetails(PackProcessTypeEnum.EditTrolleyTransferPoint, Model.TrolleyTransferPointId.Value);
                    }
                    else
                    {
                        SetIssueLabel();
                    }
                }
                else
                {
                    Model.TrolleyTransferPointId = null;
                    Model.TrolleyTransferPointName = null;
                    Model.AllowedDespatchTransferPoints.Clear();
                    _allowedTransferPointIds.Clear();

                    SetIssueLabel();
                }
            }
            else
            {
                SetIssueLabel();
            }
        }

        /// <summary>
        /// The first found pack on a trolley without a primary point makes that pack's default
        /// point the primary. Then, when several destinations are allowed, a pack whose destination
        /// is already allowed goes on to the alert check and any other pack opens the picker;
        /// otherwise the pack is forced onto the trolley's point.
        /// </summary>
        void ValidateTransferPoint(ScanPackDespatchIssueDTO result)
        {
            if (!Model.TrolleyTransferPointId.HasValue)
            {
                Model.TrolleyTransferPointId = result.Pack.DefaultTransferPointId;
                Model.TrolleyTransferPointName = result.Pack.DefaultTransferPointName;
                Model.AllowedDespatchTransferPoints.Add(new ForeignKeyItem(Model.TrolleyTransferPointId.Value, Model.TrolleyTransferPointName, true));
                _allowedTransferPointIds.Add(Model.TrolleyTransferPointId.Value);
                SetIssueLabel();
            }

            if (Model.IsTransferPointPreSet)
            {
                // For a preset trolley, the picker is used only when more than one destination is
                // already allowed; with one, every pack simply takes the trolley's point.
                if (_allowDespatchToMultipleTransferPoints && _allowedTransferPointIds.Count > 1)
                {
                    var validate = Model.AllowedDespatchTransferPoints.FirstOrDefault(x => x.Id == result.Pack.DespatchTransferPointId);

                    if (validate == null)
                    {
                        //show screen
                        SetDespatchTransferPoint(result, false);
                    }
                    else
                    {
                        GetPackAlerts(result);
                    }
                }
                else
                {
                    result.Pack.DespatchTransferPointId = Model.TrolleyTransferPointId;
                    result.Pack.DespatchTransferPointName = Model.TrolleyTransferPointName;

                    GetPackAlerts(result);
                }
            }
            else
            {
                if (_allowDespatchToMultipleTransferPoints)
                {
                    var validate = Model.AllowedDespatchTransferPoints.FirstOrDefault(x => x.Id == result.Pack.DespatchTransferPointId);

                    if (validate == null)
                    {
                        //show screen
                        SetDespatchTransferPoint(result, true);
                    }
                    else
                    {
                        GetPackAlerts(result);
                    }
                }
                else
                {                    
                    result.Pack.DespatchTransferPointId = Model.TrolleyTransferPointId;
                    result.Pack.DespatchTransferPointName = Model.TrolleyTransferPointName;

                    GetPackAlerts(result);
                }
            }
        }

        /// <summary>
        /// Only the not-preset path passes includePackTP, which offers the pack's own destination
        /// first and uses the "not yet set" wording. A confirmed choice is added to both allowed
        /// lists when new, and a cancel ends the scan as NotFound with an audit note.
        /// </summary>
        void SetDespatchTransferPoint(ScanPackDespatchIssueDTO result, bool includePackTP)
        {
            List<ForeignKeyItem> availableTransferPoints = Model.AllowedDespatchTransferPoints.ToList();

            var message = string.Format("The Trolley is not set to go to the Item's default transfer point of {0}.  Please select which transfer point this Item should be despatched to.", result.Pack.DefaultTransferPointName);

            if (includePackTP && result.Pack.DespatchTransferPointId.HasValue)
            {
                availableTransferPoints.Insert(0, new ForeignKeyItem(result.Pack.DespatchTransferPointId.Value, result.Pack.DespatchTransferPointName, true));
                message = string.Format("The Trolley is not yet set to go to the Item's default transfer point of {0}.  Please select which transfer point this Item should be despatched to.", result.Pack.DefaultTransferPointName);
            }

                _selectTransferPoint.Raise(new Confirmation
                {
                    Title = "Select Despatch Transfer Point",
                    Content = new SelectTransferPointChildModel { TransferPoints = availableTransferPoints.OrderBy(x => x.Description), ShowTransferPointList = true, Message = message }
                },
                   (Confirmation confirmation) =>
                   {
                       if (confirmation.Confirmed && confirmation.Content != null)
                       {
                           var selectedPoint = (ForeignKeyItem)confirmation.Content;

                           result.Pack.DespatchTransferPointId = selectedPoint.Id;
                           result.Pack.DespatchTransferPointName = selectedPoint.Description;

                           if (Model.AllowedDespatchTransferPoints.FirstOrDefault(x => x.Id == result.Pack.DespatchTransferPointId) == null)
                           {
                               Model.AllowedDespatchTransferPoints.Add(new ForeignKeyItem(selectedPoint.Id, selectedPoint.Description, true));
                               _allowedTransferPointIds.Add(selectedPoint.Id);
                           }

                           GetPackAlerts(result);
                       }
                       else
                       {
                           result.Status = ScanStatusEnum.NotFound;
                           result.Information = "No Transfer Point Selected";

                           UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);

                           HandleScanResults(result);
                       }
                   });                 
        }

        #endregion

        #region Existing Bindings

        /// <summary>
        /// Gets the edit quantity interaction request.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Notifies any listeners when a scanned in item has been included in the collection.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        public IInteractionRequest SelectTransferPoint
        {
            get { return _selectTransferPoint; }
        }

        /// <summary>
        /// Sent to the destination picker as dialog content; the callbacks here expect the
        /// confirmation content to come back as the chosen ForeignKeyItem.
        /// </summary>
        public sealed class SelectTransferPointChildModel
        {
            public IEnumerable<ForeignKeyItem> TransferPoints { get; set; }
            public string Message { get; set; }
            public bool ShowTransferPointList { get; set; }
            public int DefaultTransferPointIndex { get; set; }
            public bool ShowClearFilter { get; set; }
        }

        #endregion

        #endregion

        #region Types

        /// <summary>
        /// Wraps one pack row around its tracking DTO; the setters write through to that DTO, so
        /// saves and scan requests that read the model see the current quantity and destination.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private PackTrackingDespatchIssueDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackTrackingDespatchIssueDTO model, bool isLastScan)
            {
                _model = model;
                this.IsLastScan = isLastScan;
            }

            /// <summary>
            /// An empty id is ignored, so the existing tracking id is kept when the server returns
            /// none.
            /// </summary>
            public void SetNTPTrackingId(Guid id)
            {
                if (id != Guid.Empty)
                {
                    _model.Id = id;
                }
            }

            public PackTrackingDespatchIssueDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _model.Id; }
            }

            public Guid PackId
            {
                get { return _model.PackId; }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _model.DateTimeLoaded; }
            }

            public string PackItemType
            {
                get { return _model.PackItemType; }
            }
            public string UniqueCode
            {
                get { return _model.UniqueCode; }
            }

            public string UserCode
            {
                get { return _model.UserCode; }
            }

            public string Description
            {
                get { return _model.Description; }
            }

            public int Quantity
            {
                get { return _model.Quantity; }
                set
                {
                    if (_model.Quantity != value)
                    {
                        _model.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                        RaisePropertyChanged(() => Weight);
                    }
                }
            }

            /// <summary>
            /// Unit weight times quantity, for example 1.5 × 4 = 6.0; the Quantity setter raises
            /// this property too, so bound weights refresh.
            /// </summary>
            public Decimal Weight
            {
                get { return _model.PackWeight * Quantity; }
            }

            public string DefaultTransferPoint
            {
                get { return _model.DefaultTransferPointName; }
            }

            public Guid DefaultTransferPointId
            {
                get { return _model.DefaultTransferPointId; }
            }

            public Guid? DespatchTransferPointId
            {
                get { return _model.DespatchTransferPointId; }
                set
                {
                    if (_model.DespatchTransferPointId != value)
                    {
                        _model.DespatchTransferPointId = value;
                        RaisePropertyChanged(() => DespatchTransferPointId);
                    }
                }
            }

            public string DespatchTransferPointName
            {
                get { return _model.DespatchTransferPointName; }
                set
                {
                    if (_model.DespatchTransferPointName != value)
                    {
                        _model.DespatchTransferPointName = value;
                        RaisePropertyChanged(() => DespatchTransferPointName);
                    }
                }
            }

            public int LotNumber
            {
                get { return _model.LotNumber; }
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
            /// Two rows are equal when they share tracking id and lot. The hash uses the id alone,
            /// which stays consistent because equal rows always share the id.
            /// </summary>
            public override bool Equals(object obj)
            {
                var packObj = obj as PackViewModel;

                if (packObj != null)
                {
                    if (_model.Id.Equals(packObj._model.Id))
                    {
                        return _model.LotNumber.Equals(packObj._model.LotNumber);
                    }
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }

        }

        #endregion

        #region Navigation

        /// <summary>
        /// Resets the rows, tracking lists and totals before the base navigation, because the
        /// screen can be opened again on the same instance. The operator, the quick issue state and
        /// the multi-destination setting are read after the base call.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            //re initialise this incase of the back button being pressed on sterile, as it will re navigate to  this window
            _packs.Clear();

            RaisePropertyChanged(() => Packs);

            _alreadyAddedPackIds = new List<Guid>();
            _allowedTransferPointIds = new List<Guid>();

            UpdateTotalQuantity();

            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;

            var systemSetting = SettingService.GetSettingDTO(SettingEnum.AllowQuickIssueForDespatchTrolley);
            var hasPermission = AuthorizationService.HasPermission(PermissionEnum.IssueDespatchTrolley);
            // Quick issue needs both a true setting value and the permission; a missing setting or
            // a setting without a value counts as false.
            _quickIssueTrolleyVisible = (systemSetting != null && systemSetting.BooleanValue.GetValueOrDefault()) && hasPermission;
            _issueTrolleyCommand.RaiseCanExecuteChanged();

            _allowDespatchToMultipleTransferPoints = SettingService.GetBooleanSetting(SettingEnum.DisplayDespatchTrolleyTransferPointSelection);

            ScannedCode = null;
            LastScanResult = null;
            IsScanFocused = true;
        }

        /// <summary>
        /// This screen can only open an existing trolley, so opening it to add one throws.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            throw new InvalidOperationException("Trolley contents can only be edited");
        }

        /// <summary>
        /// The lock request and the trolley load are sent independently. When the load returns,
        /// Model is replaced first because every later step reads it, and the weight gauge is
        /// refreshed after the navigation callback.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            _trolleyId = id;

            LockTrolley(id);

            DataService.DispatchRequest(new GetDespatchTrolleyPackRequest()
            {
                EntityId = _trolleyId
            },
            (DespatchTrolleyPackResponse response) =>
            {
                Model = response.Entity;

                PopulateExistingPacks();
                SetAllowedTransferPoints();
                SetIssueLabel();                

                callback();

                UpdateMaximumWeight();
            });
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchTrolleyPackDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AddDespatchLocation;
        }

        /// <summary>
        /// Changes are saved row by row as they happen, so the base save has nothing to send.
        /// </summary>
        protected override void DispatchSaveRequest(Action<DespatchTrolleyPackDTO> onSaved)
        {
            // No save for this view
        }

        /// <summary>
        /// Stops the refresh timer while loading is in progress. An empty Model id means no trolley
        /// was loaded, so the user is told and sent back.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Disable);

            if (Model.Id == Guid.Empty)
            {
                RaiseNotificationRequest("Process Error", "There was an issue loading the trolley information, please try again.",
                    () =>
                        {
                            GoBack();
                        });
            }
        }

        /// <summary>
        /// Unlocks only when the lock was not refused, then forgets the trolley and model and
        /// resumes the refresh timer that activation disabled.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            if (_isSuccesfulTrolleyLock)
            {
                UnlockTrolley();
            }

            _trolleyId = Guid.Empty;
            ClearExistingModel();

            base.OnViewDeactivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Resume);
        }

        /// <summary>
        /// The flag is set to true before the request is sent, and also when the id is empty, in
        /// which case no request is sent. A refused lock clears the flag, tells the user and goes
        /// back, resuming the timer.
        /// </summary>
        void LockTrolley(Guid trolleyId)
        {
            _isSuccesfulTrolleyLock = true;

            if (trolleyId != Guid.Empty)
            {
                DataService.DispatchRequest(new LockTrolleyForLoadRequest()
                {
                    TrolleyId = trolleyId,
                    Area = "Despatch"
                },
                (LockUnlockResponse result) =>
                {

                    if (!result.IsSuccess)
                    {
                        _isSuccesfulTrolleyLock = false;

                        RaiseNotificationRequest("Trolley Already Locked", result.FailureReason,
                            () =>
                            {
                                GoBack();
                                EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Resume);
                            });
                    }
                });
            }
        }

        /// <summary>
        /// Sent without a response callback, so the result of the unlock is not checked.
        /// </summary>
        void UnlockTrolley()
        {
            DataService.DispatchRequest<UnLockTrolleyForIssueRequest, LockUnlockResponse>(new UnLockTrolleyForIssueRequest
            {
                TrolleyId = _trolleyId
            });
        }

        #endregion     
    }
}
