/*
 * Runs the screen where an operator loads packs into one storage cabinet and unloads them from it.
 * On navigation it locks the cabinet, fills the Packs rows with the cabinet's current contents and
 * starts a refresh timer. Each scan, whether typed, auto-entered or picked from a lookup popup,
 * goes to the server. Its Success, Warning or Failure status then routes it through the warning,
 * capacity and alert checks before a row is added, or removed if the pack is already loaded. Each
 * add or removal is saved on its own, and leaving the view stops the timer and, if the lock held,
 * unlocks the cabinet and ends the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using System.Windows.Media;
using SyvaVan.Client.Modules.StorageCabinet.Events;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// MEF exports this view model under IStorageCabinetLoadViewModel. Because KeepAlive is false,
    /// Prism drops the instance when its view is deactivated, so each visit builds fresh state
    /// through OnNavigateToViewForEditing.
    /// </summary>
    [Export(typeof(IStorageCabinetLoadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StorageCabinetLoadViewModel
        : AddEditRecordViewModel<StorageCabinetLoadDTO>, IStorageCabinetLoadViewModel, INavigationAware
    {
        private string _operator;
        private string _scannedCode;
        private bool _isScanFocused;
        /// <summary>
        /// True only while a code chosen in the lookup popup is being sent. It is passed as
        /// IsLookupCode in the scan request and reset when the response arrives.
        /// </summary>
        private bool _isLookupCode = false;
        private ScanPackStorageCabinetDTO _lastScanResult;
        private bool _isScanningEnabled;
        private bool _allowSaveProcess;
        /// <summary>
        /// Id of the cabinet this view was opened for. It is used as the parent id of every pack
        /// save, for the unlock request and to detect a swapped Model before leaving.
        /// </summary>
        private Guid _originalId;
        private PackViewModel _selectedPack;
        private readonly ObservableCollection<PackViewModel> _packs;
        /// <summary>
        /// Pack ids already loaded, sent to the lookup popup as AddedPackIds. It is created in
        /// OnNavigateToViewForEditing and must exist before InitPacks clears it.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;
        /// <summary>
        /// Multiplied by 60000 to give the period passed to TimerService.Create, so the default of
        /// 1 gives 60000.
        /// </summary>
        private int _refreshPeriod = 1;
        /// <summary>
        /// Cached sum of row quantities. Only UpdateTotalQuantity recomputes it, so any change to
        /// Packs must be followed by that call.
        /// </summary>
        private long _totalQuantity;
        /// <summary>
        /// Set true before the lock request is answered and cleared only when the server refuses
        /// the lock. OnViewDeactivated unlocks and ends the session only while it is true.
        /// </summary>
        private bool _isSuccesfulLock;
        private TimerInstance _refreshScreenTimer;

        private readonly DelegateCommand _removeItemCommand;
        private readonly DelegateCommand _leaveLoadCommand;
        private readonly DelegateCommand _locatePackCommand;
        private readonly DelegateCommand _activeStorageCabinetsCommand;
        /// <summary>
        /// Read from settings in InitViewData. They decide whether removals triggered by a rescan,
        /// or by the Unload command on a selected row, ask for confirmation first.
        /// </summary>
        private bool _confirmRemovalOnScan;
        private bool _confirmRemovalOnSelect;
        private readonly DelegateCommand _scanCommand;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        [Import]
        public IPackAlertService PackAlertService { get; set; }

        [ImportingConstructor]
        public StorageCabinetLoadViewModel(ISettingsService settingsService)
        {
            // The remove and locate commands get CanExecute checks that RefreshProcessButtons
            // re-evaluates. Scan, leave and active-cabinets commands are always executable.
            _packs = new ObservableCollection<PackViewModel>();
            _activeStorageCabinetsCommand = new DelegateCommand(ActiveStorageCabinets);
            _removeItemCommand = new DelegateCommand(RemoveItemSelected, CanRemoveItem);
            _leaveLoadCommand = new DelegateCommand(LeaveLoad);
            _locatePackCommand = new DelegateCommand(LocateScanPacks, CanLocateScanPacks);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);

            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            Validator = new StorageCabinetLoadValidator();
            // These converters are shared singletons, so this assignment replaces the settings
            // service for every screen that uses them.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand RemoveItemCommand
        {
            get { return _removeItemCommand; }
        }

        public ICommand LeaveLoadCommand
        {
            get { return _leaveLoadCommand; }
        }

        public ICommand ActiveStorageCabinetsCommand
        {
            get { return _activeStorageCabinetsCommand; }
        }

        public bool IsScanningEnabled
        {
            get { return _isScanningEnabled; }
            set
            {
                if (_isScanningEnabled != value)
                {
                    _isScanningEnabled = value;
                    RaisePropertyChanged(() => IsScanningEnabled);
                }
            }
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
            // Model is never null after CreateDefaultModel, which runs before the load request, so
            // this getter is safe to bind before the data arrives.
            get { return Model.Name; }
        }

        public long TotalQuantity
        {
            get { return _totalQuantity; }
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

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The raw input is passed through the operator's scan modifier, and the stored
                    // code is the modified one. If the modifier reports auto-enter, the scan is
                    // dispatched immediately, without a separate Enter.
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

        public ScanPackStorageCabinetDTO LastScanResult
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

        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    // The Unload command depends on SelectedPack being set, so its CanExecute is
                    // refreshed on every selection change.
                    RefreshProcessButtons();
                }
            }
        }

        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        private bool CanLocateScanPacks()
        {
            // Lookup is only offered while scanning is enabled.
            return IsScanningEnabled;
        }

        private void LocateScanPacks()
        {
            // Subscribes before opening the popup. SetSelectedScannedCode unsubscribes as its
            // first step, so each lookup gets one callback.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var lookUpDTO = new ScanPackLookUpFilterDTO();
            IList<TrackedEntityStatusEnum> packStatus = new List<TrackedEntityStatusEnum>
            {
                TrackedEntityStatusEnum.Clean,
                TrackedEntityStatusEnum.Retrieval,
                TrackedEntityStatusEnum.Process,
                TrackedEntityStatusEnum.Ready,
                TrackedEntityStatusEnum.Sterilise,
                TrackedEntityStatusEnum.Sterilised,
                TrackedEntityStatusEnum.Storage,
                TrackedEntityStatusEnum.Inventory,
                TrackedEntityStatusEnum.Problem
            };

            // The base list holds nine statuses. When the EnableOldPackStatusesCSSD setting is on,
            // twenty-seven more are appended, so the popup can find packs in those states as well.
            if (SettingService.GetBooleanSetting(SettingEnum.EnableOldPackStatusesCSSD))
            {
                packStatus.Add(TrackedEntityStatusEnum.Scanned);
                packStatus.Add(TrackedEntityStatusEnum.Quarantine);
                packStatus.Add(TrackedEntityStatusEnum.PostOpQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.RetrievalQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.AccessQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.ExternalSterilization);
                packStatus.Add(TrackedEntityStatusEnum.External);
                packStatus.Add(TrackedEntityStatusEnum.QuarantineSterilised);
                packStatus.Add(TrackedEntityStatusEnum.PostOpQuarantineSterilised);
                packStatus.Add(TrackedEntityStatusEnum.RetrievalQuarantineSterilised);
                packStatus.Add(TrackedEntityStatusEnum.AccessQuarantineSterilised);
                packStatus.Add(TrackedEntityStatusEnum.ExternalSterilized);
                packStatus.Add(TrackedEntityStatusEnum.ExternalSterilizedQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.StandbyMachine);
                packStatus.Add(TrackedEntityStatusEnum.PostSterilizationQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.StandbyMachineQuarantine);
                packStatus.Add(TrackedEntityStatusEnum.OutOfDate);
                packStatus.Add(TrackedEntityStatusEnum.OutOfDateSterilized);
                packStatus.Add(TrackedEntityStatusEnum.Issued);
                packStatus.Add(TrackedEntityStatusEnum.PostOpStorage);
                packStatus.Add(TrackedEntityStatusEnum.TheatreStorage);
                packStatus.Add(TrackedEntityStatusEnum.ReprocessingRequired);
                packStatus.Add(TrackedEntityStatusEnum.ScrapProcessing);
                packStatus.Add(TrackedEntityStatusEnum.WasherProcessProblem);
                packStatus.Add(TrackedEntityStatusEnum.MachineStarted);
                packStatus.Add(TrackedEntityStatusEnum.PreparedForMachine);
                packStatus.Add(TrackedEntityStatusEnum.LoadingMachine);
            }
            lookUpDTO.PackStatus = packStatus.ToArray();
            lookUpDTO.IsTrackable = null;
            // Passes the live list, so the popup sees packs added up to the moment it opens.
            lookUpDTO.AddedPackIds = _alreadyAddedPackIds;
            NavigateToView(RegionNames.PopupRegion, "ScanPackLookUpView", null, lookUpDTO);
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Runs whether or not a pack was chosen. A null result means no selection, and only
            // focus is restored.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The modifier is applied without its auto-enter, so only the DoScan below
                // dispatches, with the flag set.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        private void DispatchGetPackRequest()
        {
            // The duration timer is paused while a scan is in flight. HandleScanResults, or the
            // save callback on a removal, starts it again.
            TimerStop();
            // Blank or whitespace codes are ignored silently. No request is sent and the timer
            // stays stopped until another path restarts it.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<GetPackForStorageCabinetRequest, StorageCabinetScannedPackResponse>(
                    new GetPackForStorageCabinetRequest
                    {
                        ScanRequest = new ScanRequestDTO { ScannedCode = ScannedCode, IsLookupCode = _isLookupCode },
                        StorageCabinetId = Model.Id
                    },
                    response =>
                    {
                        _isLookupCode = false;
                        // Clears every row's last-scan flag before the result is handled, so only
                        // a row added by this scan ends up marked.
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        private void OnPackScanned(ScanPackStorageCabinetDTO result)
        {
            // Any status other than these three is ignored, and no sound or focus change happens
            // for it.
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    OnSuccessfulScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Failure:
                    FailScan(result);
                    break;
            }
        }

        private void HandleScanResults(ScanPackStorageCabinetDTO result)
        {
            // Most scan paths end here: the result is shown, a Failure or Success sound plays,
            // focus returns to the scan box and the timer restarts.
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
            TimerStart();
        }

        private void EndScanProcess()
        {
            // Signals the view that scan handling is over; the scan box is then refocused.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Skips both a null id and Guid.Empty, so results without a server-side scan record
            // are not annotated. The request is fire-and-forget with an empty callback.
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,
                    new UpdateScanResultRequest() { EntityId = scanId.Value, AdditionalInformation = additionalInformation },
                    response => { });
            }
        }

        private void FailScan(ScanPackStorageCabinetDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackStorageCabinetDTO result)
        {
            // The large dialog appears only when Screen_NotifyAllPackScanFails is on. FailScan
            // calls HandleScanResults right after either way.
            if (SettingService.GetBooleanSetting(SettingEnum.Screen_NotifyAllPackScanFails))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };
                // The pack code is added only when the server sent a pack with a code; a failed
                // scan may carry no pack.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }
                RaiseLargeNotificationView(data);
            }
        }
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // When the dialog closes, EndScanProcess runs again so the scan box gets focus back
            // after the dialog took it.
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation => { EndScanProcess(); });
        }

        private void OnSuccessfulScan(ScanPackStorageCabinetDTO result)
        {
            // Rows are matched on PackId. A match means the scan is treated as an unload or a
            // repeat, and no match means a new load.
            var existing = Packs.FirstOrDefault(p => p.Model.PackId == result.Pack.PackId);

            // Goes through the setter, so the scan modifier also runs on the empty string.
            ScannedCode = string.Empty;

            if (existing != null)
            {
                // A trackable pack can be loaded only once, so rescanning it unloads it. A
                // non-trackable pack may appear on several rows, so the operator is asked which is
                // meant.
                if (result.Pack.IsTrackable)
                {
                    RemoveItemScanned(existing);
                }
                else
                {
                    NvalneNixablePackScanned(result);
                }
            }
            else
            {
                CheckMaximumAfterScan(result);
            }
        }

        private void NvalneNixablePackScanned(ScanPackStorageCabinetDTO result)
        {
            // Only called when OnSuccessfulScan found at least one match, so this count is one or
            // more.
            int existingPackCount = Packs.Count(p => p.Model.PackId == result?.Pack.PackId);
            string message = "Please confirm if loading a new Item or unloading an existing Item.";
            // With two or more matching rows, an unload cannot tell which row is meant. The extra
            // text tells the operator to pick the row and use Unload Item.
            if (existingPackCount > 1)
            {
                message = $"{message}{Environment.NewLine}{Environment.NewLine}***** IMPORTANT INFO IF UNLOADING ******{Environment.NewLine}{Environment.NewLine}There are already multiple Items loaded with the same code.{Environment.NewLine}{Environment.NewLine}The unload button will not remove any of the Item's but close this message.{Environment.NewLine}{Environment.NewLine}Please then select the correct Item from the grid and choose Unload Item.{Environment.NewLine}";
            }

            RaiseConfirmInteractionRequest("Non Trackable Item", message, "Loading", "Unloading", c =>
            {
                // Loading takes the same capacity and alert path as a new pack.
                if (c)
                {
                    CheckMaximumAfterScan(result);
                }
                else
                {
                    // A single match is unloaded directly. With several matches, only the
                    // selection is cleared and nothing is removed.
                    if (existingPackCount == 1)
                    {
                        var existing = Packs.First(p => p.Model.PackId == result?.Pack.PackId);
                        RemoveItemScanned(existing);
                    }
                    else
                    {
                        SelectedPack = null;
                    }
                }
            });
        }

        private void Warning(ScanPackStorageCabinetDTO result)
        {
            // The scan's enumerated warning value and notifications are sent to fetch the warning
            // details to display. The popup opens only once they arrive.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.None,
                    Notifications = result.Notifications
                }
            },
            response =>
            {
                // The scan is kept in a field because the popup answer comes back through an
                // event, not through this callback.
                scanPack = result;
                RaiseWarningScreen(response.Entity);
            });
        }

        /// <summary>
        /// Scan awaiting an answer from the warning popup. It is set in Warning's callback and read
        /// by RaiseWarningScreen and WarningConfirmed.
        /// </summary>
        ScanPackStorageCabinetDTO scanPack;
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;
            // Prefers the lot number read in this scan; otherwise it uses the pack's stored lot.
            // Both are rendered with ToString.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");
            // Subscribes before navigating, and WarningConfirmed unsubscribes on its first line,
            // so each warning gets one answer.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            // The context is set on the popup region before navigating, so the warning view can
            // read this DTO when it opens.
            RegionManager.Regions[RegionNames.PopupRegion.ToString()].Context = dto;
            RegionManager.RequestNavigate(RegionNames.PopupRegion.ToString(), ViewNames.WarningView.ToString());
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            // A null DTO means the warning was cancelled. The scan is recorded on the server as
            // failed and ends as a failure.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(scanPack);
                return;
            }

            // Accepting the warning turns the scan into a success and re-runs the normal success
            // path. That path still applies the existing-row, capacity and alert checks.
            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";
            OnSuccessfulScan(scanPack);
        }

        private void CheckMaximumAfterScan(ScanPackStorageCabinetDTO result)
        {
            if (!IsOverMaximumLoad(result.Pack.Quantity))
            {
                GetPackAlertsOnAdd(result);
            }
            else
            {
                // Marks the scan as failed in place, so HandleScanResults shows the failure text
                // and plays the failure sound.
                result.Status = ScanStatusEnum.Failure;
                result.Information = "This will exceed the cabinets's maximum load";

                var copy = new ScanPackStorageCabinetDTO
                {
                    Status = result.Status,
                    IdentifiedCode = result.IdentifiedCode,
                    Information = result.Information,
                };
                LastScanResult = copy;


                // The server-side scan record gets the same message with a client prefix.
                UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                HandleScanResults(result);
            }
        }

        private bool IsOverMaximumLoad(int packQuantity)
        {
            // A MaxItems of zero or less means no limit. Example: MaxItems 10 with rows summing to
            // 8 rejects a pack of quantity 3 (8 + 3 = 11 > 10) but accepts one of quantity 2 (10).
            if (Model.MaxItems > 0)
            {
                // Sums row quantities, not row counts, so a non-trackable row of quantity 5 uses
                // five places.
                int allPacks = Packs.Sum(x => x.Quantity);
                
                if (allPacks + packQuantity > Model.MaxItems)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetPackAlertsOnAdd(ScanPackStorageCabinetDTO result)
        {
            // Packs without an alert or flag skip the alert service and are added at once.
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Storage,

                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            // When the alert refuses the load, the pack is not added; the scan
                            // becomes a failure carrying the alert's text.
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            result.Status = ScanStatusEnum.Failure;
                            result.Information = info;
                        }
                        HandleScanResults(result);
                    }
                });
            }
            else
            {
                AddPack(result);
            }
        }

        private void AddPack(ScanPackStorageCabinetDTO result)
        {
            var pack = new PackTrackingStorageCabinetDTO();

            pack = result.Pack;
            // A lot number read in this scan overrides the pack's lot for the row being added.
            if (result.ScannedLotNumber.HasValue)
            {
                pack.LotNumber = result.ScannedLotNumber.Value;
            }

            ScannedCode = string.Empty;

            // The load time and operator are stamped on the client, using the regional current
            // time.
            pack.DateTimeLoaded = GetCurrentDateAndTimeInRegion();
            pack.UserLoadedName = AuthorizationService.OperatorFullName;
            var viewModel = new PackViewModel(pack, true, GetCurrentDateAndTimeInRegion());
            // New rows go to the top with the last-scan flag set, matching InitPacks' newest-first
            // order.
            Packs.Insert(0, viewModel);
            // The row is shown before the server confirms it. The save callback then updates the
            // total and restarts the timer.
            SavePackForStorageCabinet(viewModel, PackProcessTypeEnum.Add);

            HandleScanResults(result);
        }

        private void ClearIsLastScanSetting()
        {
            // Packs is created in the constructor, so this check only matters if that changes.
            if (Packs == null)
            {
                return;
            }
            foreach (var pack in Packs)
            {
                pack.IsLastScan = false;
            }
        }

        private bool CanRemoveItem()
        {
            // Needs a selected row and an open save process, so Unload is disabled before the load
            // arrives and after the load is left.
            return SelectedPack != null && CanSave();
        }

        private void RemoveItemSelected()
        {
            // Guards direct calls to this method: running it while Unload is disabled throws
            // instead of removing nothing.
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }

            // Confirmation is optional and controlled by Screen_ConfirmRemovalOnSelect. Declining
            // only returns focus to the scan box.
            if (_confirmRemovalOnSelect)
            {
                RaiseConfirmInteractionRequest("Unload Item",
                    string.Format("Are you sure you wish to unload the item '{0}'?", SelectedPack.Description),
                    confirmed =>
                    {
                        if (confirmed)
                        {
                            RemovePackConfirmed();
                        }
                        else
                        {
                            IsScanFocused = true;
                        }
                    });
            }
            else
            {
                RemovePackConfirmed();
            }
        }

        private void RemoveItemScanned(PackViewModel pack)
        {
            // Controlled by Screen_ConfirmRemovalOnScan. The row is selected only after
            // confirmation, because RemovePackConfirmed and RemovePackCompleted act on
            // SelectedPack.
            if (_confirmRemovalOnScan)
            {
                RaiseConfirmInteractionRequest("Unload Item",
                                           string.Format("Are you sure you wish to unload the item '{0}'?", pack.Description),
                                           confirmed =>
                                           {
                                               if (confirmed)
                                               {
                                                   SelectedPack = pack;
                                                   RemovePackConfirmed();
                                               }
                                               else
                                               {
                                                   IsScanFocused = true;
                                               }
                                           });
            }
            else
            {
                SelectedPack = pack;
                RemovePackConfirmed();
            }
        }

        private void RemovePackConfirmed()
        {
            // The removal is sent to the server before any alert check, so it is saved whatever
            // the alert reports.
            SavePackForStorageCabinet(SelectedPack, PackProcessTypeEnum.Remove);

            if (SelectedPack.IsAlertOrFlagAssigned)
            {
                GetPackAlertsOnRemoval();
            }
            else
            {
                RemovePackCompleted();
            }

        }

        private void GetPackAlertsOnRemoval()
        {
            PackAlertService.GetPackAlerts(new PackAlertRequirement
            {
                PackDetailId = SelectedPack.PackDetialId,
                ScannedArea = ScannedAreaEnum.Despatch,

                Callback = (canProceed, info) =>
                {
                    RemovePackCompleted();
                }
            });
        }

        private void RemovePackCompleted()
        {
            // SelectedPack must still be the removed row here. Its PackId leaves the lookup
            // exclusion list and the row leaves the grid, after which the total is recomputed.
            _alreadyAddedPackIds.Remove(SelectedPack.Model.PackId);
            Packs.Remove(SelectedPack);
            UpdateTotalQuantity();
            IsScanFocused = true;
        }

        private void SavePackForStorageCabinet(PackViewModel pack, PackProcessTypeEnum processType)
        {
            // None means there is nothing to persist, and no request is sent.
            if (processType == PackProcessTypeEnum.None)
            {
                return;
            }

            var processPack = new ProcessPackStorageCabinetDTO
            {
                Id = pack.Model.Id,
                PackId = pack.Model.PackId,
                IsTrackable = pack.Model.IsTrackable,
                Quantity = pack.Quantity,
                ParentEntityId = _originalId,
                ProcessType = processType
            };

            DataService.DispatchRequest<SaveStorageCabinetPackRequest, StorageCabinetPackResponse>(new SaveStorageCabinetPackRequest
                {
                    Entity = processPack
                },
                response =>
                {
                    // Only non-trackable rows take the id returned by the server, and only when it
                    // is not Guid.Empty.
                    if (!processPack.IsTrackable && response.NTPId != Guid.Empty)
                    {
                        pack.SetNTPId(response.NTPId);
                    }
                    UpdateTotalQuantity();
                    TimerStart();
                });
        }

        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var pack in Packs)
            {
                _totalQuantity += pack.Quantity;
            }

            if (Model != null)
            {
                // The colour is a shared application resource. It is green with no limit or an
                // empty cabinet, red once full, and green otherwise. Example: MaxItems 10 and a
                // total of 10 gives red, and a total of 9 gives green.
                if (Model.MaxItems == 0 || _totalQuantity == 0)
                {
                    Application.Current.Resources["StorageCabinetQtyLabelColour"] = Brushes.SeaGreen;
                }
                else if (_totalQuantity >= Model.MaxItems)
                {
                    Application.Current.Resources["StorageCabinetQtyLabelColour"] = Brushes.Red;
                }
                else
                {
                    Application.Current.Resources["StorageCabinetQtyLabelColour"] = Brushes.SeaGreen;
                }
            }
            // Notifies the view of the new total and re-evaluates the command states.
            RaisePropertyChanged(() => TotalQuantity);
            RefreshProcessButtons();
        }

        private void LeaveLoad()
        {
            // If Model no longer matches the cabinet this view was opened for, it is reloaded
            // first. The Leave type is then set and the load saved.
            CheckModelBeforeSave(() =>
            {
                Model.StorageCabinetProcessType = StorageCabinetProcessTypeEnum.Leave;
                Save(true);
            });
        }

        private void ActiveStorageCabinets()
        {
            NavigateToView(RegionNames.PopupRegion, "ActiveStorageCabinetsView");
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Order matters: a default Model keeps bindings like Name working until the real load
            // arrives. _originalId must be set before locking, and the id list must exist before
            // InitPacks clears it.
            CreateDefaultModel();
            _originalId = id;
            // The lock request runs alongside the load. If it fails, the view navigates back and
            // tells the operator the cabinet is locked.
            LockStorageCabinet(id);
            _alreadyAddedPackIds = new List<Guid>();
      
            Title = "Storage Cabinet";
            Operator = AuthorizationService.OperatorFullName;
            // Goes through the setter, which applies the scan modifier to null as well.
            ScannedCode = null;
            LastScanResult = null;

            _packs.Clear();
            IsScanningEnabled = true;

            DataService.DispatchRequest<GetStorageCabinetLoadRequest, StorageCabinetLoadResponse>(
                new GetStorageCabinetLoadRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    // SetViewMode fills the rows, allows saving and then calls the navigation
                    // callback.
                    SetViewMode(callback);
                }
            );
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            // Restarts the duration timer stopped when the view lost focus to the popup.
            TimerStart();
            IsScanFocused = true;
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Both confirmation settings are read once when the view data is initialised, not on
            // every removal.
            _confirmRemovalOnScan = SettingService.GetBooleanSetting(SettingEnum.Screen_ConfirmRemovalOnScan);
            _confirmRemovalOnSelect = SettingService.GetBooleanSetting(SettingEnum.Screen_ConfirmRemovalOnSelect);
        }

        protected override void CreateDefaultModel()
        {
            Model = new StorageCabinetLoadDTO();
        }

        public override bool CanSave()
        {
            // Saving also needs _allowSaveProcess, which SetViewMode turns on and a save turns
            // off, on top of the base class's rules.
            return _allowSaveProcess && base.CanSave();
        }

        private void CheckModelBeforeSave(Action callback)
        {
            // If the ids differ, the model is reloaded by _originalId and the action runs after
            // the reload; otherwise it runs at once.
            if (_originalId != Model.Id)
            {
                RefreshModel(_originalId, callback);
            }
            else
            {
                callback();
            }
        }

        protected override void DispatchSaveRequest(Action<StorageCabinetLoadDTO> onSaved)
        {
            // Does nothing for NoChanges or when saving is already closed. Closing
            // _allowSaveProcess before dispatching means a second click cannot send the load
            // twice.
            if (Model.StorageCabinetProcessType != StorageCabinetProcessTypeEnum.NoChanges && _allowSaveProcess)
            {
                _allowSaveProcess = false;
                TimerStop();

                RefreshProcessButtons();
                // The load is sent with an empty pack list; the rows were already saved one at a
                // time through SavePackForStorageCabinet.
                Model.Packs = new List<PackTrackingStorageCabinetDTO>();
                DataService.DispatchRequest<SaveStorageCabinetLoadRequest, StorageCabinetLoadResponse>(new SaveStorageCabinetLoadRequest
                    {
                        Entity = Model
                    },
                    response =>
                    {
                        onSaved(response.Entity);
                    });
            }
        }

        protected override void OnSaved(StorageCabinetLoadDTO entity)
        {
            // Saving stays closed after a save, and the type is reset to NoChanges before the base
            // class handles the saved entity.
            _allowSaveProcess = false;
            RefreshProcessButtons();
            entity.StorageCabinetProcessType = StorageCabinetProcessTypeEnum.NoChanges;
            base.OnSaved(entity);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving this screen requires the StorageCabinet_Add permission.
            return PermissionEnum.StorageCabinet_Add;
        }

        /// <summary>
        /// Rows are built before saving is allowed and the buttons refreshed, so commands see the
        /// loaded state. The caller's callback runs last.
        /// </summary>
        private void SetViewMode(Action callback)
        {
            IsScanningEnabled = true;
            InitPacks();
            _allowSaveProcess = true;
            RefreshProcessButtons();
            IsScanFocused = true;
            callback();
        }

        private void RefreshProcessButtons()
        {
            // The scan and active-cabinets commands have no CanExecute check and are not
            // refreshed.
            _leaveLoadCommand.RaiseCanExecuteChanged();
            _removeItemCommand.RaiseCanExecuteChanged();
            _locatePackCommand.RaiseCanExecuteChanged();
        }
        
        private void InitPacks()
        {
            _packs.Clear();
            _alreadyAddedPackIds.Clear();
            // One timestamp is shared by all rows so their durations are computed against the same
            // moment.
            var now = GetCurrentDateAndTimeInRegion();
            // Rows are ordered newest load first, and none are flagged as the last scan. Only
            // trackable packs go into the lookup exclusion list.
            foreach (var pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _packs.Add(new PackViewModel(pack, false, now));
                if (pack.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(pack.Id);
                }
            }
            UpdateTotalQuantity();
            TimerStart();
        }

        private void TimerStart()
        {
            // The previous timer is stopped before being replaced, so only one refresh timer runs
            // at a time.
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
            }
            _refreshScreenTimer = TimerService.Create(_refreshPeriod * 60000, TimerRefresh);
            _refreshScreenTimer.Start();
        }

        /// <summary>
        /// Each tick pushes one shared current time into every row, which recomputes and notifies
        /// its DurationLoaded text.
        /// </summary>
        private void TimerRefresh()
        {
            if (Packs != null)
            {
                var now = GetCurrentDateAndTimeInRegion();
                foreach (var pack in Packs)
                {
                    pack.UpdateDurationLoaded(now);
                }
            }
        }

        /// <summary>
        /// Stops the timer and drops it, used when the view is deactivated. TimerStop keeps the
        /// instance so TimerStart can replace it later.
        /// </summary>
        private void TimerEnd()
        {
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
                _refreshScreenTimer = null;
            }
        }

        private void TimerStop()
        {
            if (_refreshScreenTimer != null)
            {
                _refreshScreenTimer.Stop();
            }
        }

        private void RefreshModel(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetStorageCabinetLoadRequest, StorageCabinetLoadResponse>(true,
                new GetStorageCabinetLoadRequest { EntityId = id, isRefresh = true  },
                response =>
                {
                    Model = response.Entity;
                    SetViewMode(callback);
                }
            );
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Publishes the update event with a null payload when the view becomes active and
            // again when it is deactivated.
            EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
        }

        protected override void OnViewDeactivated()
        {
            TimerEnd();
            // The colour resource is application-wide, so it is reset to green when this view goes
            // away.
            Application.Current.Resources["StorageCabinetQtyLabelColour"] = Brushes.SeaGreen;
            // Only the client that took the lock releases it and ends the session; a refused lock
            // leaves both alone.
            if (_isSuccesfulLock)
            {
                UnlockStorageCabinet();
                EndSession();
            }
            
            base.OnViewDeactivated();
            EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            IsErrorReportingDisabled = false;
            // An empty property name tells WPF bindings that all properties changed, so the whole
            // view refreshes when error reporting is switched.
            RaisePropertyChanged(string.Empty);
        }


        protected override void OnViewLostFocus()
        {
            // The timer is paused while another view such as a popup has focus;
            // OnNavigatedBackToView starts it again.
            TimerStop();

            IsErrorReportingDisabled = true;
            RaisePropertyChanged(string.Empty);

            base.OnViewLostFocus();
        }

        private void LockStorageCabinet(Guid cabinetId)
        {
            // Stays true for Guid.Empty, because no lock request is sent for it.
            _isSuccesfulLock = true;
            if (cabinetId != Guid.Empty)
            {
                DataService.DispatchRequest<LockStorageCabinetRequest, LockUnlockResponse>(
                       new LockStorageCabinetRequest
                       {
                           StorageCabinetId = cabinetId
                       },
                       result =>
                       {

                           if (!result.IsSuccess)
                           {
                               _isSuccesfulLock = false;
                               // Navigates away before the notification is shown. Closing the
                               // notification publishes the update event.
                               GoBack();
                               RaiseNotificationRequest("Cabinet Already Locked", result.FailureReason, () => EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null));
                           }
                       }
                       );
            }
        }

        private void UnlockStorageCabinet()
        {
            // Unlocks by _originalId, the cabinet locked on entry, even if Model was later
            // reloaded.
            DataService.DispatchRequest<UnlockStorageCabinetRequest, LockUnlockResponse>(
                   new UnlockStorageCabinetRequest
                   {
                       StorageCabinetId = _originalId
                   });
        }

        private void EndSession()
        {
            DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
        }
        /// <summary>
        /// Raised by EndScanProcess after each scan is handled or a failure dialog closes, so the
        /// view can react to the finished scan.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated
        {
            get;
            private set;
        }

        /// <summary>
        /// The view binds to this to show the large failure dialog raised by
        /// RaiseLargeNotificationView.
        /// </summary>
        public IInteractionRequest LargeNotificationView { get { return _largeNotificationView; } }

        /// <summary>
        /// Grid row around one pack DTO. Setters write straight into that DTO, which for loaded
        /// rows is the same object held in Model.Packs, and DurationLoaded is computed from the
        /// load time and the last time given.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingStorageCabinetDTO _model;
            private bool _isLastScan;
            private DateTime? _now;

            public PackViewModel(PackTrackingStorageCabinetDTO model, bool isLastScan, DateTime? now = null)
            {
                // When now is null, DurationLoaded stays empty until UpdateDurationLoaded supplies
                // a time.
                _now = now;
                _model = model;
                IsLastScan = isLastScan;
                RaisePropertyChanged(() => DurationLoaded);
            }

            public PackTrackingStorageCabinetDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _model.Id; }
                set
                {
                    if (_model.Id != value)
                    {
                        _model.Id = value;
                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            public PackPriorityEnum CurrentPriority
            {
                get { return _model.CurrentPriority; }
                set
                {
                    if (_model.CurrentPriority != value)
                    {
                        _model.CurrentPriority = value;
                        RaisePropertyChanged(() => CurrentPriority);
                    }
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

            public string UniqueCode
            {
                get { return _model.UniqueCode; }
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
                get { return _model.Description; }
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



            /// <summary>
            /// The only getter here that checks for a missing model; it returns 0 in that case.
            /// </summary>
            public Int64 QtyOfInstruments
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
                get { return _model.DateTimeLoaded; }
                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string UserLoadedName
            {
                get { return _model.UserLoadedName; }
                set
                {
                    if (_model.UserLoadedName != value)
                    {
                        _model.UserLoadedName = value;
                        RaisePropertyChanged(() => UserLoadedName);
                    }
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

            public string DurationLoaded
            {
                get { return ShowDurationLoaded(); }
            }

            public bool IsAlertOrFlagAssigned
            {
                get { return _model.IsAlertOrFlagAssigned; }
            }

            public Guid PackDetialId
            {
                get { return _model.PackDetailId; }
            }

            /// <summary>
            /// Replaces the DTO id with the id the server assigned, without raising a change
            /// notification for Id.
            /// </summary>
            public void SetNTPId(Guid id)
            {
                _model.Id = id;
            }

            public void UpdateDurationLoaded(DateTime now)
            {
                _now = now;
                RaisePropertyChanged(() => DurationLoaded);
            }

            private string ShowDurationLoaded()
            {
                // Hours use TotalHours, so durations over a day keep counting. Example: loaded at
                // 08:00, now 10:05 gives "2 hrs 05 mins", and 26 h 30 m gives "26 hrs 30 mins".
                if (_now.HasValue && DateTimeLoaded.HasValue)
                {
                    var duration = (_now.Value - DateTimeLoaded.Value);
                    return string.Format("{0} hrs {1:D2} mins", (int)(duration.TotalHours), duration.Minutes);
                }
                // Empty when either time is missing.
                return string.Empty;
            }

            /// <summary>
            /// Two rows are equal when their DTOs are equal, which Packs.Remove and selection
            /// matching rely on. GetHashCode follows the DTO to stay consistent.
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
    }
}
