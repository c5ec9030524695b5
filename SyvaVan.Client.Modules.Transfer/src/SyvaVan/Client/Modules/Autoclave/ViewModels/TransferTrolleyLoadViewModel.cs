/*
 * Runs a trolley-loading screen that lists the packs on a transfer trolley and changes that list
 * from barcode scans, lookups, quantity edits and removals. Navigation locks the trolley, loads
 * its contents into Model and rebuilds the Packs rows. Each scan is sent to the server, whose
 * status leads to an add, a warning popup or a failure notice. Every change to a row is saved at
 * once through SavePackForTrolley, whose response recalculates the total quantity and weight.
 * Leaving the view unlocks the trolley, clears the model and disposes the inactivity timer, which
 * otherwise navigates back after the configured idle minutes.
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
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Interactivity;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(ITransferTrolleyLoadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class TransferTrolleyLoadViewModel : AddEditRecordViewModel<DespatchTrolleyPackDTO>, ITransferTrolleyLoadViewModel
    {
        private string _issueTypeLabel;
        private string _operator;
        /// <summary>
        /// Set when editing starts and reset to Guid.Empty on deactivation; ScanPackRequest sends
        /// nothing while it is empty, and every pack save uses it as the parent entity.
        /// </summary>
        private Guid _trolleyId;
        private TransferWorkstationDTO _transferWorkstation;
        /// <summary>
        /// Read only on deactivation to decide whether an unlock request is due; LockTrolley sets
        /// it and clears it on a refused lock.
        /// </summary>
        private bool _isSuccesfulTrolleyLock;
        private string _scannedCode;
        /// <summary>
        /// True for exactly one scan request, the one started from the lookup popup, and reset in
        /// that request's response.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Shared by the scan result handler and the warning popup flow, which fills the warning
        /// screen from it and rewrites its status after the user answers.
        /// </summary>
        private ScanPackDespatchIssueDTO _lastScanResult;
        private bool _isScanFocused;
        /// <summary>
        /// Recreated on each navigation; holds the ids of trackable packs added by scanning here,
        /// and loses an id when that pack's row is removed.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;
        /// <summary>
        /// Both warning fields are reset at the start of every scan result, so a confirmed warning
        /// is recorded only with the pack it was raised for.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;

        private readonly ObservableCollection<PackViewModel> _packs;
        private PackViewModel _selectedPack;

        /// <summary>
        /// Sum of the row quantities, rebuilt in full by UpdateTotalQuantity rather than adjusted
        /// step by step.
        /// </summary>
        private long _totalQuantity;

        /// <summary>
        /// Text shown as "loaded / maximum kg"; empty while the trolley has no maximum weight.
        /// </summary>
        private string _maximumWeight;

        private bool _isMaximumWeightVisible;
        private int _percentageLoadedWeight;

        private bool _quickReturnTrolleyVisible;

        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _returnTrolleyCommand;

        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        /// <summary>
        /// Created on first activation and reused afterwards; a reset is a stop then start, so the
        /// full idle period counts again from the reset.
        /// </summary>
        private TimerInstance _inactivityTimer;
        private int _maxIdleMinutes;
        /// <summary>
        /// Set on deactivation so that ResetInactivityTimer cannot start a timer for a view that is
        /// closing.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// Commands with a CanExecute predicate are re-queried by hand: edit and remove when the
        /// selection changes, return trolley when the total is rebuilt.
        /// </summary>
        [ImportingConstructor]
        public TransferTrolleyLoadViewModel(ISettingsService settingsService)
        {
            _packs = new ObservableCollection<PackViewModel>();
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            _scanCommand = new DelegateCommand(ScanPackRequest);
            _returnTrolleyCommand = new DelegateCommand(ReturnTrolley, CanReturnTrolley);
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            // The colour converters are shared single instances, so this gives every view that
            // uses them the injected settings service.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Commands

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

        public ICommand ReturnTrolleyCommand
        {
            get { return _returnTrolleyCommand; }
        }

        #endregion

        #region Bindings

        public bool IsEditQuantityVisible
        {
            // The quantity editor is hidden when the setting says despatch packs are always
            // counted singly.
            get { return !SettingService.GetBooleanSetting(SettingEnum.DespatchResultPackSingleQuantities); }
        }

        public bool IsIssueTrolleyVisible
        {
            get { return _quickReturnTrolleyVisible; }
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

        #region Trolley

        public string Name
        {
            get { return Model.DespatchTrolleyName; }
        }

        #endregion

        #region Operator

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

        #endregion

        #region Purpose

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

        #endregion

        #region Packs

        public long TotalQuantity
        {
            get { return _totalQuantity; }
        }

        public string MaximumWeight
        {
            get { return _maximumWeight; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The raw value passes through the scan modifier first; when the result asks
                    // for auto-enter, the scan command runs right away, as if Enter had been
                    // pressed.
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
                // Compared by reference, so a scan result object that was changed in place and set
                // again raises no notification.
                if (!ReferenceEquals(_lastScanResult, value))
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    // Both commands depend on the selection, so their enabled state must be
                    // re-queried whenever it changes.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        private void LocateScanPacks()
        {
            // Subscribed before the lookup popup opens; SetSelectedScannedCode takes the one result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            var filter = new ScanPackLookUpFilterDTO { IsTrackable = null };
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first means a later lookup result, from any source, can no longer
            // reach this handler.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The flag is set before the code, and the code is stored without auto-enter, so
                // exactly one scan goes out with the flag. The flag is cleared again in the
                // response of the next request.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // Focus returns to the scan box even when the popup was closed without a result.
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
        /// Turns off the last-scan highlight on every row, so that after a scan only the row it
        /// added or increased shows as last scanned.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (Packs == null)
            {
                return;
            }
            foreach (var p in Packs)
            {
                p.IsLastScan = false;
            }
        }

        private void ScanPackRequest()
        {
            // A scan needs both a code and a loaded trolley; after deactivation the trolley id is
            // empty, so late scans do nothing.
            if (!string.IsNullOrWhiteSpace(ScannedCode) && _trolleyId != Guid.Empty)
            {
                DispatchGetPackRequest();
            }
        }

        private void DispatchGetPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                // The ids of trackable packs already on the list are sent along, so the server can
                // judge the scanned pack against the current trolley contents.
                var addRequest = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode,
                    ExistingTrackablePackIds = Packs.Where(x => x.Model.IsTrackable).Select(x => x.PackId).ToList()
                };

                DataService.DispatchRequest<GetPackForDespatchTrolleyLoadInTransfersRequest, DespatchIssueScannedPackResponse>(
                    new GetPackForDespatchTrolleyLoadInTransfersRequest() {ScanRequest = addRequest, TPId = _transferWorkstation.TransferPointId, TrolleyId = _trolleyId},
                    (response) =>
                    {
                        // The lookup flag is cleared before the result is handled, so a warning or
                        // re-scan that follows goes out as an ordinary scan.
                        _isLookupCode = false;
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        private void OnPackScanned(ScanPackDespatchIssueDTO result)
        {
            // Field assignments here skip change notification; HandleScanResults raises it once
            // the outcome is final.
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            _lastScanResult = result;
            // A status outside these three leaves the list and the scan box unchanged, with no
            // sound.
            switch (result.Status)
            {
                case ScanStatusEnum.Ok:
                    AddPack(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Error:
                    FailScan(result);
                    break;
            }
        }

        private void HandleScanResults(ScanPackDespatchIssueDTO result)
        {
            // The scan box is cleared only on success, so a failed code stays visible for the
            // operator to correct or rescan.
            LastScanResult = result;
            RaisePropertyChanged(() => LastScanResult);

            if (result.Status == ScanStatusEnum.Error)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                ScannedCode = String.Empty;
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();
        }

        private void EndScanProcess()
        {
            // The view reacts to this notification after every finished scan, and focus goes back
            // to the scan box for the next barcode.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Only a real scan record id leads to a server update; a null or empty id is ignored
            // without error.
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                var request = new UpdateScanResultRequest
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                };
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, request, (response) => { });
            }
        }

        private void FailScan(ScanPackDespatchIssueDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackDespatchIssueDTO result)
        {
            // With prevention messages switched off, a failed scan only gets the failure sound and
            // status from HandleScanResults.
            if (SettingService.GetBooleanSetting(SettingEnum.DisplayPreventionMessages))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                // The pack code is added only when the server returned a pack with a code;
                // failures on unknown barcodes show just the message.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // Closing the large notice ends the scan process again, returning focus to the scan
            // box after the popup is dismissed.
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation => EndScanProcess());
        }

        private void Warning(ScanPackDespatchIssueDTO result)
        {
            // The warning text is fetched from the server by the enumerated warning value of the
            // scan, with the scan's own notifications passed in the filter.
            var filter = new EnumeratedValuesFilterDTO()
            {
                EnumeratedValue = ((long)result.EnumeratedWarningValue),
                Type = EnumeratedTypeEnum.Module,
                Notifications = result.Notifications
            };

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest { EntityFilter = filter },
                response => RaiseWarningScreen(response.Entity));
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            // The warning screen shows pack details taken from the stored scan result, not from
            // the warning response.
            dto.PackId = _lastScanResult.Pack.Id;
            dto.PackCode = _lastScanResult.Pack.UniqueCode;
            dto.PackDescription = _lastScanResult.Pack.Description;
            dto.PackUserCode = _lastScanResult.Pack.UserCode;
            dto.PackGIAI = _lastScanResult.Pack.GIAI;
            // A lot number read from the scanned barcode wins over the pack's own lot; for
            // example, a scanned lot 12 shows "12" even if the pack record holds 7.
            dto.PackLot = _lastScanResult.ScannedLotNumber.HasValue ? _lastScanResult.ScannedLotNumber.ToString() : _lastScanResult.Pack.LotNumber.ToString();
            SoundPlayerService.PlaySound("Failure.wav");
            // The subscription lasts for a single answer; WarningConfirmed removes it when the
            // popup returns its result.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            _warningDTO = dto;

            // A null result means the user cancelled: the scan is logged on the server as failed
            // and then handled as an error, with the failure sound and the code left in the box.
            if (dto == null)
            {
                UpdateScanResultDetails(_lastScanResult.Id, "Scan Failed in client: Warning cancelled");

                _hasWarningAcknowledged = false;
                _lastScanResult.Status = ScanStatusEnum.Error;

                HandleScanResults(_lastScanResult);
                return;
            }

            // An accepted warning turns the scan into a normal add, and the acknowledged flag
            // makes AddPack save the warning history first.
            _hasWarningAcknowledged = true;
            _lastScanResult.Status = ScanStatusEnum.Ok;
            _lastScanResult.Information = "OK";
            AddPack(_lastScanResult);
        }

        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                // The warning is stamped with the active module before saving; the save response
                // is ignored.
                _warningDTO.Module = AuthorizationService.ActiveModule;
                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(new SaveWarningRequest { Entity = _warningDTO }, response => { });
            }
        }

        private void AddPack(ScanPackDespatchIssueDTO result)
        {
            // Set only after the user accepted a warning popup; a plain OK scan saves no warning
            // history.
            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            PackTrackingDespatchIssueDTO packTracking = new PackTrackingDespatchIssueDTO();
            packTracking = result.Pack;

            // The scanned lot number replaces the pack's lot, so the same pack scanned with two
            // lots gives two rows.
            if (result.ScannedLotNumber.HasValue)
            {
                packTracking.LotNumber = result.ScannedLotNumber.Value;
            }

            // Cleared before the list changes, so the scan box is empty while the save request is
            // in flight.
            ScannedCode = String.Empty;

            // Rows match on pack id plus lot number; a match increases the existing row instead of
            // adding a second one.
            var existingPack = Packs.FirstOrDefault(p => p.PackId == packTracking.PackId && p.LotNumber == packTracking.LotNumber);
            if (existingPack == null)
            {
                // New rows go to the top with the current time, which is the same order that
                // PopulateExistingPacks uses for loaded packs (newest first).
                packTracking.DateTimeLoaded = GetCurrentDateAndTimeInRegion();
                var newPack = new PackViewModel(packTracking, true);
                Packs.Insert(0, newPack);
                SavePackForTrolley(newPack, PackProcessTypeEnum.Add);
                if (result.Pack.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(result.Pack.Id);
                }
            }
            else
            {
                // Each repeat scan adds exactly one; for example, a row at quantity 3 becomes 4
                // and is saved as an edit.
                existingPack.Quantity += 1;
                existingPack.IsLastScan = true;
                SavePackForTrolley(existingPack, PackProcessTypeEnum.Edit);
            }
            HandleScanResults(result);
        }

        /// <summary>
        /// Trackable packs are single items, so only non-trackable rows may have their quantity
        /// edited.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.IsTrackable;
        }

        private void EditQuantity()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
                new Confirmation
                {
                    Title = "Edit Quantity",
                    Content = new EditQuantityTransferData { Quantity = SelectedPack.Quantity, InformationMessage = "Note - Items will be recorded with the same lot number." }
                },
                confirmation =>
                {
                    // A cancelled dialog or an unchanged quantity sends nothing to the server;
                    // focus still goes back to the scan box.
                    if (confirmation.Confirmed)
                    {
                        var response = (EditQuantityTransferData)confirmation.Content;
                        if (SelectedPack.Quantity != response.Quantity)
                        {
                            // only do check if addition of quantity
                            if (IsMaximumWeightVisible && SelectedPack.Quantity < response.Quantity)
                            {
                                // The single pack weight is used, so this adds the weight of the
                                // extra packs only. Example: 2 packs at 1.5 kg; raising the
                                // quantity to 5 adds 1.5 × 3 = 4.5.
                                if (((SelectedPack.Model.PackWeight * (response.Quantity - SelectedPack.Quantity)) + CurrentLoadedWeight()) > Model.MaximumWeight)
                                {
                                    // The weight check runs only when the quantity goes up;
                                    // lowering it is never stopped by the maximum weight.
                                    var overMaxWeightText = string.Format("Changing the quantity will take the trolley over it's maximum weight.{0}{0}Do you wish to continue?", Environment.NewLine);
                                    RaiseConfirmInteractionRequest("Trolley Over Maximum Weight", overMaxWeightText, (c) =>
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
                    }
                    IsScanFocused = true;
                }
            );
        }

        /// <summary>
        /// The row is changed and the save sent at once; the total is recalculated now and again
        /// when the save response arrives.
        /// </summary>
        private void ChangeQuantityConfirmed(int newQuantity)
        {
            SelectedPack.Quantity = newQuantity;
            SavePackForTrolley(SelectedPack, PackProcessTypeEnum.Edit);
            UpdateTotalQuantity();
            IsScanFocused = true;
        }

        private bool CanRemoveItem()
        {
            return SelectedPack != null;
        }

        private void RemoveItem()
        {
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }
            // Nothing changes until the user confirms; declining only returns focus to the scan
            // box.
            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description), c =>
            {
                if (c)
                {
                    // The remove request is built from the row before it leaves the list, so its
                    // id, lot and quantity still reach the server.
                    SavePackForTrolley(SelectedPack, PackProcessTypeEnum.Remove);
                    _alreadyAddedPackIds.Remove(SelectedPack.PackId);
                    // Collection removal uses PackViewModel.Equals, so it removes the first row
                    // with the same tracking id and lot number.
                    Packs.Remove(SelectedPack);
                    UpdateTotalQuantity();
                }
                IsScanFocused = true;
            });
        }

        /// <summary>
        /// Returning a trolley needs at least one row; the command is re-queried whenever the total
        /// is rebuilt.
        /// </summary>
        private bool CanReturnTrolley()
        {
            return Packs.Any();
        }

        private void ReturnTrolley()
        {
            if (!CanReturnTrolley())
            {
                throw new InvalidOperationException();
            }

            // The query carries the trolley code and a fixed selection type for the return view,
            // which is opened in the popup region with the workstation as context.
            UriQuery queryString = new UriQuery();
            queryString.Add("SelectionType", "DefaultQuickIssue");
            queryString.Add("TrolleyCode", this.Model.DespatchTrolleyCode);

            // This view is left first, which unlocks the trolley on deactivation before the return
            // view opens.
            GoBack();
            NavigateToView("PopupRegion", "TransferReturnPackView", queryString, _transferWorkstation);
        }

        /// <summary>
        /// Every add, edit and remove goes through here, sending the row's current state with the
        /// trolley as parent and the workstation's transfer point.
        /// </summary>
        private void SavePackForTrolley(PackViewModel pack, PackProcessTypeEnum processType)
        {
            var packProcess = new ProcessPackDespatchTrolleyDTO
            {
                Id = pack.Model.Id,
                PackId = pack.PackId,
                IsTrackable = pack.Model.IsTrackable,
                LotNumber = pack.LotNumber,
                Quantity = pack.Quantity,
                ParentEntityId = _trolleyId,
                ProcessType = processType,
                ProcessModule = ModuleEnum.Inventory,
                TransferPointId = _transferWorkstation.TransferPointId
            };
            
            DataService.DispatchRequest<SaveDespatchTrolleyPackProcessRequest, DespatchTrolleyPackProcessResponse>
                (
                new SaveDespatchTrolleyPackProcessRequest { Entity = packProcess },
                (response) =>
                {
                    if (!response.IsSuccess)
                        RaiseNotificationRequest("Process Error", response.FailureReason);
                    else 
                    {
                        // A new tracking id from the server is kept on the row, so later edits and
                        // removals of that row refer to the record the server created.
                        if (response.NewNTPTrackingId != Guid.Empty)
                        {
                            pack.SetNTPTrackingId(response.NewNTPTrackingId);
                        }
                    }
                    // Runs whether the save succeeded or failed, keeping totals and the weight
                    // display in step with the rows shown.
                    UpdateTotalQuantity();
                });
        }

        /// <summary>
        /// Rebuilt from scratch over all rows, so it stays correct after adds, edits and removals
        /// alike; it also refreshes the return command and the weight display.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var pack in Packs)
            {
                _totalQuantity += (long)pack.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);
            _returnTrolleyCommand.RaiseCanExecuteChanged();

            UpdateMaximumWeight();
        }

        private void UpdateMaximumWeight()
        {
            // A maximum weight of zero means no limit, which hides the weight display and resets
            // the percentage.
            if (Model == null || Model.MaximumWeight == 0)
            {
                _maximumWeight = string.Empty;
                _isMaximumWeightVisible = false;
                _percentageLoadedWeight = 0;
            }
            else
            {
                _isMaximumWeightVisible = true;
                var loadedWeight = CurrentLoadedWeight();
                _maximumWeight = string.Format("{0} / {1} {2}", loadedWeight.ToString("0.00"), Model.MaximumWeight.ToString("0.00"), "kg");
                // The cast truncates; for example, 45.5 kg loaded on a 60 kg trolley shows "45.50
                // / 60.00 kg" and 75.83 becomes 75 percent.
                _percentageLoadedWeight = (int) ((loadedWeight/Model.MaximumWeight)*100);
            }

            RaisePropertyChanged(() => IsMaximumWeightVisible);
            RaisePropertyChanged(() => MaximumWeight);
            RaisePropertyChanged(() => PercentageLoadedWeight);
        }

        /// <summary>
        /// The weight is the sum of each row's pack weight times its quantity, so a quantity change
        /// alters it at once.
        /// </summary>
        private decimal CurrentLoadedWeight()
        {
            decimal loadedWeight = 0;
            if (Model != null || Model.Packs != null)
            {
                foreach (var p in Packs)
                {
                    loadedWeight += p.Weight;
                }
            }
            return loadedWeight;
        }

        /// <summary>
        /// Sets the window title from the trolley name and stamps the workstation's transfer point
        /// on the model, so it must run after both Model and the workstation are set.
        /// </summary>
        private void SetIssueLabel()
        {
            if (Model == null)
            {
                return;
            }

            this.Title = "Transfer Trolley - " + this.Model.DespatchTrolleyName;
            IssueTypeLabel = "Return Items To SSD";
            Model.TrolleyTransferPointId = _transferWorkstation.TransferPointId;
            Model.TrolleyTransferPointName = _transferWorkstation.TransferPointName;
        }

        /// <summary>
        /// Existing packs are shown without the last-scan highlight, newest loaded first.
        /// </summary>
        private void PopulateExistingPacks()
        {
            Packs.Clear();

            // Report user of trolley with non trackable items only
            if (Model.Packs != null && Model.Packs.Any() && Model.Packs.All(x => !x.IsTrackable))
            {
                RaiseNotificationRequest("Trolley with non trackable items", "This trolley only has non trackable items associated with it. Please review and remove them if no longer on the trolley");
            }
            if (Model.Packs != null && Model.Packs.Any())
            {
                foreach (var p in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
                {
                    Packs.Add(new PackViewModel(p, false));
                }
                UpdateTotalQuantity();
            }
        }

        /// <summary>
        /// Called again on each activation and from outside through the public method; the view
        /// goes back once the configured idle time passes with no reset.
        /// </summary>
        public void ResetInactivityTimer()
        {
            // A setting of zero or less turns the timeout off, and no timer is started while the
            // view is closing.
            if (!_isClosing && _maxIdleMinutes > 0)
            {
                if (_inactivityTimer != null)
                {
                    _inactivityTimer.Stop();
                    _inactivityTimer.Start();
                }
                else
                {
                    // Minutes are turned into milliseconds; for example, 5 minutes gives 5 × 60 ×
                    // 1000 = 300000.
                    _inactivityTimer = TimerService.Create(_maxIdleMinutes*60*1000, () => GoBack());
                    _inactivityTimer.Start();
                }
            }
        }

        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // All per-visit state is reset first, since the same view model may be navigated to
            // again for another trolley.
            _packs.Clear();
            RaisePropertyChanged(() => Packs);
            _alreadyAddedPackIds = new List<Guid>();
            UpdateTotalQuantity();
            // The workstation comes from the region context; scans, saves and the issue label all
            // read its transfer point from it.
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();
            base.OnNavigatedToView(navigationContext, callback);
            Operator = this.AuthorizationService.OperatorFullName;

            SettingDTO quickReturnTrolleyVisibleSetting = SettingService.GetSettingDTO(SettingEnum.DespatchIssueTrolleyButtonVisible);
            // A missing setting, or one with no boolean value, hides the quick return button.
            _quickReturnTrolleyVisible = quickReturnTrolleyVisibleSetting != null && quickReturnTrolleyVisibleSetting.BooleanValue.GetValueOrDefault();

            _returnTrolleyCommand.RaiseCanExecuteChanged();
            ScannedCode = null;
            LastScanResult = null;
            IsScanFocused = true;
            // Reopening the view allows the inactivity timer to run again after a previous
            // deactivation.
            _isClosing = false;
            _maxIdleMinutes = SettingService.GetSystemSetting<int>(SystemSettingEnum.TimeoutTrolleyLoadModule);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // This screen only changes an existing trolley; navigating to it without a trolley id
            // fails at once.
            throw new InvalidOperationException("Trolley contents can only be edited");
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            _trolleyId = id;
            // The lock request is sent before the load, and its answer arrives on its own; a
            // refused lock sends the user back.
            LockTrolley(id);
            
            DataService.DispatchRequest<GetDespatchTrolleyLoadRequest, DespatchTrolleyLoadResponse>(
                new GetDespatchTrolleyLoadRequest { EntityId = _trolleyId },
                response =>
                {
                    // The label and the rows depend on the loaded model, so they are set only in
                    // the response, before the navigation callback runs.
                    Model = response.Entity;
                    SetIssueLabel();
                    PopulateExistingPacks();
                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new DespatchTrolleyPackDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Create;
        }

        /// <summary>
        /// Packs are saved one change at a time through SavePackForTrolley, so the base save path
        /// sends nothing here.
        /// </summary>
        protected override void DispatchSaveRequest(Action<DespatchTrolleyPackDTO> onSaved)
        {
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Resets the shared timer control and the inactivity timer every time the view becomes
            // active.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.ResetToDefault);
            ResetInactivityTimer();
            // An empty model id means the trolley failed to load; the user is told and sent back
            // when the notice closes.
            if (this.Model.Id == Guid.Empty)
            {
                RaiseNotificationRequest("Process Error", "There was an issue loading the trolley information, please try again.", () => GoBack());
            }
        }

        protected override void OnViewDeactivated()
        {
            // Set first, so that no inactivity reset that runs during shutdown can start a new
            // timer.
            _isClosing = true;
            if (_isSuccesfulTrolleyLock)
            {
                UnlockTrolley();
            }
            
            // The trolley id is cleared after the unlock request was built from it, which also
            // stops any later scan request.
            _trolleyId = Guid.Empty;
            ClearExistingModel();
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.PauseTimer);

            // The timer is stopped and disposed, and the field is cleared so the next activation
            // creates a fresh one.
            if (_inactivityTimer != null)
            {
                _inactivityTimer.Stop();
                _inactivityTimer.Dispose();
                _inactivityTimer = null;
            }
        }

        private void LockTrolley(Guid trolleyId)
        {
            // Assumed true until the server refuses, so a view closed before the lock answer
            // arrives still sends an unlock.
            _isSuccesfulTrolleyLock = true;

            if (trolleyId != Guid.Empty)
            {
                DataService.DispatchRequest<LockTrolleyForLoadRequest, LockUnlockResponse>(
                    new LockTrolleyForLoadRequest { TrolleyId = trolleyId, Area = "Transfer Location" },
                    result =>
                    {
                        // Handle trolley already being locked by another user
                        if (!result.IsSuccess)
                        {
                            // A refused lock clears the flag, so leaving the view sends no unlock
                            // for a trolley held by someone else.
                            _isSuccesfulTrolleyLock = false;
                            RaiseNotificationRequest("Trolley Already Locked", result.FailureReason, () =>
                                                                                                     {
                                                                                                         GoBack();
                                                                                                         EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.PauseTimer);
                                                                                                     });
                        }
                    });
            }
        }

        /// <summary>
        /// The response is ignored; the request uses the trolley id as it stands when the view is
        /// deactivated.
        /// </summary>
        private void UnlockTrolley()
        {
            DataService.DispatchRequest<UnLockTrolleyForIssueRequest, LockUnlockResponse>(new UnLockTrolleyForIssueRequest { TrolleyId = _trolleyId });
        }

        #endregion

        #region Bindings

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// The view listens to this to react when a scan finishes, whether it passed or failed.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Wraps one pack record for display; quantity changes are written straight into the
        /// wrapped DTO, so saves read the current value from it.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingDespatchIssueDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackTrackingDespatchIssueDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }

            public void SetNTPTrackingId(Guid id)
            {
                // An empty id is ignored, so a response without a new tracking id keeps the
                // current one.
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
                // Weight is derived from Quantity, so both change notifications are raised
                // together.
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

            public decimal Weight
            {
                get { return _model.PackWeight * Quantity; }
            }

            public string DefaultTransferPoint
            {
                get { return _model.DefaultTransferPointName; } 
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
            /// Two rows are equal when both the tracking id and the lot number match; this differs
            /// from the pack id and lot match that AddPack uses.
            /// </summary>
            public override bool Equals(object obj)
            {
                var otherPack = obj as PackViewModel;
                if (otherPack != null)
                {
                    if (_model.Id.Equals(otherPack._model.Id))
                    {
                        return _model.LotNumber.Equals(otherPack._model.LotNumber);
                    }
                }
                return false;
            }

            /// <summary>
            /// Hashing only the id stays consistent with Equals, because equal rows always share an
            /// id.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }
        #endregion
    }
}
