/*
 * Lets an operator load packs onto an autoclave trolley by scanning codes, and keeps an observable
 * list of the trolley's packs in step with the server. A scan goes from ScanPackRequest through
 * DispatchGetPackRequest to OnPackScanned. From there it branches into warning confirmation, the
 * maximum-load check and pack alerts, and ends in AddPack or a failure path. Every path finishes
 * in HandleScanResults, which plays a sound and refocuses the scan box. Each add, quantity edit or
 * removal is sent to the server by SavePackForTrolley, which also recomputes the total and the
 * colour of the quantity label. Editing a trolley locks it and loads its packs, and deactivating
 * the view unlocks it; _trolleyId, _processType, scanPack and the program type being validated are
 * shared across these asynchronous callbacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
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
using SyvaVan.Client.Modules.Autoclave.Interactivity;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using System.Windows;
using System.Windows.Media;
using NotificationObject = Microsoft.Practices.Prism.ViewModel.NotificationObject;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IAutoclaveTrolleyLoadViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class AutoclaveTrolleyLoadViewModel : AddEditRecordViewModel<AutoclaveTrolleyLoadDTO>, IAutoclaveTrolleyLoadViewModel
    {
        private readonly ILookupsDataService _dataService;

        private string _operator;
        /// <summary>
        /// Text in the scan box. AddPack and successful results clear it, while a failed result
        /// leaves it in place.
        /// </summary>
        private string _scannedCode;
        /// <summary>
        /// True only for the request that follows picking a code from the lookup. The response
        /// callback in DispatchGetPackRequest resets it.
        /// </summary>
        private bool _isLookupCode;
        private PackViewModel _selectedPack;
        private ScanPackAutoclaveDTO _lastScanResult;

        /// <summary>
        /// Id of the trolley being loaded. Guid.Empty means no trolley is open, and ScanPackRequest
        /// then ignores scans. It is set from the navigation id and again from the loaded model,
        /// and cleared on deactivation.
        /// </summary>
        private Guid _trolleyId;

        /// <summary>
        /// Readonly and only cleared and refilled, never replaced, so view bindings stay attached.
        /// Rows are kept newest first: InitPacks orders by load time descending and AddPack inserts
        /// at index 0.
        /// </summary>
        private readonly ObservableCollection<PackViewModel> _packs;

        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removeItemCommand;
        private DelegateCommand _LocatePackCommand;
        private DelegateCommand _scanCommand;

        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        /// <summary>
        /// Set back to true at the end of scan, edit and remove flows so the view can return focus
        /// to the scan box.
        /// </summary>
        private bool _isScanFocused;

        /// <summary>
        /// Only UpdateTotalQuantity writes this value. Depending on a setting it is either the sum
        /// of quantities or the sum of instruments times quantity.
        /// </summary>
        private long _totalQuantity;

        /// <summary>
        /// Read by SavePackForTrolley into each request, so callers must set it immediately before
        /// every SavePackForTrolley call.
        /// </summary>
        private PackProcessTypeEnum _processType;

        /// <summary>
        /// Rebuilt by UpdateTotalQuantity from the pack ids of trackable rows. It is allocated in
        /// OnNavigatedToView, which has to happen before the first UpdateTotalQuantity because that
        /// method calls Clear on it.
        /// </summary>
        private List<Guid> _alreadyAddedPackIds;

        /// <summary>
        /// True when the operator has the machine program function and the trolley does not allow
        /// mixed program types; InitPacks computes it.
        /// </summary>
        private bool _isValidateProgramType;
        /// <summary>
        /// Program type sent with every scan request. It stays null until the first pack fixes it,
        /// and returns to null whenever the total drops to zero.
        /// </summary>
        private Guid? _validatingProgramTypeId;
        private string _validatingProgramTypeName;

        /// <summary>
        /// Consulted by GetPackAlerts, and only for packs that have an alert or flag assigned.
        /// </summary>
        [Import] public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Edit and remove get CanExecute guards, which the SelectedPack setter re-evaluates.
        /// Locate and scan have no guard.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveTrolleyLoadViewModel(ILookupsDataService dataService, ISettingsService settingsService)
        {
            _dataService = dataService;
            _packs = new ObservableCollection<PackViewModel>();

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _scanCommand = new DelegateCommand(ScanPackRequest);

            _editQuantityRequest = new InteractionRequest<Confirmation>();
            // Created here because the auto-property has a private setter and no other place
            // assigns it.
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            // The colour converters are shared singleton instances, so handing them the settings
            // service here affects every binding that uses them.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Properties

        public ICommand LocatePack => _LocatePackCommand;

        public ICommand DoScan => _scanCommand;

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemoveItemCommand
        {
            get { return _removeItemCommand; }
        }

        /// <summary>
        /// Hidden when the setting forces each load to quantity one. The same setting makes scan
        /// requests also list the non-trackable packs already loaded.
        /// </summary>
        public bool IsEditQuantityVisible => !SettingService.GetBooleanSetting(SettingEnum.CLIENT_DefaultLoadTrolleyQtyToOne);

        /// <summary>
        /// Has no setter of its own; InitPacks raises the change notification after it computes the
        /// flag.
        /// </summary>
        public bool IsProgramTypeVisible => _isValidateProgramType;

        /// <summary>
        /// Display name of the program type being enforced. It shows the placeholder "Set On First
        /// Pack Added" while no type is fixed.
        /// </summary>
        public string ValidatingProgramType
        {
            get { return _validatingProgramTypeName; }
            set
            {
                if (_validatingProgramTypeName != value)
                {
                    _validatingProgramTypeName = value;
                    RaisePropertyChanged(() => ValidatingProgramType);
                }
            }
        }

        /// <summary>
        /// Gets the name of this AutoclaveTrolleyLoadViewModel.
        /// </summary>
        /// <value>The name of this AutoclaveTrolleyLoadViewModel.</value>
        public string Name
        {
            get { return Model.Name; }
        }

        /// <summary>
        /// Gets or sets the Operator displayed in this AutoclaveTrolleyLoadViewModel.
        /// </summary>
        /// <value>The Operator displayed in this AutoclaveTrolleyLoadViewModel.</value>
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
        /// Gets the total quantity of items in this AutoclaveTrolleyLoadViewModel.
        /// </summary>
        /// <value>The total quantity of items in this AutoclaveTrolleyLoadViewModel.</value>
        public long TotalQuantity
        {
            // Read-only; UpdateTotalQuantity raises its change notification after each recount.
            get { return _totalQuantity; }
        }

        /// <summary>
        /// Gets or sets the scanned code.
        /// </summary>
        /// <value>The scanned code.</value>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    _scannedCode = value;
                    RaisePropertyChanged(() => ScannedCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last pack scanned.
        /// </summary>
        /// <value>The scanned pack.</value>
        public ScanPackAutoclaveDTO LastScanResult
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
                    // Re-evaluating both commands here enables or disables the edit and remove
                    // buttons as the selection changes.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removeItemCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the packs in this Autoclave Trolley.
        /// </summary>
        public ObservableCollection<PackViewModel> Packs
        {
            get { return _packs; }
        }

        #endregion

        #region Code Lookup Methods

        /// <summary>
        /// Sets the selected scanned code.
        /// </summary>
        /// <param name="result">The result.</param>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes itself first, so each subscription handles at most one lookup result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // A null result (lookup closed without a choice) leaves the scan box untouched and
            // only restores focus.
            if (result != null)
            {
                ScannedCode = result.UniqueCode;
                // Flags the request as coming from a lookup, and DoScan then runs the normal scan
                // path with the chosen code.
                _isLookupCode = true;
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        #endregion

        #region Scan Pack Methods

        /// <summary>
        /// Gets or sets a value indicating whether this AutoclaveTrolleyLoadViewModel's scan field is focused
        /// </summary>
        /// <value>
        ///   <c>true</c> if this Scan Filed for the trolley is focused; otherwise, <c>false</c>.
        /// </value>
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

        private void ScanPackRequest()
        {
            // Scans are ignored while the box is blank or no trolley is open, e.g. after
            // OnViewDeactivated sets _trolleyId to Guid.Empty.
            if (!String.IsNullOrWhiteSpace(ScannedCode) && _trolleyId != Guid.Empty)
            {
                DispatchGetPackRequest();
            }
        }

        private void DispatchGetPackRequest()
        {
            if (String.IsNullOrWhiteSpace(ScannedCode))
                return;

            // The request carries the pack ids of the trackable rows already on the trolley, built
            // from the current Packs list at dispatch time.
            var scanRequest = new ScanRequestDTO
            {
                ScannedCode = ScannedCode,
                IsLookupCode = _isLookupCode,
                ScanProcessArea = ScanProcessAreaEnum.ScanPackIntoTrolley,
                ExistingTrackablePackIds = Packs.Where(x => x.Model.IsTrackable).Select(x => x.Model.PackId).ToList()
            };

            // With the quantity-to-one setting, non-trackable rows are also sent, as pack id and
            // lot number pairs.
            if (SettingService.GetBooleanSetting(SettingEnum.CLIENT_DefaultLoadTrolleyQtyToOne))
            {
                scanRequest.ExistingNTPs = Packs.Where(x => x.Model.IsTrackable == false).Select(x => new PackIdAndLotDTO { Id = x.Model.PackId, Lot = x.LotNumber }).ToList();
            }

            // SelectedProgramTypeId is the type fixed by the first pack, or null while none is
            // fixed.
            DataService.DispatchRequest<GetPackForAutoclaveLoadRequest, AutoclaveScannedPackResponse>(
                new GetPackForAutoclaveLoadRequest { ScanRequest = scanRequest, AllowedSterileMethods = null, SelectedProgramTypeId = _validatingProgramTypeId },
                response =>
                {
                    // Reset inside the callback so a later typed scan is not flagged as a lookup.
                    _isLookupCode = false;

                    // All rows lose the last-scan highlight before the new result is handled;
                    // AddPack then flags the new or merged row.
                    ClearIsLastScanSetting();

                    OnPackScanned(response.ScanPackResult);
                }
            );
        }

        private void OnPackScanned(ScanPackAutoclaveDTO result)
        {
            // Warning goes through a confirmation popup, Success goes to the maximum-load check,
            // and every other status, Failure included, goes to FailScan.
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;

                case ScanStatusEnum.Success:
                    CheckMaximumAfterScan(result);
                    break;

                default:
                    FailScan(result);
                    break;
            }
        }

        /// <summary>
        /// Common end of every scan path. A failure keeps the scanned code visible and plays the
        /// failure sound; any other status plays the success sound and clears the box.
        /// </summary>
        private void HandleScanResults(ScanPackAutoclaveDTO result)
        {
            LastScanResult = result;

            if (result.Status == ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
                ScannedCode = String.Empty;
            }

            EndScanProcess();
        }

        private void EndScanProcess()
        {
            // Raises an empty notification, which lets the view react to the end of a scan before
            // focus returns to the scan box.
            ScannedCodeValidated.Raise(new Notification());
            
            IsScanFocused = true;
        }

        /// <summary>
        /// Annotates the server-side scan record with a reason text. It is skipped when there is no
        /// id or the id is Guid.Empty, and the response is ignored.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                //Mark this scan result with additional information
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation }, response =>
                {

                });
            }
        }

        /// <summary>
        /// When the alert setting is on, the failure sound plays both in OnFailedScan and in
        /// HandleScanResults, and EndScanProcess runs again when the popup closes.
        /// </summary>
        private void FailScan(ScanPackAutoclaveDTO result)
        {
            OnFailedScan(result);

            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackAutoclaveDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.CLIENT_AlertOnScanFailure))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                // AdditionalInfo is filled only when the result carries a pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }
                    
                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // Closing the popup calls EndScanProcess, so focus returns to the scan box only after
            // the operator dismisses it.
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation =>
            {
                EndScanProcess();
            });
        }

        private void Warning(ScanPackAutoclaveDTO result)
        {
            // Fetches the warning content from the server using the result's enumerated warning
            // value and its notifications. The scan result is stored in scanPack for the later
            // confirmation.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest { EntityFilter = new EnumeratedValuesFilterDTO { EnumeratedValue = (long)result.EnumeratedWarningValue, Type = EnumeratedTypeEnum.None, Notifications = result.Notifications } }, response =>
            {
                // A newer warning overwrites this field, so only one warning can be pending at a
                // time.
                scanPack = result;

                RaiseWarningScreen(response.Entity);
            });
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pack's identity into the warning so the popup can show which pack
            // triggered it.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;
            // The scanned lot wins over the pack's own lot: a scanned lot of 7 gives "7", and no
            // scanned lot with a pack lot of 3 gives "3".
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribed before the popup opens so WarningConfirmed receives the popup's answer.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // The context is set before navigation so WarningView can read the DTO when it loads.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Pending warning scan shared by Warning, RaiseWarningScreen and WarningConfirmed.
        /// </summary>
        ScanPackAutoclaveDTO scanPack;

        private void WarningConfirmed(WarningDTO dto)
        {
            // Unsubscribes first so each subscription delivers at most one answer.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // A null DTO means the warning was cancelled: the scan record is annotated and the
            // scan ends as a failure.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");

                scanPack.Status = ScanStatusEnum.Failure;

                HandleScanResults(scanPack);

                return;
            }

            // An accepted warning is turned into a success and continues exactly like a normal
            // successful scan.
            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";

            CheckMaximumAfterScan(scanPack);
        }

        private void CheckMaximumAfterScan(ScanPackAutoclaveDTO result)
        {
            // Over either limit, the scan becomes a failure with a fixed message and the server
            // record is annotated. Otherwise the pack goes on to the alert check.
            if (IsOverMaximumLoad(result.Pack.Quantity, result.Pack.QtyOfInstruments))
            {
                result.Status = ScanStatusEnum.Failure;
                result.Information = "This will exceed the trolley's maximum load";

                var scanResult = new ScanPackAutoclaveDTO
                {
                    Status = result.Status,
                    IdentifiedCode = result.IdentifiedCode,
                    Information = result.Information
                };

                LastScanResult = scanResult;

                UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);

                HandleScanResults(result);
            }
            else
            {
                GetPackAlerts(result);
            }
        }

        /// <summary>
        /// Each limit is checked only when it is positive, so zero means no limit. Example:
        /// MaxItems 10 and existing quantities summing to 8; adding 3 gives 11 &gt; 10 and returns
        /// true, while adding 2 gives 10, which is not greater, and returns false.
        /// </summary>
        private bool IsOverMaximumLoad(int packQuantity, long qtyOfInstruments)
        {
            if (Model.MaxItems > 0)
            {
                if (Packs.Sum(x => x.Quantity) + packQuantity > Model.MaxItems)
                {
                    return true;
                }
            }

            if (Model.MaxStockItems > 0)
            {
                // The stock limit counts each existing row as instruments times quantity and adds
                // the qtyOfInstruments argument as given.
                if (Packs.Sum(x => x.QtyOfInstruments * x.Quantity) + qtyOfInstruments > Model.MaxStockItems)
                {
                    return true;
                }
            }

            return false;
        }

        private void GetPackAlerts(ScanPackAutoclaveDTO result)
        {
            // Packs with no alert or flag skip the service and are added straight away.
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.LoadTrolley,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            result.Status = ScanStatusEnum.Failure;
                            result.Information = info;

                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);

                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);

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

        #endregion
        #region Add Remove Packs
        /// <summary>
        /// Merges the scanned pack into the rows. A row matching on pack id and lot, and also on
        /// the loading user, gets its quantity increased. Otherwise a new row is inserted at the
        /// top. Example: lot 5 of a pack loaded by user A with quantity 1; A scans it again with
        /// quantity 1, so the row becomes 2 and is saved as Update, while user B scanning it adds a
        /// separate row saved as Add.
        /// </summary>
        private void AddPack(ScanPackAutoclaveDTO result)
        {
            PackTrackingAutoclaveDTO packTracking = new PackTrackingAutoclaveDTO();

            // Uses the scan result's pack object itself, so the lot number and load time written
            // below also show on result.Pack.
            packTracking = result.Pack;

            if (result.ScannedLotNumber.HasValue)
            {
                // A lot number read from the scan replaces the pack's own lot before matching.
                packTracking.LotNumber = result.ScannedLotNumber.Value;
            }

            ScannedCode = String.Empty;

            packTracking.DateTimeLoaded = GetCurrentDateAndTimeInRegion();

            var trolleyPack = Packs.FirstOrDefault(p => p.Model.PackId == packTracking.PackId && p.LotNumber == packTracking.LotNumber);
            if (trolleyPack == null)
            {
                var packViewModel = new PackViewModel(packTracking, true);
                Packs.Insert(0, packViewModel);
                _processType = PackProcessTypeEnum.Add;
                SavePackForTrolley(packViewModel);

                // The first new row fixes the program type when validation is on and none is set
                // yet.
                if (_isValidateProgramType && _validatingProgramTypeId == null)
                {
                    _validatingProgramTypeId = packTracking.PackAutoclaveProgramTypeId;
                    ValidatingProgramType = packTracking.PackAutoclaveProgramType;
                }
            }
            else
            {
                // Same pack and lot already exist, so the loading user decides between a separate
                // row and a merge.
                trolleyPack = Packs.FirstOrDefault(p => p.Model.PackId == packTracking.PackId && p.LotNumber == packTracking.LotNumber && p.Model.UserLoadedId == packTracking.UserLoadedId);
                if (trolleyPack == null)
                {
                    var packViewModel = new PackViewModel(packTracking, true);
                    Packs.Insert(0, packViewModel);
                    _processType = PackProcessTypeEnum.Add;
                    SavePackForTrolley(packViewModel);
                }
                else
                {
                    trolleyPack.Quantity += packTracking.Quantity;
                    // A merged row is highlighted as the last scan; new rows get the flag through
                    // the PackViewModel constructor.
                    trolleyPack.IsLastScan = true;
                    _processType = PackProcessTypeEnum.Update;
                    SavePackForTrolley(trolleyPack);
                }
            }

            HandleScanResults(result);
        }    

        private void ClearIsLastScanSetting()
        {
            if (Packs == null)
                return;

            foreach (var p in Packs)
            {
                p.IsLastScan = false;
            }
        }

        /// <summary>
        /// Only non-trackable packs can have their quantity edited.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !(SelectedPack.Model.IsTrackable);
        }

        /// <summary>
        /// Shows the current quantity in a dialog. On confirm, a decrease is always accepted and an
        /// increase is checked against the limits. Example: quantity 3 to 5 with 4 instruments
        /// gives quantityDiff 2 and stockDifference 8, checked as IsOverMaximumLoad(2, 8); going 5
        /// to 3 gives -2 and skips the check.
        /// </summary>
        private void EditQuantity()
        {
            // The command's CanExecute normally prevents this; a direct call without a
            // non-trackable selection throws.
            if (!CanEditQuantity())
                throw new InvalidOperationException();

            _editQuantityRequest.Raise(new Confirmation
            {
                Title = "Edit Quantity",
                Content = new EditQuantityAutoclaveData
                {
                    Quantity = SelectedPack.Quantity,
                    InformationMessage = "Note - Items will be recorded with the same lot number. This may affect future validation checking whether the Item has been autoclaved"
                }
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var data = (EditQuantityAutoclaveData)confirmation.Content;

                    int quantityDiff = data.Quantity - SelectedPack.Quantity;

                    var stockDifference = SelectedPack.QtyOfInstruments * quantityDiff;

                    if (quantityDiff < 0 || !IsOverMaximumLoad(quantityDiff, stockDifference))
                    {
                        SelectedPack.Quantity = data.Quantity;
                        _processType = PackProcessTypeEnum.Update;
                        SavePackForTrolley(SelectedPack);
                    }
                    else
                    {
                        RaiseNotificationRequest("Edit Quantity", "This will exceed the trolley's maximum load.", () =>
                        {
                            IsScanFocused = true;
                        });
                    }
                }

                // Runs whether the dialog was confirmed or cancelled.
                IsScanFocused = true;
            });
        }

        private bool CanRemoveItem()
        {
            return SelectedPack != null;
        }

        private void RemoveItem()
        {
            if (!CanRemoveItem())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest(
                "Remove Item",
                String.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                c =>
                {
                    if (c)
                    {
                        // The Delete request is sent with the row's data before the row leaves the
                        // list.
                        _processType = PackProcessTypeEnum.Delete;
                        SavePackForTrolley(SelectedPack);
                        Packs.Remove(SelectedPack);
                        // SavePackForTrolley's own recount ran while the row was still listed, so
                        // this second recount gives the total without it.
                        UpdateTotalQuantity();
                    }

                    IsScanFocused = true;
                });
        }

        /// <summary>
        /// Builds the request from the row, with ParentEntityId set to the open trolley and
        /// ProcessType taken from _processType. It dispatches without a callback and recounts at
        /// once, not waiting for the server.
        /// </summary>
        private void SavePackForTrolley(PackViewModel pack)
        {
            var packToSave = new ProcessPackAutoclaveTrolleyDTO()
            {
                Id = pack.Model.Id,
                PackId = pack.Model.PackId,
                IsTrackable = pack.Model.IsTrackable,
                LotNumber = pack.Model.LotNumber,
                Quantity = pack.Quantity,
                ParentEntityId = _trolleyId,
                ProcessType = _processType
            };

            DataService.DispatchRequest<SaveAutoclaveTrolleyPackRequest, AutoclaveTrolleyPackResponse>(
                new SaveAutoclaveTrolleyPackRequest { Entity = packToSave }
            );

            UpdateTotalQuantity();
        }

        /// <summary>
        /// Recounts the total, rebuilds the trackable id list and sets the application-wide label
        /// colour. Example with MaxItems 20 and an 80% threshold: total 10 is green, 16 is orange
        /// because 16/20 = 0.8 reaches 0.8, and 20 or more is red.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            _alreadyAddedPackIds.Clear();

            // The same setting selects both the counting mode and which limit the colour is
            // measured against.
            var showTotalInstruments = SettingService.GetBooleanSetting(SettingEnum.WASHER_ShowInstrumentQtyAndStockItemTotal);

            foreach (var p in Packs)
            {
                if (showTotalInstruments)
                {
                    _totalQuantity += p.QtyOfInstruments * p.Quantity;
                }
                else
                {
                    _totalQuantity += p.Quantity;
                }

                if (p.Model.IsTrackable)
                {
                    _alreadyAddedPackIds.Add(p.Model.PackId);
                }
            }

            if (Model != null)
            {
                var maximumWarningPercentage = SettingService.GetNumberSetting(SettingEnum.AUTOCLAVE_ShowMaxCapacityWarningPercentageThreshold);
                int maxValue = 0;

                if (showTotalInstruments)
                {
                    maxValue = Model.MaxStockItems;
                }
                else
                {
                    maxValue = Model.MaxItems;
                }
                
                // No limit or an empty trolley shows green.
                if (maxValue == 0 || _totalQuantity == 0)
                {
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;
                }
                else if (_totalQuantity >= maxValue)
                {
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.Red;
                }
                else if (maximumWarningPercentage > 0 && (((double)_totalQuantity / maxValue) >= (maximumWarningPercentage / 100.0)))
                {
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.Orange;
                }
                else
                {
                    Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;
                }
            }

            // An empty trolley frees the program type, so the next first pack fixes it again.
            if (_totalQuantity == 0)
            {
                _validatingProgramTypeId = null;
                ValidatingProgramType = "Set On First Pack Added";
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        #endregion
        #region AddEditRecordViewModel Methods

        /// <summary>
        /// Resets the list, the tracking list, the total and the program type before the base
        /// navigation runs. The tracking list is allocated before UpdateTotalQuantity, which clears
        /// it.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packs.Clear();
            RaisePropertyChanged(() => Packs);

            _alreadyAddedPackIds = new List<Guid>();
            UpdateTotalQuantity();

            _validatingProgramTypeId = null;
            ValidatingProgramType = "Set On First Pack Added";

            base.OnNavigatedToView(navigationContext, callback);
            IsScanFocused = true;
        }

        protected override void OnNavigateToViewForAdding()
        {
            // This screen only edits the contents of an existing trolley; the add path is refused.
            throw new InvalidOperationException("Autoclave Trolley contents can only be edited");
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Set before LockTrolley because the lock request reads _trolleyId.
            _trolleyId = id;
            LockTrolley();
            Title = "Load Trolley";

            Operator = AuthorizationService.OperatorFullName;

            ScannedCode = null;
            LastScanResult = null;
            
            // The navigation callback runs only after the model and the rows are loaded.
            DataService.DispatchRequest<GetAutoclaveTrolleyLoadRequest, AutoclaveTrolleyLoadResponse>(new GetAutoclaveTrolleyLoadRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    _trolleyId = this.Model.Id;
                    InitPacks();
                    callback();
                }
            );
        }

        protected override void CreateDefaultModel()
        {
            Model = new AutoclaveTrolleyLoadDTO();
        }

        private void InitPacks()
        {
            // A null AllowMixedProgramTypes counts as not allowing mixed types.
            _isValidateProgramType = AuthorizationService.HasMachineProgramFunction && (Model.AllowMixedProgramTypes == null || Model.AllowMixedProgramTypes == false);
            RaisePropertyChanged(() => IsProgramTypeVisible);
            _packs.Clear();

            // Loaded rows start without the last-scan highlight. Because each row overwrites the
            // program type, the value left is that of the last row in descending load order, i.e.
            // the earliest loaded pack.
            foreach (var pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
            {
                _packs.Add(new PackViewModel(pack, false));

                if (_isValidateProgramType)
                {
                    _validatingProgramTypeId = pack.PackAutoclaveProgramTypeId;
                    ValidatingProgramType = pack.PackAutoclaveProgramType;
                }
            }

            UpdateTotalQuantity();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AllowLoadingTrolley;
        }

        protected override void DispatchSaveRequest(Action<AutoclaveTrolleyLoadDTO> onSaved)
        {
            
        }

        /// <summary>
        /// Starts the refresh timer while the view is active; OnViewDeactivated stops it.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        protected override void OnViewDeactivated()
        {
            // Unlocks before _trolleyId is cleared at the end, since the unlock request reads it.
            UnlockTrolley();

            // Puts the shared label colour back to green so other views do not inherit a red or
            // orange state.
            Application.Current.Resources["AutoclaveQtyLabelColour"] = Brushes.SeaGreen;

            base.OnViewDeactivated();

            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);

            _trolleyId = Guid.Empty;
        }

        private void LockTrolley()
        {
            // Dispatched without a callback; the lock response is not inspected.
            DataService.DispatchRequest<LockAutoclaveTrolleyRequest, LockUnlockResponse>(
                  new LockAutoclaveTrolleyRequest { AutoclaveTrolleyId = _trolleyId }
            );
        }

        private void UnlockTrolley()
        {
            DataService.DispatchRequest<UnlockAutoclaveTrolleyRequest, LockUnlockResponse>(
                  new UnlockAutoclaveTrolleyRequest { AutoclaveTrolleyId = _trolleyId }
            );
        }

        #endregion

        /// <summary>
        /// Gets the interaction request raised when the quantity of the selected pack is edited.
        /// </summary>
        /// <value>The edit quantity interaction request.</value>
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        /// <summary>
        /// Gets the interaction request raised when the scanned code has been validated.
        /// </summary>
        /// <value>The scanned code validated interrequest.</value>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }


        #region Nested type: PackViewModel

        /// <summary>
        /// Wraps a PackTrackingAutoclaveDTO for display. Setters write straight through to the DTO,
        /// so SavePackForTrolley sees edits made through this wrapper. IsLastScan exists only on
        /// the wrapper.
        /// </summary>
        public class PackViewModel :
            NotificationObject
        {
            private readonly PackTrackingAutoclaveDTO _model;
            private bool _isLastScan;

            public PackViewModel(PackTrackingAutoclaveDTO model, bool isLastScan)
            {
                _model = model;
                this.IsLastScan = isLastScan;

                // temp id required for client side but not on server
                // for NTP's - used in deleting from db
                if (!model.IsTrackable && model.Id == model.PackId)
                    _model.Id = Guid.NewGuid();
            }

            public PackTrackingAutoclaveDTO Model
            {
                get
                {
                    return _model;
                }
            }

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
                get
                {
                    return _model.UserCode;
                }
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
                get
                {
                    return _model.GIAI;
                }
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

            public long QtyOfInstruments
            {
                get
                {
                    // Returns 0 when there is no model.
                    return _model?.QtyOfInstruments ?? 0;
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



            /// <summary>
            /// Determines whether the specified object is equal to this instance.
            /// </summary>
            /// <param name="obj">The object to compare with this instance.</param>
            /// <returns><c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.</returns>
            public override bool Equals(object obj)
            {
                // Equality follows the wrapped DTO, so Packs.Remove finds a row whose model equals
                // the given row's model.
                var pvm = obj as PackViewModel;
                return pvm != null && _model.Equals(pvm._model);
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
            public override int GetHashCode()
            {
                // Kept consistent with Equals by hashing the same wrapped DTO.
                return _model.GetHashCode();
            }
        }
        #endregion
    }
}
