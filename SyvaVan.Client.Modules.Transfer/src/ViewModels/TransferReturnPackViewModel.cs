/*
 * Drives a screen that gathers items for return from a transfer point to the SSD, either by
 * scanning single packs, by picking one from a lookup popup, or by pulling every pack off a
 * despatch trolley. Each scan goes to the server, and the result status picks the path: success
 * adds a row or raises its quantity, warning shows a warning popup first, and failure shows
 * notices. Each change to the on-screen rows is saved at once as a pending row through
 * SavePackForTransferReturn. Trolley adds walk the server's per-pack results one at a time through
 * an event-driven loop, then lock the trolley and list the packs that failed. Cancel and confirm
 * set Model.TransferProcessType and save, and OnSaved then builds a transfer from the rows on
 * screen.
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
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Interactivity;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferReturnPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class TransferReturnPackViewModel : AddEditRecordViewModel<TransferReturnDTO>, ITransferReturnPackViewModel
    {
        private readonly ITransferDataService _transferDataService;
        /// <summary>
        /// Name of the signed-in operator, shown on screen and filled from AuthorizationService
        /// when the view is navigated to.
        /// </summary>
        private string _operator;
        /// <summary>
        /// Backing field for ScannedCode. SetSelectedScannedCode writes it directly to avoid the
        /// auto-enter handling in the property setter.
        /// </summary>
        private string _scannedCode;
        /// <summary>
        /// True only for the one scan request sent after a lookup pick; the response callback of
        /// DispatchGetPackRequest resets it to false.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Process type shared by every pack save. Each caller sets it just before
        /// SavePackForTransferReturn, and OnPackSave reads it again when the response arrives to
        /// decide whether to store the new row id.
        /// </summary>
        private PackProcessTypeEnum _processType;
        private PackViewModel _selectedPack;
        private ScanPackResultDTO _lastScanResult;
        private ScanTrolleyResultDTO _scanTrolleyResultDTO;
        private TransferWorkstationDTO _transferWorkstation;
        /// <summary>
        /// Sum of row quantities, rebuilt in full by UpdateTotalQuantity rather than adjusted step
        /// by step.
        /// </summary>
        private int _totalQuantity;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _confirmTransferCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private DelegateCommand _cancelTransferCommand;
        private DelegateCommand _leavePendingCommand;
        private DelegateCommand _doubleClickCommand;
        private DelegateCommand _addFromTrolleyCommand;
        /// <summary>
        /// Backing list for PacksToTransfer; new rows are inserted at index 0, so the newest scan
        /// appears at the top.
        /// </summary>
        private ObservableCollection<PackViewModel> _packsToReceive;
        private string _receiveTypeLabel;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private IEnumerable<TrolleyHeaderDTO> _trolleyList;
        /// <summary>
        /// Filtered, sorted view of _trolleyList holding only Available trolleys; it is the list
        /// offered in the Select Despatch Trolley dialog.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _editedtrolleyList;
        /// <summary>
        /// Pack headers that could not be added during one add-from-trolley run;
        /// AddPacksFromTrolley replaces it with a new list before each run, and
        /// AfterAddPacksFromTrolley reports it.
        /// </summary>
        private IList<PackHeaderDTO> _failedPacks;
        /// <summary>
        /// Per-pack scan results returned for one trolley, walked in order by index _packScanCount.
        /// </summary>
        private IList<ScanPackResultDTO> _packsFromTrolley;
        /// <summary>
        /// Result of the can-execute check for AddFromTrolleyCommand; EditedList sets it to true
        /// when at least one trolley is Available.
        /// </summary>
        private bool _allowTrolley;
        /// <summary>
        /// Warning confirmed or cancelled for the last pack from a trolley; OnPacksScanned resets
        /// it to null at the start of each trolley run.
        /// </summary>
        private WarningDTO _warningDTO;
        /// <summary>
        /// Set only when a confirmed trolley warning carries pack-specific warnings. When it is
        /// set, AfterAddPacksFromTrolley records warning history for the packs that were added.
        /// </summary>
        private bool _hasTrolleyWarningAchnowledged;
        /// <summary>
        /// Trolley warning returned by the warning popup; null when no warning was shown or it was
        /// cancelled.
        /// </summary>
        private TrolleyWarningDTO _trolleyWarningDTO;
        /// <summary>
        /// Index into _packsFromTrolley of the pack being handled now.
        /// </summary>
        private int _packScanCount;
        /// <summary>
        /// Trolley whose packs are being added; the pack callbacks read it because the event-driven
        /// loop passes only the scan result.
        /// </summary>
        private DespatchTrolleyPackDTO _scannedTrolley;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        /// <summary>
        /// Callbacks stored by the three-argument RaiseWarningScreen and invoked by the WarningDTO
        /// overload of TrolleyWarningConfirmed once the popup closes.
        /// </summary>
        private Action<ScanPackResultDTO> _noAlertFoundCallback;
        private Action<bool, string, ScanPackResultDTO> _alertFoundCallback;
        private bool _isTrolleyVisible;
        /// <summary>
        /// Ids of trackable rows: filled from the pending packs in SetViewModel, reduced in
        /// RemovePack, and cleared whenever the list is cleared.
        /// </summary>
        private List<Guid> _addedPackIds;
        /// <summary>
        /// Ids of trolleys whose packs were added, sent as TrolleyIds with the return save. It is
        /// created in InitViewData, not in the constructor, so trolley adds depend on InitViewData
        /// having run.
        /// </summary>
        private List<Guid> _trolleysAdded;
        private bool _isScanFocused;
        /// <summary>
        /// Trolley code passed in the navigation context. When it is set, SetViewModel starts a
        /// trolley scan for it in place of focusing the scan box, and it is emptied so that this
        /// happens only once.
        /// </summary>
        private string _trolleyQuickIssueCode;
        /// <summary>
        /// The pack scan whose warning popup is open; the warning handlers read it back after the
        /// popup closes, so only one warning can be pending at a time.
        /// </summary>
        private ScanPackResultDTO scanPack;

        /// <summary>
        /// Filled by MEF property injection; used only to print a transfer note directly when no
        /// print popup is shown.
        /// </summary>
        [Import]
        public ITransferPrintService TransferPrintService { get; set; }

        [ImportingConstructor]
        public TransferReturnPackViewModel(ITransferDataService transferDataService, ISettingsService settingsService)
        {
            // Each command that has a can-execute predicate is refreshed by RaiseCanExecuteChanged
            // wherever the state it checks changes (selection, row count or trolley availability).
            _transferDataService = transferDataService;
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _confirmTransferCommand = new DelegateCommand(TransferPack, CanTransferPack);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _cancelTransferCommand = new DelegateCommand(CancelTransfer, CanCancelTransfer);
            _leavePendingCommand = new DelegateCommand(LeavePending, CanLeavePending);
            _doubleClickCommand = new DelegateCommand(SetPriority);
            _addFromTrolleyCommand = new DelegateCommand(AddFromTrolley, CanAddFromTrolley);
            _packsToReceive = new ObservableCollection<PackViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _selectTrolley = new InteractionRequest<Confirmation>();
            _addedPackIds = new List<Guid>();
            // The colour converters are shared static instances, so the settings service assigned
            // here applies to every view that uses them.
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

        public ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand CancelTransferCommand
        {
            get { return _cancelTransferCommand; }
        }

        public ICommand LeavePendingCommand
        {
            get { return _leavePendingCommand; }
        }

        public ICommand ConfirmTransferCommand
        {
            get { return _confirmTransferCommand; }
        }

        public ICommand AddFromTrolleyCommand
        {
            get { return _addFromTrolleyCommand; }
        }

        /// <summary>
        /// Plain change-notifying property; no other member reads it.
        /// </summary>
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

        public string TransferTypeLabel
        {
            get { return _receiveTypeLabel; }

            set
            {
                if (_receiveTypeLabel != value)
                {
                    _receiveTypeLabel = value;
                    RaisePropertyChanged(() => TransferTypeLabel);
                }
            }
        }

        /// <summary>
        /// Read-only; UpdateTotalQuantity writes the field and raises the change notification
        /// itself.
        /// </summary>
        public int TotalQuantity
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
                    // The modifier may rewrite the raw scanner input, and it decides whether the
                    // scan runs at once. The stored code is the rewritten one, so a value set here
                    // may differ from the value read back.
                    var modifier = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifier.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // Auto-enter lets a scanner that sends no enter key still trigger
                    // DispatchGetPackRequest; setting ScannedCode to empty in AddPack goes through
                    // the same check.
                    if (modifier.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackResultDTO LastScanResult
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
        /// The selected row; EditQuantity, RemovePack and SetPriority act on it.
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
                    // Edit and remove depend on the selection, so their buttons are re-evaluated
                    // here.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Rows of the return being built; it starts empty and is refilled from the server's
        /// pending packs in SetViewModel.
        /// </summary>
        public ObservableCollection<PackViewModel> PacksToTransfer
        {
            get { return _packsToReceive; }
        }

        private void LocateScanPacks()
        {
            // Subscribed before the lookup popup opens; SetSelectedScannedCode takes the one result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            // The lookup popup gets this filter through the navigation call; the result comes back
            // as the event subscribed above.
            var filter = new ScanPackLookUpFilterDTO { IsTrackable = null };
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first makes the handler run once per lookup, even when the popup is
            // closed without a choice (a null result).
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // The code is stored without auto-enter, so only the scan below is sent, with
                // the lookup flag.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }
            // Focus returns to the scan box whether or not a code was picked.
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

        public bool IsTrolleyVisible
        {
            get { return _isTrolleyVisible; }
            set
            {
                if (_isTrolleyVisible != value)
                {
                    _isTrolleyVisible = value;
                    RaisePropertyChanged(() => IsTrolleyVisible);
                }
            }
        }

        /// <summary>
        /// The scan goes out only when the box holds a visible character; a blank or
        /// whitespace-only code does nothing.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                // The ids of trackable packs already on screen go with the request, so the server
                // can judge a repeat scan of the same tracked item.
                var scanRequest = new ScanRequestDTO() { ScannedCode = ScannedCode,  IsLookupCode = _isLookupCode , ExistingTrackablePackIds = PacksToTransfer.Where(x => x.IsTrackable).Select(x => x.PackId).ToList()};
                DataService.DispatchRequest<GetPackForTransferReturnRequest, ScannedPackResponse>(new GetPackForTransferReturnRequest() { ScanRequest = scanRequest }, response =>
                {
                    _isLookupCode = false;
                    // The old last-scan highlight is cleared before the new result is applied, so
                    // at most the newest row is marked.
                    ClearIsLastScanSetting();
                    OnPackScanned(response.ScanPackResult);
                });
            }
        }

        /// <summary>
        /// Sends the result down a path chosen by its status. The call to HandleScanResults after
        /// the switch runs for every status, so it sets LastScanResult, plays a sound and
        /// refocuses, while a warning is still waiting on its popup.
        /// </summary>
        private void OnPackScanned(ScanPackResultDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    OnSuccessfulScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    SoundPlayerService.PlaySound("Failure.wav");
                    // For a warning the pack is not added yet: the warning text is fetched first
                    // and shown in a popup, and WarningConfirmed adds the pack or fails it.
                    DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
                    {

                        EntityFilter = new EnumeratedValuesFilterDTO
                        {
                            EnumeratedValue = (long)result.EnumeratedWarningValue,
                            Type = EnumeratedTypeEnum.SsdVersion,
                            Notifications = result.Notifications,
                        }

                    }, response =>
                    {
                        // The result is kept in scanPack because RaiseWarningScreen and
                        // WarningConfirmed read the pack from there, not from a parameter.
                        scanPack = result;
                        RaiseWarningScreen(response.Entity);
                    });
                    break;
                case ScanStatusEnum.Failure:
                    FailScan(result);
                    break;
                // Any other status only updates the last result shown.
                default:
                    LastScanResult = result;
                    break;
            }
            HandleScanResults(result);
        }

        /// <summary>
        /// Records the result and picks the sound from the status: Failure plays the failure sound,
        /// and any other status, including Warning, plays the success sound.
        /// </summary>
        private void HandleScanResults(ScanPackResultDTO result)
        {
            LastScanResult = result;
            if (result.Status == ScanStatusEnum.Failure)
            {
               SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
               SoundPlayerService.PlaySound("Success.wav");
            }         

            EndScanProcess();
        }


        /// <summary>
        /// Adds a note to the server's record of a scan. A null or empty scan id means the server
        /// gave no record, so nothing is sent.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId.Value != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation }, response =>
                {
                });
            }
        }


        private void FailScan(ScanPackResultDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        /// <summary>
        /// The large SCAN FAILED popup appears only when the CategorisationFail setting is on;
        /// otherwise the failure shows only through LastScanResult and the sound.
        /// </summary>
        private void OnFailedScan(ScanPackResultDTO result)
        {
            if(SettingService.GetBooleanSetting(SettingEnum.CategorisationFail))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The unique code is added as extra information only when the failed result
                // carries a pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // Closing the popup ends the scan step, which returns focus to the scan box.
            _largeNotificationView.Raise(new Confirmation() { Content = data }, (Confirmation confirmation) =>
            {
                EndScanProcess();
            });
        }

        /// <summary>
        /// Adds a successful single scan. A trackable pack always gets its own new row. A
        /// non-trackable pack with the same PackId and lot as an existing row raises that row's
        /// quantity by one; otherwise it gets a new row.
        /// </summary>
        private void AddPack(ScanPackResultDTO result)
        {
            // A scanned lot overrides the pack's lot before matching. For example, a pack on lot 4
            // scanned as lot 7 matches, or creates, a row for lot 7.
            if (result.ScannedLotNumber.HasValue)
            {
                result.Pack.Lot = result.ScannedLotNumber.Value;
            }

            if (result.Pack.IsTrackable)
            {
                PackViewModel onscreenPackTrackable = new PackViewModel(result, true);
                PacksToTransfer.Insert(0, onscreenPackTrackable);
                _processType = PackProcessTypeEnum.AddItem;
                SavePackForTransferReturn(onscreenPackTrackable);
            }
            else
            {
                var pack = PacksToTransfer.FirstOrDefault(p => p.PackId == result.Pack.Id && p.Lot == result.Pack.Lot);

                if (pack != null)
                {
                    // Example: a row at quantity 2 becomes 3 and is saved as UpdateItem, so the
                    // server updates the existing pending row.
                    pack.Quantity ++;
                    pack.IsLastScan = true;
                    _processType = PackProcessTypeEnum.UpdateItem;
                    SavePackForTransferReturn(pack);
                }
                else
                {
                    PackViewModel onscreenPackNotTrackable = new PackViewModel(result, true);
                    PacksToTransfer.Insert(0, onscreenPackNotTrackable);
                    _processType = PackProcessTypeEnum.AddItem;
                    SavePackForTransferReturn(onscreenPackNotTrackable);
                }
            }

            LastScanResult = result;
            // Clearing the code goes through the ScannedCode setter, so the box is empty and ready
            // for the next scan.
            ScannedCode = string.Empty;
            _confirmTransferCommand.RaiseCanExecuteChanged();
            UpdateTotalQuantity();
        }

        /// <summary>
        /// Removes the last-scan mark from every row before a new result is applied.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PacksToTransfer == null) return;

            foreach (PackViewModel p in PacksToTransfer)
            {
                p.IsLastScan = false;
            }
        }

        private void OnSuccessfulScan(ScanPackResultDTO result)
        {
            AddPack(result);
        }

        /// <summary>
        /// Same warning lookup as the Warning case in OnPackScanned; the popup's answer comes back
        /// to WarningConfirmed.
        /// </summary>
        private void Warning(ScanPackResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
            {

                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.SsdVersion,
                    Notifications = result.Notifications,
                }

            }, response =>
            {
                scanPack = result;
                RaiseWarningScreen(response.Entity);
            });
        }

        /// <summary>
        /// Copies the pack's identity from scanPack into the warning so the popup can show which
        /// item it concerns. The lot shown is the scanned lot when there is one, otherwise the
        /// pack's own lot.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.Lot.ToString();

            SoundPlayerService.PlaySound("Failure.wav");
            // The handler is subscribed before the popup opens, so the confirmation event cannot
            // be missed.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            // The popup reads the WarningDTO from the region context, so the context has to be set
            // before navigation.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A null dto means the warning was cancelled: the scan is noted on the server as failed
        /// and handled as a failure. Otherwise the scan is marked as a success and the pack is
        /// added as usual.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
                return;
            }

            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";
            OnSuccessfulScan(scanPack);
        }

        /// <summary>
        /// Saves one row as a pending transfer-return pack. Id is Guid.Empty for a row not yet
        /// saved, and the server decides what to do from ProcessType, which every caller sets just
        /// before this call.
        /// </summary>
        private void SavePackForTransferReturn(PackViewModel pack)
        {
            var request = new ProcessPackTransferDTO()
            {
                Id = pack.Model.Id,
                PackId = pack.PackId,
                IsTrackable = pack.Model.IsTrackable,
                LotNumber = pack.Lot,
                Quantity = pack.Quantity,
                TransferPointId = _transferWorkstation.TransferPointId,
                WorkstationId = _transferWorkstation.WorkstationId.Value,
                ProcessType = _processType,
                TrolleyId = pack.TrolleyId
            };

            DataService.DispatchRequest<SaveTransferReturnPackRequest, TransferReturnPackResponse>(new SaveTransferReturnPackRequest() { Entity = request }, response =>
                {
                    OnPackSave(response.NewReferenceId, pack);
                });

            // The total is refreshed both now and in OnPackSave, so the screen updates without
            // waiting for the server's answer.
            UpdateTotalQuantity();
        }

        /// <summary>
        /// Only an AddItem save takes the id from the server, so later updates, priority changes
        /// and removals of that row point at the saved record. Other process types keep the row's
        /// existing id.
        /// </summary>
        private void OnPackSave(Guid? newReferenceId, PackViewModel pack)
        {
            if (newReferenceId.HasValue && _processType == PackProcessTypeEnum.AddItem)
            {
                pack.Id = newReferenceId.Value;
            }

            _confirmTransferCommand.RaiseCanExecuteChanged();
            UpdateTotalQuantity();
            // Publishing a null TransferReturnDTO tells other listeners that the pending return
            // changed; nothing is sent with it.
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReturnDTO>>().Publish(null);
        }

        /// <summary>
        /// A double-click switches the selected row's priority and saves it as SetPriority or
        /// ClearPriority, according to the new state.
        /// </summary>
        private void SetPriority()
        {
            if (SelectedPack == null) return;

            SelectedPack.IsPriority = !SelectedPack.IsPriority;

            if (SelectedPack.IsPriority)
            {
                _processType = PackProcessTypeEnum.SetPriority;
            }
            else
            {
                _processType = PackProcessTypeEnum.ClearPriority;
            }
            SavePackForTransferReturn(SelectedPack);
        }

        /// <summary>
        /// Quantity can be edited only for non-trackable rows; a trackable row always stands for
        /// one item.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.IsTrackable;
        }

        private void EditQuantity()
        {
            // The command's predicate keeps this check from failing when it is run through the
            // button; the throw guards calls that bypass it.
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            // The dialog starts from the current quantity, and the row changes only when the user
            // confirms.
            _editQuantityRequest.Raise(new Confirmation() { Title = "Edit Quantity", Content = new EditQuantityTransferData { Quantity = SelectedPack.Quantity } }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var info = (EditQuantityTransferData)confirmation.Content;
                    SelectedPack.Quantity = info.Quantity;
                    _processType = PackProcessTypeEnum.UpdateItem;
                    SavePackForTransferReturn(SelectedPack);
                }
            });
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            // The row is removed only after the user confirms.
            RaiseConfirmInteractionRequest("Remove Item", $"Are you sure you wish to remove the item '{SelectedPack.Description}'?", (bool confirmation) =>
            {
                if (confirmation)
                {
                    _processType = PackProcessTypeEnum.RemoveItem;
                    // The save is built from SelectedPack while the row is still in the list; the
                    // row is taken out afterwards.
                    SavePackForTransferReturn(SelectedPack);
                    _addedPackIds.Remove(SelectedPack.PackId);
                    // Remove matches rows by PackViewModel.Equals, which compares Id and Lot.
                    PacksToTransfer.Remove(SelectedPack);
                }
            });
        }

        /// <summary>
        /// Cancel and confirm are enabled only while at least one row exists; UpdateTotalQuantity
        /// refreshes both whenever the rows change.
        /// </summary>
        private bool CanCancelTransfer()
        {
            if (PacksToTransfer.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void CancelTransfer()
        {
            if (!CanCancelTransfer())
            {
                throw new InvalidOperationException();
            }

            if (PacksToTransfer.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel Return", "Are you sure you wish to cancel the return of Items?", (bool confirmation) =>
                {
                    if (confirmation)
                    {
                        // The Cancel process type is what DispatchSaveRequest and OnSaved read
                        // when the save runs; the rows are then cleared and the total reset to 0.
                        Model.TransferProcessType = TransferProcessTypeEnum.Cancel;
                        Save();
                        _addedPackIds.Clear();
                        PacksToTransfer.Clear();
                        UpdateTotalQuantity();
                    }
                });
            }
        }

        private bool CanTransferPack()
        {
            if (PacksToTransfer.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void TransferPack()
        {
            if (!CanTransferPack())
            {
                throw new InvalidOperationException();
            }

            // With the transport module licensed, the return is left for despatch instead of being
            // confirmed at once; OnSaved and OnTransferSaved treat both types the same way.
            if (AuthorizationService.IsTransportModuleLicenced)
            {
                Model.TransferProcessType = TransferProcessTypeEnum.LeaveForDespatch;
            }
            else
            {
                Model.TransferProcessType = TransferProcessTypeEnum.ConfirmTransfer;
            }
            Save();
        }

        /// <summary>
        /// Rebuilds the total from scratch. For example, rows with quantities 3, 1 and 1 give 5,
        /// and an empty list gives 0. Confirm and cancel are refreshed because they depend on the
        /// row count.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var pack in PacksToTransfer)
            {
                _totalQuantity += pack.Quantity;
            }

            RaisePropertyChanged(() => TotalQuantity);
            _confirmTransferCommand.RaiseCanExecuteChanged();
            _cancelTransferCommand.RaiseCanExecuteChanged();
        }

        private bool CanLeavePending()
        {
            return true;
        }

        /// <summary>
        /// Leaving pending only navigates back; the rows stay saved on the server as pending packs,
        /// since every change was saved as it was made.
        /// </summary>
        private void LeavePending()
        {
            if (!CanLeavePending())
            {
                throw new InvalidOperationException();
            }

            GoBack();
        }

        /// <summary>
        /// Rebuilds the screen from the pending return loaded from the server, and resets the
        /// process type to New so that no save is sent until the user chooses an action.
        /// </summary>
        private void SetViewModel()
        {
            Model.TransferProcessType = TransferProcessTypeEnum.New;
            Model.TransferPointId = _transferWorkstation.TransferPointId;
            _packsToReceive.Clear();
            _addedPackIds.Clear();

            // Pending packs are loaded newest first, the same order that Insert(0) gives new
            // scans. These rows are added without the last-scan mark.
            foreach (TransferReturnPackDTO pack in Model.TransferPendingPacks.OrderByDescending(x=>x.CreationDate))
            {
                _packsToReceive.Add(new PackViewModel(pack, false));
                if (pack.IsTrackable)
                {
                    _addedPackIds.Add(pack.Id);
                }
            }

            // With no quick-issue trolley code, the screen is ready for scanning. With one, the
            // trolley flow runs and sets the focus when it ends.
            if (String.IsNullOrEmpty(_trolleyQuickIssueCode))
            {
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
            else
            {
                QuickIssueTrolley(_trolleyQuickIssueCode);
            }
        }

        /// <summary>
        /// Opens a prompt that accepts a scanned trolley code or a button press that switches to
        /// picking from the list.
        /// </summary>
        private void CallScanTrolley()
        {
            var dto = new QuickScanDTO
            {
                UserPrompt = "Please scan the Trolley barcode",
                ScanValue = string.Empty,
                ButtonText = "Select Despatch Trolley"
            };

            // The handler unsubscribes itself on its first call, so each prompt is answered only
            // once.
            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(ScanTrolleySelected);
            NavigateToView("PopupRegion", "QuickScanWithButtonView", null, dto);
        }

        private void ScanTrolleySelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(ScanTrolleySelected);
            // A null dto means the prompt was closed: only the focus is restored. Otherwise the
            // button opens the trolley list, and a scan sends the code to the server.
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

        private void CallSelectTrolley()
        {
            // The dialog lists only Available trolleys from _editedtrolleyList and, when
            // confirmed, returns the chosen trolley's Id as its Content.
            _selectTrolley.Raise(new Confirmation() { Title = "Select Despatch Trolley", Content = new SelectedTrolleyList { Trolleys = _editedtrolleyList } }, confirmation =>
            {
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    CheckTrolleyTransferPoint((Guid)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Setting a new list rebuilds the filtered list and the add-from-trolley can-execute
        /// state. Assigning the same reference again does nothing.
        /// </summary>
        public IEnumerable<TrolleyHeaderDTO> TrolleyList
        {
            get
            {
                return _trolleyList;
            }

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
        /// Keeps Available trolleys sorted by UniqueCode. The returned query is deferred, so it
        /// reflects each trolley's Status when it is enumerated, while _allowTrolley records only
        /// the state at the time of this call.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> EditedList(IEnumerable<TrolleyHeaderDTO> oldlist)
        {
            var trolleyList = oldlist.Where(ol => ol.Status == TrackedEntityStatusEnum.Available).OrderBy(ol => ol.UniqueCode);
            
            if(trolleyList.Count() > 0)
            {
                _allowTrolley = true;   
            }
            else
            {
                _allowTrolley = false;
            }
            
            // The add-from-trolley button follows _allowTrolley, so it is refreshed on every
            // rebuild.
            _addFromTrolleyCommand.RaiseCanExecuteChanged();
            return trolleyList;
        }

        /// <summary>
        /// Asks the server to judge every pack on the trolley in one request, sending the trackable
        /// packs already on screen so that repeats can be flagged.
        /// </summary>
        private void DispatchGetPackFromTrolleyRequest(DespatchTrolleyPackDTO trolley)
        {
            var scanRequest = new ScanRequestDTO();
            if (PacksToTransfer != null)
            {
                scanRequest.ExistingTrackablePackIds = PacksToTransfer.Where(x => x.IsTrackable).Select(x => x.PackId).ToList();
            }

            DataService.DispatchRequest<GetTrolleyForTransferReturnRequest, ScannedTrolleyResponse>(new GetTrolleyForTransferReturnRequest() { Trolley = trolley, ScanRequest = scanRequest }, response =>
            {
                ClearIsLastScanSetting();
                // The loop state is reset for each trolley: the result list, index 0 and the
                // trolley being added.
                _packsFromTrolley = response.ScanPackResults;
                _packScanCount = 0;
                _scannedTrolley = trolley;
                OnPacksScanned();
            });
        }

        /// <summary>
        /// Starts the per-pack loop. The first result is handled directly; later ones arrive
        /// through the validation event, which ProcessNextPack publishes. An empty result list
        /// starts no loop and so never reaches AfterAddPacksFromTrolley.
        /// </summary>
        private void OnPacksScanned()
        {
            _warningDTO = null;
            if (_packsFromTrolley.Any())
            {
                EventAggregator.GetEvent<ReturnToSSDAddFromTrolleyValidationEvent>().Subscribe(ScanNextPackFromTrolley);
                ScanNextPackFromTrolley(_packsFromTrolley[_packScanCount]);
            }
        }

        /// <summary>
        /// Handles one pack from the trolley. A null result is the loop's end signal: the handler
        /// unsubscribes and the trolley is finished.
        /// </summary>
        private void ScanNextPackFromTrolley(ScanPackResultDTO result)
        {
            ClearIsLastScanSetting();
            if (result == null)
            {
                EventAggregator.GetEvent<ReturnToSSDAddFromTrolleyValidationEvent>().Unsubscribe(ScanNextPackFromTrolley);
                AfterAddPacksFromTrolley(_scannedTrolley);
                return;
            }

            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    PackFromTrolleySuccessful(result, _scannedTrolley);
                    break;
                case ScanStatusEnum.Warning:
                    PackFromTrolleyWarning(result, _scannedTrolley);
                    break;
                case ScanStatusEnum.Failure:
                    PackFromTrolleyFailed(result);
                    break;
                // A result with any other status is ignored, and ProcessNextPack is not called for
                // it.
                default:
                    break;
            }
        }

        /// <summary>
        /// Each branch ends by calling ProcessNextPack, directly or through AddPack or a callback,
        /// which keeps the loop moving.
        /// </summary>
        private void PackFromTrolleySuccessful(ScanPackResultDTO result, DespatchTrolleyPackDTO trolley)
        {
            if (!IsDuplicatePack(result, FailDuplicatePackFromTrolley))
            {
                AddPack(result, trolley);
            }
        }

        private void PackFromTrolleyWarning(ScanPackResultDTO result, DespatchTrolleyPackDTO trolley)
        {
            if (!IsDuplicatePack(result, FailDuplicatePackFromTrolley))
            {
                // A pack with a warning is checked for duplicates first, then shown in the warning
                // popup. Confirming adds it to the trolley, and cancelling goes to
                // AlertFoundForPackFromTrolley.
                DisplayWarningMessage(result, (ScanPackResultDTO dto) => { AddPack(dto, trolley); }, AlertFoundForPackFromTrolley);
            }

        }

        /// <summary>
        /// Called when a pack's warning was cancelled: the pack is counted as failed and the loop
        /// moves on.
        /// </summary>
        private void AlertFoundForPackFromTrolley(bool canProceed, string info, ScanPackResultDTO result)
        {
            if (canProceed)
            {
                AddPack(result, _scannedTrolley);
            }
            else
            {
                _failedPacks.Add(result.Pack);
                ProcessNextPack();
            }
        }

        /// <summary>
        /// Duplicate trolley packs count as failed and are listed in the final notice.
        /// </summary>
        private void FailDuplicatePackFromTrolley(ScanPackResultDTO result)
        {
            _failedPacks.Add(result.Pack);
            ProcessNextPack();
        }

        private void PackFromTrolleyFailed(ScanPackResultDTO result)
        {
            OnFailedScan(result);
            _failedPacks.Add(result.Pack);
            ProcessNextPack();
        }

        /// <summary>
        /// Raising ScannedCodeValidated tells the view that the scan step is over; the focus then
        /// returns to the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Moves the loop on, or ends it by publishing null. Example with 3 results: after index 0
        /// it publishes index 1, after index 1 index 2, and after index 2 the count 3 equals 2 + 1,
        /// so it publishes null.
        /// </summary>
        private void ProcessNextPack()
        {
            if (_packsFromTrolley == null || _packsFromTrolley.Count == _packScanCount + 1)
            {
                EventAggregator.GetEvent<ReturnToSSDAddFromTrolleyValidationEvent>().Publish(null);
            }
            else
            {
                _packScanCount++;
                EventAggregator.GetEvent<ReturnToSSDAddFromTrolleyValidationEvent>().Publish(_packsFromTrolley[_packScanCount]);
            }
        }

        /// <summary>
        /// Returns true and calls the callback with the result marked as a failure when the pack is
        /// already on screen. For a trackable pack, any row with the same PackId counts. For other
        /// packs, the PackId and lot have to match and the
        /// CategorisationDoNotAddDuplicateNvalneNixable setting must be on.
        /// </summary>
        private bool IsDuplicatePack(ScanPackResultDTO result, Action<ScanPackResultDTO> callback)
        {
            if (PacksToTransfer == null) return false;

            if (result.Pack.IsTrackable)
            {
                var pack = PacksToTransfer.FirstOrDefault(p => p.PackId == result.Pack.Id);

                if (pack != null)
                {
                    result.Status = ScanStatusEnum.Failure;
                    result.Information = "Item already added";
                    // The failure reason is also written to the server's scan record.
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                    callback(result);
                    return true;
                }

                return false;
            }

            // The scanned lot takes the place of the pack's lot for this check, the same rule
            // AddPack uses when it creates rows.
            var lot = result.Pack.Lot;

            if (result.ScannedLotNumber.HasValue)
            {
                lot = result.ScannedLotNumber.Value;
            }

            var alreadyAddedPack = PacksToTransfer.FirstOrDefault(p => p.PackId == result.Pack.Id && p.Lot == lot);

            if (alreadyAddedPack != null && SettingService.GetBooleanSetting(SettingEnum.CategorisationDoNotAddDuplicateNvalneNixable))
            {
                result.Status = ScanStatusEnum.Failure;
                result.Information = "Item already added";
                UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                callback(result);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the chosen trolley's code and rescans it, so a trolley picked from the list
        /// takes the same server path as a scanned one.
        /// </summary>
        private void CheckTrolleyTransferPoint(Guid trolleyId)
        {
            DispatchGetTrolleyRequest(_trolleyList.FirstOrDefault(x => x.Id == trolleyId).UniqueCode);
        }

        /// <summary>
        /// Fetches the trolley's packs; nothing happens if the response reports failure.
        /// </summary>
        private void GetTrolleyContents(Guid TrolleyId)
        {
            DataService.DispatchRequest<GetDespatchTrolleyPackRequest, DespatchTrolleyPackResponse>(new GetDespatchTrolleyPackRequest() { EntityId = TrolleyId }, response =>
            {
                if (response.IsSuccess)
                {
                    ClearIsLastScanSetting();

                    AddPacksFromTrolley(response.Entity);
                }
            });
        }

        /// <summary>
        /// The failed list is renewed before the server request so that the callbacks always add to
        /// a list for this run. A trolley with no packs sends no request.
        /// </summary>
        private void AddPacksFromTrolley(DespatchTrolleyPackDTO trolley)
        {
            _failedPacks = new List<PackHeaderDTO>();

            if (trolley.Packs.Any())
            {
                DispatchGetPackFromTrolleyRequest(trolley);
            }
        }

        /// <summary>
        /// Finishes a trolley run: it records warning history when one was acknowledged, refreshes
        /// the total, locks the trolley, and reports any packs that failed.
        /// </summary>
        private void AfterAddPacksFromTrolley(DespatchTrolleyPackDTO trolley)
        {
            if (_hasTrolleyWarningAchnowledged)
            {
                // Warning history covers only the trolley's packs that did not fail, matched by
                // pack id.
                var packs = trolley.Packs.Where(p => _failedPacks.Any(fp => fp.Id == p.PackId) == false).ToList();
                this.CreateTrolleyPacksWarningHistory(packs.Select(x => x.PackId).ToList());
            }

            UpdateTotalQuantity();

            // The trolley is locked once its contents are on this return; locally it stops being
            // Available and drops out of the pick list.
            LockTrolleyForIssue(trolley.Id);

            if (_failedPacks.Count > 0)
            {
                StringBuilder message = new StringBuilder("The following Items could not be added from the trolley.");
                message.AppendLine();
                message.AppendLine();

                // The notice lists at most 15 packs. Example: 20 failures give the line saying 20
                // Items could not be added, then the first 15 codes and descriptions.
                if (_failedPacks.Count > 15)
                {
                    message.Append($"{_failedPacks.Count.ToString()} Items could not be added. The first 15 are listed below");
                    message.AppendLine();
                    message.AppendLine();
                }

                int count = 0;

                foreach (var p in _failedPacks)
                {
                    message.AppendLine(p.UniqueCode + " - " + p.Description);
                    count++;

                    // The check comes after count++, so the loop stops once the 15th pack has been
                    // appended.
                    if (count > 14)
                    {
                        break;
                    }
                }

                this.RaiseNotificationRequest("Add From Trolley", message.ToString(), () => { IsScanFocused = true; });
            }
            else
            {
                IsScanFocused = true;
            }

            // Both return and transfer listeners are told that their data changed.
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReturnDTO>>().Publish(null);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Publish(null);
        }

        /// <summary>
        /// An empty id skips the server call, but the local list is still checked. The server's
        /// refusal is shown as a notification and does not undo the local status change below.
        /// </summary>
        private void LockTrolleyForIssue(Guid trolleyId)
        {
            if (trolleyId != Guid.Empty)
            {
                DataService.DispatchRequest<LockTrolleyForIssueRequest, LockUnlockResponse>(new LockTrolleyForIssueRequest { TrolleyId = trolleyId }, result =>
                {
                    if (!result.IsSuccess)
                    {
                        this.RaiseNotificationRequest("Unable to lock trolley", result.FailureReason);
                    }
                });
            }

            if (_trolleyList == null) return;

            // The status is changed in place on the shared DTO, so the filtered list rebuilt next
            // leaves this trolley out.
            var trolley = _trolleyList.FirstOrDefault(t => t.Id == trolleyId);
            if (trolley != null)
            {
                trolley.Status = TrackedEntityStatusEnum.LockedForIssue;
                _editedtrolleyList = EditedList(_trolleyList);
            }
        }

        /// <summary>
        /// The reverse of LockTrolleyForIssue: it sends the unlock without waiting for a reply and
        /// makes the trolley Available again in the local list.
        /// </summary>
        private void UnLockTrolleyFromIssue(Guid trolleyId)
        {
            DataService.DispatchRequest<UnLockTrolleyForIssueRequest, LockUnlockResponse>(new UnLockTrolleyForIssueRequest { TrolleyId = trolleyId });

            var trolley = _trolleyList.FirstOrDefault(t => t.Id == trolleyId);
            trolley.Status = TrackedEntityStatusEnum.Available;
            _editedtrolleyList = EditedList(_trolleyList);
        }

        /// <summary>
        /// Stores pack-level warning history for the acknowledged trolley warning, stamped with the
        /// active module and the given pack ids. Nothing is sent when no trolley warning was
        /// confirmed.
        /// </summary>
        private void CreateTrolleyPacksWarningHistory(List<Guid> PackIds)
        {
            if (_trolleyWarningDTO != null)
            {
                _trolleyWarningDTO.Module = AuthorizationService.ActiveModule;
                _trolleyWarningDTO.PackIds = PackIds;

                DataService.DispatchRequest<SaveTrolleyPacksWarningRequest, EmptyResponse>(new SaveTrolleyPacksWarningRequest { Entity = _trolleyWarningDTO }, response =>
                {
                });
            }
        }

        private bool CanAddFromTrolley()
        {
            return _allowTrolley;
        }

        /// <summary>
        /// Opens the trolley prompt; the command is enabled only while some trolley is Available.
        /// </summary>
        private void AddFromTrolley()
        {
            if (!CanAddFromTrolley())
            {
                throw new InvalidOperationException();
            }

            CallScanTrolley();
        }

        /// <summary>
        /// Adds one pack from a trolley. Unlike the single-scan AddPack, it always creates a new
        /// row with a quantity of 1, without the last-scan mark, and records the trolley on it. It
        /// then calls ProcessNextPack to continue the loop.
        /// </summary>
        private void AddPack(ScanPackResultDTO result, DespatchTrolleyPackDTO trolley)
        {
            if (result.ScannedLotNumber.HasValue)
            {
                result.Pack.Lot = result.ScannedLotNumber.Value;
            }

            PackViewModel _pack = new PackViewModel(result, false);

            PacksToTransfer.Insert(0, _pack);

            if (trolley != null)
            {
                // TrolleyId is kept on the row for the transfer built in OnSaved, and the trolley
                // id is also sent with the return save through _trolleysAdded.
                _pack.TrolleyId = trolley.Id;
                _pack.TrolleyName = trolley.DespatchTrolleyName;
                _trolleysAdded.Add(trolley.Id);
            }

            _processType = PackProcessTypeEnum.AddItem;
            SavePackForTransferReturn(_pack);

            ScannedCode = String.Empty;
            _confirmTransferCommand.RaiseCanExecuteChanged();

            ProcessNextPack();
        }

        /// <summary>
        /// The code is cleared before the request so that a later SetViewModel does not start the
        /// same trolley again.
        /// </summary>
        private void QuickIssueTrolley(string trolleyCode)
        {
            _trolleyQuickIssueCode = String.Empty;
            DispatchGetTrolleyRequest(trolleyCode);
        }

        /// <summary>
        /// A blank code sends nothing. The scan is checked against this workstation's transfer
        /// point in the return-trolley process area.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
            if (!String.IsNullOrWhiteSpace(trolleyCode))
            {
                DataService.DispatchRequest<GetTrolleyScanRequest, TrolleyScanResponse>(new GetTrolleyScanRequest() { ScannedCode = trolleyCode, Process = ScanProcessAreaEnum.TransferReturnTrolley, TransferPointId = _transferWorkstation.TransferPointId }, response =>
                {
                    _trolleyQuickIssueCode = String.Empty;
                    ClearIsLastScanSetting();
                    OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                });
            }
        }

        /// <summary>
        /// Warning state from any earlier trolley is reset before each new trolley result. Any
        /// status other than Success or Warning is handled as a failure.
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
                default:
                    OnFailedTrolleyScan(result, trolleyCode);
                    break;
            }
        }

        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {            
            // Only an Available trolley has its contents fetched; in any other state the user is
            // told that it has no items.
            if (scanResult.Trolley.Status == TrackedEntityStatusEnum.Available)
            {
                GetTrolleyContents(scanResult.Trolley.Id);
            }
            else
            {
                string message = $"{scanResult.Trolley.Description} has no items associated with it";

                this.RaiseNotificationRequest("Scan Trolley Result", message);                
            }
        }

        /// <summary>
        /// Builds the failure text from whatever is known: the server's details when present, and
        /// the scanned code when it is not blank.
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string trolleyCode)
        {
            string message = "The scanning of the Trolley failed.";

            if (scanResult.Information != null)
            {
                message += $"\nDetails: {scanResult.Information}";
            }

            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                message += $"\nScanned: {trolleyCode}";
            }

            this.RaiseNotificationRequest("Failed", message);
        }

        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// Fetches the warning text for this trolley as a despatch-trolley entity, then opens the
        /// trolley warning popup.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.SsdVersion,
                    Notifications = result.Notifications,
                    EntityType = TrackedEntityTypeEnum.DespatchTrolley,
                    EntityId = result.Trolley.Id
                }

            }, response =>
            {
                RaiseTrolleyWarningScreen(response.Entity, result);
            });
        }

        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            // The scan result is kept so that TrolleyWarningConfirmed can read the
            // trolley-specific and pack-specific warning values.
            _scanTrolleyResultDTO = result;

            TrolleyWarningDTO trolleyWarningDTO = new TrolleyWarningDTO()
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.Description,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType
            };

            SoundPlayerService.PlaySound("Failure.wav");
            // Subscribed before navigating so that the popup's answer is caught; the handler
            // unsubscribes itself.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrolleyWarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = trolleyWarningDTO;
            RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        /// <summary>
        /// A null dto means the warning was cancelled: the trolley is not added. When confirmed,
        /// trolley warnings are saved, pack warnings are marked acknowledged, and the contents are
        /// fetched.
        /// </summary>
        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrolleyWarningConfirmed);
            _trolleyWarningDTO = dto;

            if (dto != null)
            {
                if (_scanTrolleyResultDTO.TrolleySpecificWarnings > 0)
                {
                    // dto and _trolleyWarningDTO are the same object, so the pack-specific value
                    // set below also replaces the value on this object after the save request is
                    // made.
                    dto.EnumeratedValue = _scanTrolleyResultDTO.TrolleySpecificWarnings;
                    DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(new SaveTrolleyWarningRequest { Entity = dto });
                }

                if (_scanTrolleyResultDTO.PackSpecificWarnings > 0)
                {
                    _hasTrolleyWarningAchnowledged = true;
                    _trolleyWarningDTO.EnumeratedValue = _scanTrolleyResultDTO.PackSpecificWarnings;
                }

                // The trolley's contents are fetched whether or not any warning values were above
                // zero.
                GetTrolleyContents(dto.TrolleyId.Value);
            }
            else
            {
                _hasTrolleyWarningAchnowledged = false;
            }
        }

        /// <summary>
        /// Passes the pack warning and its two callbacks to Warning; the trolley loop uses this.
        /// </summary>
        private void DisplayWarningMessage(ScanPackResultDTO result, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            Warning(result, noAlertFoundCallback, alertFoundCallback);
        }

        /// <summary>
        /// Same warning lookup as the one-argument Warning, but it keeps the callbacks that say how
        /// the trolley loop goes on.
        /// </summary>
        private void Warning(ScanPackResultDTO result, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
            {

                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.SsdVersion,
                    Notifications = result.Notifications,
                }

            }, response =>
            {
                scanPack = result;
                RaiseWarningScreen(response.Entity, noAlertFoundCallback, alertFoundCallback);
            });
        }

        /// <summary>
        /// Unlike the single-scan version, it does not set the lot. The callbacks are stored in
        /// fields because the popup's answer arrives later through the event.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;

            SoundPlayerService.PlaySound("Failure.wav");
            _noAlertFoundCallback = noAlertFoundCallback;
            _alertFoundCallback = alertFoundCallback;
            // The method group resolves to the WarningDTO overload of TrolleyWarningConfirmed,
            // which matches this event's payload type.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(TrolleyWarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A cancel marks the pack as failed, plays the failure sound, and tells the loop through
        /// the alert callback; a confirm marks it OK and runs the add callback.
        /// </summary>
        private void TrolleyWarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(TrolleyWarningConfirmed);
            _warningDTO = dto;

            if (dto == null)
            {
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
                _alertFoundCallback(false, scanPack.Information, scanPack);
                return;
            }

            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";
            _noAlertFoundCallback(scanPack);
        }

        /// <summary>
        /// Saves the last pack warning, stamped with the active module; nothing is sent when none
        /// was recorded.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;

                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(new SaveWarningRequest { Entity = _warningDTO }, response =>
                {
                });
            }
        }

        /// <summary>
        /// Creates the id lists, then loads the trolleys available at this site; this fetch reads
        /// _transferWorkstation.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _addedPackIds = new List<Guid>();
            _trolleysAdded = new List<Guid>();
            GetTrolleyList();
        }

        private void GetTrolleyList()
        {
            // A failed response leaves TrolleyList as it was, so the add-from-trolley button keeps
            // its previous state.
            DataService.DispatchRequest<GetAvailableTrolleyListForSiteRequest, TrolleyListResponse>(new GetAvailableTrolleyListForSiteRequest() { TransferSiteId = _transferWorkstation.TransferPointId }, response =>
            {
                if (response.IsSuccess)
                {
                    TrolleyList = response.Entities;
                }
            });
        }

        /// <summary>
        /// Loads the return still pending on the server into Model, then rebuilds the rows from it.
        /// </summary>
        private void GetPendingContents()
        {
            DataService.DispatchRequest<GetTransferReturnRequest, TransferReturnResponse>(new GetTransferReturnRequest(), response =>
            {
                Model = response.Entity;
                SetViewModel();
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The workstation comes from the region context and has to be read first, because the
            // trolley visibility, the saves and the trolley requests all read it.
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();
            IsTrolleyVisible = _transferWorkstation.AllowTrolley;
            base.OnNavigatedToView(navigationContext, callback);
            Operator = AuthorizationService.OperatorFullName;

            // The field is reset directly, without a change notification; SetViewModel refreshes
            // the total once the pending rows have loaded.
            _totalQuantity = 0;
            TransferTypeLabel = "Return to SSD";

            // A trolley code passed in the navigation context starts a quick issue once the
            // pending contents have loaded.
            _trolleyQuickIssueCode = GetValueFromContext("TrolleyCode");

            GetPendingContents();
            IsScanFocused = true;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {

        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            base.Title = "Return Items to SSD";

            ScannedCode = null;
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            Model = new TransferReturnDTO();
        }

        /// <summary>
        /// Permission tied to saving a return to the SSD.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SsdReturnSave;
        }

        /// <summary>
        /// Nothing is sent while the type is still New, and onSaved is not called then. The pending
        /// pack list is emptied before sending; the rows are sent separately as a transfer in
        /// OnSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferReturnDTO> onSaved)
        {
            if (Model.TransferProcessType != TransferProcessTypeEnum.New)
            {
                Model.TransferPendingPacks = new List<TransferReturnPackDTO>();
                DataService.DispatchRequest<SaveTransferReturnRequest, TransferReturnResponse>(new SaveTransferReturnRequest { Entity = Model, TrolleyIds = _trolleysAdded}, response =>
                {
                    onSaved(response.Entity);
                });
            }
        }

        /// <summary>
        /// Listeners for returns and transfers are told to refresh before leaving the view.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReturnDTO>>().Publish(null);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Publish(null);

            base.OnGoBack(canContinue);
        }

        protected override void OnSaved(TransferReturnDTO entity)
        {
            base.OnSaved(entity);

            // Only confirmed or left-for-despatch returns tell the transfer listeners.
            if (Model.TransferProcessType == TransferProcessTypeEnum.ConfirmTransfer || Model.TransferProcessType == TransferProcessTypeEnum.LeaveForDespatch)
            {
                EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Publish(null);
            }

            TransferDTO transfer;

            // A return leaves from this workstation's transfer point with no destination point
            // set. The number of delivery copies comes from the workstation defaults.
            transfer = new TransferDTO
            {
                SendTransferPointId = _transferWorkstation.TransferPointId,
                DestinationTransferPointId = null,
                IsReturn = true,
                DeliveryCopies = _transferWorkstation.DefaultCopies,
                TransferPacks = new List<TransferPackDTO>()
            };

            // The transfer is built from the rows as they stand; the list is cleared only after
            // this loop.
            foreach (var pack in _packsToReceive)
            {
                TransferPackDTO transferPack = new TransferPackDTO
                {
                    IsPriority = pack.IsPriority,
                    Lot = pack.Lot,
                    PackId = pack.PackId,
                    Quantity = pack.Quantity,
                    TrolleyId = pack.TrolleyId
                };

                transfer.TransferPacks.Add(transferPack);
            }

            SaveTransferRequest(transfer);

            _addedPackIds.Clear();
            PacksToTransfer.Clear();
        }

        private void SaveTransferRequest(TransferDTO request)
        {
            DataService.DispatchRequest<SaveTransferRequest, TransferResponse>(new SaveTransferRequest { Entity = request }, response =>
            {
                OnTransferSaved(response.Entity);
            });
        }

        /// <summary>
        /// After leaving the view, a confirmed or left-for-despatch transfer either opens the print
        /// popup (when the workstation shows a print option) or prints directly when there is at
        /// least one delivery copy. The process type is then reset to New.
        /// </summary>
        private void OnTransferSaved(TransferDTO response)
        {
            GoBack();

            if (Model.TransferProcessType == TransferProcessTypeEnum.ConfirmTransfer || Model.TransferProcessType == TransferProcessTypeEnum.LeaveForDespatch)
            {
                if (_transferWorkstation.IsDisplayPrintOption == true)
                {
                    UriQuery Query = new UriQuery();
                    Query.Add("id", response.Id.ToString());

                    NavigateToView("PopupRegion", "TransferPrintView", Query);
                }
                else if (response.DeliveryCopies > 0)
                {
                    TransferPrintService.PrintTransferNote(response.Id);
                }
            }

            Model.TransferProcessType = TransferProcessTypeEnum.New;
        }

        protected override void OnViewDeactivated()
        {
            // The trolley list is dropped so that the next visit works from a fresh list from the
            // server.
            _trolleyList = null;
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Interaction requests the view binds to for its dialogs: edit quantity, trolley selection
        /// and the large failure notice. ScannedCodeValidated marks the end of each scan step.
        /// </summary>
        public IInteractionRequest EditQuantityRequest => _editQuantityRequest;

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest SelectTrolley => _selectTrolley;

        public IInteractionRequest LargeNotificationView => _largeNotificationView;

        /// <summary>
        /// Content for the Select Despatch Trolley dialog, which returns the chosen trolley's Id as
        /// its Content.
        /// </summary>
        public sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        /// <summary>
        /// Holds the header, message, reference and interaction text of a notice.
        /// </summary>
        public sealed class NoticeScreenData
        {
            public string NoticeHeader { get; set; }

            public string NoticeMessage { get; set; }

            public string NoticeReference { get; set; }

            public string NoticeInteraction { get; set; }
        }

        /// <summary>
        /// Row wrapper that writes each edit through to its TransferReturnPackDTO, so saves read
        /// the current values from Model. TrolleyId is held in the wrapper; TrolleyName is stored
        /// on the model.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly TransferReturnPackDTO _model;
            private bool _isLastScan;

            private Guid? _trolleyId;

            public PackViewModel(TransferReturnPackDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }

            /// <summary>
            /// A row built from a scan starts with Id Guid.Empty and a quantity of 1, with the
            /// creation time taken from the local clock. The server id is set later by OnPackSave.
            /// </summary>
            public PackViewModel(ScanPackResultDTO result, bool isLastScan)
            {
                _model = new TransferReturnPackDTO
                {
                    Id = Guid.Empty,
                    PackId = result.Pack.Id,
                    CreationDate = DateTime.Now,
                    IsPriority = false,
                    IsTrackable = result.Pack.IsTrackable,
                    Lot = result.Pack.Lot,
                    PackDefaultTransferPoint = result.Pack.DefaultTransferPoint,
                    PackDescription = result.Pack.Description,
                    PackGIAI = result.Pack.GIAI,
                    PackItemType = result.Pack.PackItemType,
                    PackUniqueCode = result.Pack.UniqueCode,
                    PackUserCode = result.Pack.UserCode,
                    Quantity = 1,
                };
                IsLastScan = isLastScan;
            }

            public TransferReturnPackDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Setting Id raises no change notification; only OnPackSave sets it, after a save.
            /// </summary>
            public Guid Id
            {
                get
                {
                    return _model.Id;
                }
                set
                {
                    _model.Id = value;
                }
            }

            public string PackItemType
            {
                get { return _model.PackItemType; }

                set
                {
                    if (_model.PackItemType != value)
                    {
                        _model.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public DateTime DateTimeLoaded
            {
                get { return _model.CreationDate; }

                set
                {
                    if (_model.CreationDate != value)
                    {
                        _model.CreationDate = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string UserCode
            {
                get { return _model.PackUserCode; }

                set
                {
                    if (_model.PackUserCode != value)
                    {
                        _model.PackUserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get { return _model.PackUniqueCode; }

                set
                {
                    if (_model.PackUniqueCode != value)
                    {
                        _model.PackUniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string Description
            {
                get { return _model.PackDescription; }

                set
                {
                    if (_model.PackDescription != value)
                    {
                        _model.PackDescription = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _model.PackGIAI; }

                set
                {
                    if (_model.PackGIAI != value)
                    {
                        _model.PackGIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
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
                    }
                }
            }

            public string DefaultTransferPoint
            {
                get { return _model.PackDefaultTransferPoint; }

                set
                {
                    if (_model.PackDefaultTransferPoint != value)
                    {
                        _model.PackDefaultTransferPoint = value;
                        RaisePropertyChanged(() => DefaultTransferPoint);
                    }
                }
            }

            public bool IsPriority
            {
                get { return _model.IsPriority; }

                set
                {
                    if (_model.IsPriority != value)
                    {
                        _model.IsPriority = value;
                        RaisePropertyChanged(() => IsPriority);
                    }
                }
            }

            public Guid PackId
            {
                get { return _model.PackId; }

                set
                {
                    if (_model.PackId != value)
                    {
                        _model.PackId = value;
                        RaisePropertyChanged(() => PackId);
                    }
                }
            }            

            /// <summary>
            /// Kept outside the model, so the trolley link lasts only as long as this row object;
            /// it is passed on in saves and in the transfer.
            /// </summary>
            public Guid? TrolleyId
            {
                get { return _trolleyId; }

                set
                {
                    if (_trolleyId != value)
                    {
                        _trolleyId = value;
                        RaisePropertyChanged(() => TrolleyId);
                    }
                }
            }

            public string TrolleyName
            {
                get { return _model.TrolleyName; }

                set
                {
                    if (_model.TrolleyName != value)
                    {
                        _model.TrolleyName = value;
                        RaisePropertyChanged(() => TrolleyName);
                    }
                }
            }

            public int Lot
            {
                get { return _model.Lot; }

                set
                {
                    if (_model.Lot != value)
                    {
                        _model.Lot = value;
                        RaisePropertyChanged(() => Lot);
                    }
                }
            }

            public bool IsTrackable
            {
                get { return _model.IsTrackable; }

                set
                {
                    if (_model.IsTrackable != value)
                    {
                        _model.IsTrackable = value;
                        RaisePropertyChanged(() => IsTrackable);
                    }
                }
            }

            /// <summary>
            /// Marks the row hit by the latest scan; it is not part of the model.
            /// </summary>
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

            // Since we're using the Equals override method we also need to override the GetHashCode method or we'll get compiler warnings.  
            // See this for more details: http://stackoverflow.com/questions/98765/c-sharp-getting-warning-cs0659

            public override bool Equals(object obj)
            {
                // Two rows are equal when the model Id and Lot both match.
                // ObservableCollection.Remove uses this, so rows that share an Id and Lot count as
                // the same row.
                var pack = obj as PackViewModel;

                if (pack != null)
                {
                    return _model.Id.Equals(pack.Model.Id) && _model.Lot.Equals(pack.Model.Lot);
                }

                return false;
            }

            public override int GetHashCode()
            {
                // Hashing only the Id is consistent with Equals, since rows that are equal always
                // share an Id.
                return _model.Id.GetHashCode();
            }
        }
    }
}
