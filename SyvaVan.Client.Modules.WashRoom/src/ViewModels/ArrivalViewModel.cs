/*
 * Drives the wash-area item arrival screen. A scanned pack code goes to the data service, and the
 * result is routed by its status. Passed packs go into PacksToArrive. Warnings open a warning
 * popup whose answer decides whether the pack is added. Failures are reported, optionally in a
 * large popup. Packs can also be added in bulk from a delivery-note reference or a trolley: the
 * server's list is confirmed in a popup, then fed one item at a time through the same single-scan
 * path, with PackScannedEvent marking the end of each item. The field _scanResult holds the scan
 * being handled across these asynchronous callbacks, and _isBulkAddPack decides whether
 * HandleScanResults finishes the scan or moves the bulk queue on. Confirming copies the listed
 * pack DTOs into Model.Packs and saves through the base class, whose request is built in
 * DispatchSaveRequest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Client.Infrastructure.ViewModels;
using WarningDTO = SyvaVan.Common.TransferObjects.Core.WarningDTO;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Modules.Washer.Events;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
	[Export(typeof(IArrivalViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class ArrivalViewModel : AddEditRecordViewModel<ArrivalProcessDTO>, IArrivalViewModel
	{
		#region Fields

        private bool _isScanFocused;
	    private string _scannedCode;
	    /// <summary>
	    /// True while a scan was started from a code lookup result; it is sent as IsLookupCode on
	    /// the next scan request and cleared when that request's response arrives.
	    /// </summary>
	    private bool _isLookupCode;
	    /// <summary>
	    /// Set by ScannedPackRequest when a request goes out, so SetSelectedScannedCode can tell
	    /// whether assigning ScannedCode already started a scan through auto-enter.
	    /// </summary>
	    private bool _isLookupScanSent;
        private PackViewModel _selectedPack;
        /// <summary>
        /// Last fully handled scan, exposed for display; unlike _scanResult it changes only in
        /// HandleScanResults and on navigation.
        /// </summary>
        private ScanPackWashAreaArrivalDTO _lastScanResult;
	    /// <summary>
	    /// Scan currently being processed. It is null between sending a scan request and its
	    /// response. The warning, add and result handlers read it after asynchronous round trips,
	    /// so they rely on it still holding the same scan.
	    /// </summary>
	    private ScanPackWashAreaArrivalDTO _scanResult;
	    /// <summary>
	    /// Cached sum of row quantities behind TotalQuantity.
	    /// </summary>
	    private int _totalQuantity;
	    /// <summary>
	    /// Trolleys available for washer return, loaded in InitViewData only when the transfer
	    /// module is licensed; used by the trolley picker and to map the picked ID back to a code.
	    /// </summary>
	    private IList<TrolleyHeaderDTO> _trolleyList;

	    private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _cancelArrivalCommand;
        private DelegateCommand _confirmArrivalCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _locatePackCommand;
        private DelegateCommand _addFromInvoiceCommand;
        private DelegateCommand _addFromTrolleyCommand;

        private ObservableCollection<PackViewModel> _packsToArrive;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;

        private readonly InteractionRequest<Confirmation> _selectTrolley;
        /// <summary>
        /// Shows the large scan-failure popup; its close callback ends the scan process.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        /// <summary>
        /// Queue of non-failed results waiting to be processed during a bulk add; items are taken
        /// from the front one at a time.
        /// </summary>
        private List<ScanPackWashAreaArrivalDTO> _bulkAddPacks;
        /// <summary>
        /// True while a bulk add is running. HandleScanResults then publishes PackScannedEvent to
        /// advance the queue instead of playing sounds and ending the scan.
        /// </summary>
        private bool _isBulkAddPack;

        #endregion

        #region Constructors

        /// <summary>
        /// Commands with a CanExecute delegate depend on the selection or the list contents. Their
        /// availability is refreshed explicitly through RaiseCanExecuteChanged in SelectedPack and
        /// UpdateTotalQuantity.
        /// </summary>
        [ImportingConstructor]
        public ArrivalViewModel(ISettingsService settingsService)
		{
            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _cancelArrivalCommand = new DelegateCommand(CancelArrival);
            _confirmArrivalCommand = new DelegateCommand(ConfirmArrival, CanConfirmArrival);
            _scanCommand = new DelegateCommand(ScannedPackRequest);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
	        _addFromInvoiceCommand = new DelegateCommand(AddFromInvoice);
	        _addFromTrolleyCommand = new DelegateCommand(AddFromTrolley);
            _packsToArrive = new ObservableCollection<PackViewModel>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _selectTrolley = new InteractionRequest<Confirmation>();
	        _largeNotificationView = new InteractionRequest<Confirmation>();

            // The colour converters are reached through static Instance properties, so each view
            // model created replaces the settings service they use.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
		}

		#endregion

		#region Properties

		#region Commands

		/// <summary>
		/// Executed by the view, and also directly from the ScannedCode setter on auto-enter and
		/// from SetSelectedScannedCode.
		/// </summary>
		public ICommand DoScan
		{
			get { return _scanCommand; }
		}

		public ICommand LocatePack
		{
			get { return _locatePackCommand; }
		}

        public ICommand EditQuantityCommand
        {
            get { return _editQuantityCommand; }
        }

        public ICommand RemovePackCommand
        {
            get { return _removePackCommand; }
        }

        public ICommand CancelArrivalCommand
        {
            get { return _cancelArrivalCommand; }
        }

	    public ICommand ConfirmArrivalCommand
	    {
            get { return _confirmArrivalCommand; }
        }

        public ICommand AddFromInvoiceCommand
        {
            get { return _addFromInvoiceCommand; }
        }

        public ICommand AddFromTrolleyCommand
        {
            get { return _addFromTrolleyCommand; }
        }
        #endregion

        #region Properties

	    /// <summary>
	    /// The add-from-invoice and add-from-trolley buttons depend on the same licence check.
	    /// </summary>
	    public bool IsAddFromInvoiceVisible
	    {
            get { return AuthorizationService.IsTransferModuleLicenced; }
        }

	    public bool IsAddFromTrolleyVisible
	    {
            get { return AuthorizationService.IsTransferModuleLicenced; }
        }

        public string Operator
        {
            get { return AuthorizationService.OperatorFullName; }
        }

        /// <summary>
        /// Cached value that changes only when UpdateTotalQuantity recalculates it or navigation
        /// resets it, not when a row's Quantity changes elsewhere.
        /// </summary>
        public int TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// The change check compares the raw incoming value, but the stored code is the modifier's
        /// output, so the property can hold a different string from the one assigned. When the
        /// modifier result asks for auto-enter, assigning a value starts a scan at once.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    ScanValueModifierResult result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackWashAreaArrivalDTO LastScanResult
        {
            get { return _lastScanResult; }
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
        /// Changing the selection re-evaluates whether the edit and remove commands are available.
        /// </summary>
        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (!ReferenceEquals(_selectedPack, value))
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);

                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// New packs are inserted at index 0, so the list is in reverse scan order.
        /// </summary>
        public ObservableCollection<PackViewModel> PacksToArrive
        {
            get { return _packsToArrive; }
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first makes the handler run once per subscription, even when the
            // result is null.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // A null result means nothing was chosen; only the scan focus is restored.
            if (result != null)
            {
                // The flag is set before ScannedCode is assigned, because the setter can
                // auto-execute DoScan. In that case no second scan is started here. The flag is
                // cleared again when the response arrives.
                _isLookupCode = true;
                _isLookupScanSent = false;
                ScannedCode = result.UniqueCode;
                if (!_isLookupScanSent)
                {
                    DoScan.Execute(null);
                }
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
        #endregion

        /// <summary>
        /// Recomputes the total from every row, e.g. rows with quantities 1, 3 and 2 give 6. It
        /// also refreshes ConfirmArrivalCommand, because the list may have gained or lost rows.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            _totalQuantity = PacksToArrive.Sum(pc => pc.Quantity);
            RaisePropertyChanged(() => TotalQuantity);
            _confirmArrivalCommand.RaiseCanExecuteChanged();
        }

	    /// <summary>
	    /// Clears the highlight on all rows before a new result is applied, so only a row created
	    /// by that result is marked; a scan that only raises an existing row's quantity leaves no
	    /// row marked.
	    /// </summary>
	    private void ClearIsLastScanSetting()
	    {
            if (PacksToArrive == null)
            {
                return;
            }

	        foreach (PackViewModel model in PacksToArrive)
	        {
	            model.IsLastScan = false;
	        }
	    }

		#region Command Methods

        /// <summary>
        /// Quantity is editable only for a selected non-trackable pack; trackable packs are listed
        /// once each, and a repeat scan is rejected in AddPack.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Pack.IsTrackable;
        }

        /// <summary>
        /// The guard keeps direct calls in line with the command's CanExecute. The popup receives
        /// the current quantity in Content and must put an int back there, since the confirmed
        /// result is cast to int before the total is refreshed.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            _editQuantityRequest.Raise(
                new Confirmation {Title = "Edit Quantity", Content = SelectedPack.Quantity},
                confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            SelectedPack.Quantity = (int) confirmation.Content;
                            UpdateTotalQuantity();
                            IsScanFocused = true;
                        }
                        else
                        {
                            IsScanFocused = true;
                        }
                    });
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// After confirmation the row is removed through ObservableCollection.Remove, which matches
        /// by PackViewModel.Equals, that is by equality of the wrapped pack DTOs.
        /// </summary>
        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
                "Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
                c =>
                    {
                        if (c)
                        {
                            PacksToArrive.Remove(SelectedPack);
                            UpdateTotalQuantity();
                            IsScanFocused = true;
                        }
                        else
                        {
                            IsScanFocused = true;
                        } 
                    });
        }

        /// <summary>
        /// Asks for confirmation only when packs are listed; with an empty list it leaves the view
        /// at once. Declining keeps the list and returns focus to the scan box.
        /// </summary>
        private void CancelArrival()
        {
            if (PacksToArrive.Any())
            {
                RaiseConfirmInteractionRequest(
                   "Cancel Arrivals",
                   "Are you sure you wish to cancel the delivery confirmation of Items?",
                   c =>
                   {
                       if (c)
                       {
                           GoBack();
                       }
                       else
                       {
                           IsScanFocused = true;
                       }

                   });
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// Confirming needs at least one listed pack; this is re-evaluated whenever
        /// UpdateTotalQuantity raises CanExecuteChanged.
        /// </summary>
        private bool CanConfirmArrival()
        {
            if (PacksToArrive.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the wrapped DTOs into the model in list order, newest first, then saves. Quantity
        /// edits are already in those DTOs, because PackViewModel writes straight through to them.
        /// </summary>
        private void ConfirmArrival()
        {
            if (!CanConfirmArrival())
            {
                throw new InvalidOperationException();
            }

            Model.Packs = PacksToArrive.Select(x => x.Pack).ToList();
            Save();
        }

        /// <summary>
        /// Sends the current ScannedCode to the server. Blank or whitespace codes are ignored,
        /// which also covers the empty string set after a successful scan.
        /// </summary>
        private void ScannedPackRequest()
		{
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                // _scanResult stays null until the response arrives and OnPackScanned sets it.
                _scanResult = null;
                // Lets SetSelectedScannedCode see that the auto-enter path already started a scan.
                _isLookupScanSent = true;

	            ScanRequestDTO request = new ScanRequestDTO
	                {
	                    ScannedCode = ScannedCode,
	                    IsLookupCode = _isLookupCode
	                };

	            // The IDs of trackable packs already in the list travel with the request.
	            if (PacksToArrive != null)
	            {
	                request.ExistingTrackablePackIds =
	                    PacksToArrive.Where(x => x.Pack.IsTrackable).Select(x => x.PackId).ToList();
	            }

				GetPackForWashAreaArrivalRequest arrivalRequest = new GetPackForWashAreaArrivalRequest
				    {
				        ScanRequest = request
				    };

	            // On response the lookup flag is reset, so only the scan that followed a lookup is
	            // sent as a lookup. The last-scan marks are then cleared, and the result is routed
	            // by status.
	            DataService.DispatchRequest<GetPackForWashAreaArrivalRequest, WashAreaArrivalScannedPackResponse>(
	                arrivalRequest,
	                response =>
	                {
	                    _isLookupCode = false;
	                    ClearIsLastScanSetting();
	                    OnPackScanned(response.ScanPackResult);
	                });
			}
        }

        /// <summary>
        /// Stores the result as the current scan and routes it: Passed adds it, Warning fetches
        /// warning details, Failed reports it. A status matching none of these cases is left as it
        /// is, and the scan process is not ended.
        /// </summary>
        private void OnPackScanned(ScanPackWashAreaArrivalDTO result)
        {
            _scanResult = result;

            switch (_scanResult.Status)
            {
                case ScanStatusEnum.Passed:
                    AddPack();
                    break;
                case ScanStatusEnum.Warning:
                    Warning();
                    break;
                case ScanStatusEnum.Failed:
                    FailScan();
                    break;
            }
        }

        /// <summary>
        /// Linear search by pack ID; an absent or empty list gives false.
        /// </summary>
        private bool IsAlreadyAddedPack(Guid id)
        {
            if (PacksToArrive != null && PacksToArrive.Any())
            {
                PackViewModel pvm = PacksToArrive.FirstOrDefault(p => p.PackId == id);
                if (pvm != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the warning text for the scan's enumerated warning value, then opens the
        /// warning popup. The callback reads _scanResult again, so it relies on the current scan
        /// being unchanged until the response arrives; in bulk mode the next item is not taken
        /// before this scan completes.
        /// </summary>
        private void Warning()
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)_scanResult.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Pack,
                        Notifications = _scanResult.Notifications
                    }
                },
                response => RaiseWarningScreen(response.Entity));
        }

        /// <summary>
        /// Copies the pack's identity fields onto the warning so the popup can show which item it
        /// concerns.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = _scanResult.Pack.Id;
            dto.PackCode = _scanResult.Pack.UniqueCode;
            dto.PackDescription = _scanResult.Pack.Description;
            dto.PackUserCode = _scanResult.Pack.UserCode;
            dto.PackGIAI = _scanResult.Pack.GIAI;
            dto.PackLot = _scanResult.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            // The handler is subscribed before navigation and unsubscribes itself, so it receives
            // the popup's single published answer. The region context is set before
            // RequestNavigate so that WarningView can read the DTO when it loads.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion".ToString(), "WarningView".ToString());
        }

        /// <summary>
        /// A null DTO means the warning was cancelled: the server's scan record is annotated, the
        /// scan is marked failed, and the result is finished as a failure. A non-null DTO means the
        /// operator accepted the warning, so the scan is treated as passed and added.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            if (dto == null)
            {
                UpdateScanResultDetails(
                    _scanResult.Id,
                    "Scan Failed in client: Warning cancelled");

                _scanResult.Status = ScanStatusEnum.Failed;
                // In bulk mode HandleScanResults below publishes the event that moves a running
                // bulk add past a cancelled warning, so it is published here only outside bulk mode.
                if (!_isBulkAddPack)
                {
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                }
                HandleScanResults();
            }
            else
            {
                _scanResult.Status = ScanStatusEnum.Passed;
                _scanResult.Information = "OK";
                AddPack();
            }
        }

        /// <summary>
        /// Shows the optional failure popup, then finishes the result. When the popup is shown
        /// outside bulk mode, EndScanProcess runs at the end of HandleScanResults and again when
        /// the popup closes, so focus returns to the scan box after the popup.
        /// </summary>
        private void FailScan()
        {
            OnFailedScan();
            HandleScanResults();
        }

        /// <summary>
        /// Acts only when the ShowScanFailurePopUp setting is on; the pack's unique code is added
        /// as extra text when the result carries one.
        /// </summary>
        private void OnFailedScan()
        {
            if (SettingService.GetBooleanSetting(SettingEnum.ShowScanFailurePopUp))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var notification = new LargeNotificationData { Title = "SCAN FAILED", Content = _scanResult.Information };

                if (_scanResult.Pack != null && _scanResult.Pack.UniqueCode != null)
                {
                    notification.AdditionalInfo = _scanResult.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(notification);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(
                new Confirmation {Content = data},
                confirmation =>
                {
                    EndScanProcess();
                });
        }

        /// <summary>
        /// Finishes one scan. In bulk mode it only publishes PackScannedEvent, which
        /// BulkPackAddProcessed turns into the next queue item; the run then updates the total once
        /// at the end, without sounds. Otherwise it plays a failure or success sound. After a
        /// success the scan box is emptied and the total refreshed, while a failed code stays in
        /// the box.
        /// </summary>
        private void HandleScanResults()
        {
            LastScanResult = _scanResult;

            if (_isBulkAddPack)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
            }
            else
            {
                if (_scanResult.Status == ScanStatusEnum.Failed)
                {
                    SoundPlayerService.PlaySound("Failure.wav");
                }
                else
                {
                    SoundPlayerService.PlaySound("Success.wav");
                    // The empty string passes through the ScannedCode setter and its modifier;
                    // even if that triggers auto-enter, ScannedPackRequest ignores a blank code.
                    ScannedCode = string.Empty;
                    UpdateTotalQuantity();
                }

                EndScanProcess();
            }
        }

        /// <summary>
        /// Sends extra text for a stored scan record and ignores the response. Null or empty scan
        /// IDs are skipped, since there is no record to update.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId != null && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response => { });
            }
        }

        /// <summary>
        /// Adds the current scan to the list or merges it into an existing row, and a quantity of 0
        /// counts as 1. If the pack is already listed, a trackable pack fails and the reason is
        /// recorded on the server, while a non-trackable pack adds to its row, e.g. a row of 3 plus
        /// a scan of 2 gives 5. An unlisted pack becomes a new row at the top, marked as the last
        /// scan and showing its last return location. All branches finish through
        /// HandleScanResults.
        /// </summary>
        private void AddPack()
        {
            if (_scanResult.Pack.Quantity == 0)
            {
                _scanResult.Pack.Quantity = 1;
            }

            PackViewModel model = PacksToArrive.FirstOrDefault(p => p.PackId == _scanResult.Pack.Id);
            if(model != null)
            {
                if (_scanResult.Pack.IsTrackable)
                {
                    _scanResult.Status = ScanStatusEnum.Failed;
                    _scanResult.Information = "Already added to Arrivals list";

                    UpdateScanResultDetails(_scanResult.Id, "Scan Failed in client: " + _scanResult.Information);


                }
                else
                {
                    model.Quantity += _scanResult.Pack.Quantity;
                }
            }
            else
            {
                var pack = new PackViewModel(_scanResult.Pack, _scanResult.Pack.LastReturnLocationName, true);
                PacksToArrive.Insert(0, pack);
            }

            HandleScanResults();
        }

        /// <summary>
        /// Signals the view through ScannedCodeValidated that the scan is over, and returns focus
        /// to the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        #endregion

        #region Add From Invoice
        /// <summary>
        /// Opens the quick-scan popup for a delivery note reference; InvoiceSelected receives the
        /// answer through QuickScanValueEvent and unsubscribes itself.
        /// </summary>
        public void AddFromInvoice()
	    {
            var dto = new QuickScanDTO
                {
                    UserPrompt = "Please enter the Delivery Note reference",
                    ScanValue = string.Empty
                };
            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(InvoiceSelected);
            NavigateToView("PopupRegion", "QuickScanView", null, dto);

	    }

        /// <summary>
        /// A null DTO means the popup was cancelled, and only focus is restored. Otherwise the
        /// packs for the entered reference are fetched; a failed response shows the server's reason
        /// and adds nothing.
        /// </summary>
        private void InvoiceSelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(InvoiceSelected);

            if (dto != null)
            {
                DataService.DispatchRequest<GetPacksForWashAreaArrivalByInvoiceRequest,WashAreaArrivalBulkPackAddResponse>(
                   new GetPacksForWashAreaArrivalByInvoiceRequest
                       {
                           ReferenceCode = dto.ScanValue
                       },
                   response =>
                   {
                       if (response.IsSuccess)
                       {
                           OnBulkPackResponse(response.Results);
                       }
                       else
                       {
                           RaiseNotificationRequest(
                               "Reference Check Failed",
                               response.FailureReason);
                       }

                   });
            }
            else
            {
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Shared end of the invoice and trolley paths. Trackable packs already in the list are
        /// marked failed before the confirmation popup opens, so the popup shows them as failed and
        /// OnBulkAddConfirmPacks later drops them. The comparison is made only against the current
        /// list.
        /// </summary>
        private void OnBulkPackResponse(WashAreaArrivalBulkPackAddResultDTO results)
        {
            foreach (ScanPackWashAreaArrivalDTO scanResult in results.PacksWithScanStatus)
            {
                if (scanResult.Pack.IsTrackable)
                {
                    if (IsAlreadyAddedPack(scanResult.Pack.Id))
                    {
                        scanResult.Status = ScanStatusEnum.Failed;
                        scanResult.Information = "Item already added to Arrivals list";
                    }
                }
            }
            
            EventAggregator.GetEvent<ArrivalConfirmPacksEvent>().Subscribe(OnBulkAddConfirmPacks);
            NavigateToView("PopupRegion", "ArrivalConfirmPacksView", null, results);
        }
        
		/// <summary>
		/// Receives the confirmed result set from the popup; null means it was dismissed, and
		/// nothing is added.
		/// </summary>
		private void OnBulkAddConfirmPacks(WashAreaArrivalBulkPackAddResultDTO results)
		{
			EventAggregator.GetEvent<ArrivalConfirmPacksEvent>().Unsubscribe(OnBulkAddConfirmPacks);

			if (results == null)
			{
				return;
			}

			// Failed entries, including those marked in OnBulkPackResponse, are left out of the
			// queue.
			_bulkAddPacks = new List<ScanPackWashAreaArrivalDTO>();

			_bulkAddPacks.AddRange(
				results.PacksWithScanStatus.Where(x => x.Status != ScanStatusEnum.Failed).ToList());

			ClearIsLastScanSetting();

			// The subscription and the flag are set before the first item is processed.
			// HandleScanResults for that item already publishes PackScannedEvent, and it does so
			// only when the bulk flag is set.
			EventAggregator.GetEvent<PackScannedEvent>().Subscribe(BulkPackAddProcessed);

			_isBulkAddPack = true;

			AddNextPackFromBulkProcess();
		}

        /// <summary>
        /// Takes the front item off the queue and sends it down the single-scan path; Passed and
        /// Warning are the statuses handled here. A warning item waits for its popup, and both
        /// accepting and cancelling end in HandleScanResults, whose published event brings control
        /// back here. E.g. a queue of passed, warning, passed adds the first, waits on the warning
        /// popup, then adds the third. An empty queue ends the run: the subscription and flag are
        /// cleared, the total is refreshed once, and the scan process ends.
        /// </summary>
        private void AddNextPackFromBulkProcess()
        {
            //if bulk packs remain, process the next one
            //else end the scan process
            if (_bulkAddPacks.Any())
            {
                _scanResult = _bulkAddPacks.First();

                _bulkAddPacks.Remove(_scanResult);

                switch (_scanResult.Status)
                {
                    case ScanStatusEnum.Warning:
                        Warning();
                        break;

                    case ScanStatusEnum.Passed:
                        AddPack();
                        break;
                }
            }
            else
            {
                EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(BulkPackAddProcessed);
                _isBulkAddPack = false;
                
                UpdateTotalQuantity();
            
                EndScanProcess();
            }
        }

        /// <summary>
        /// The pack ID published with the event is not used; any publication moves on to the next
        /// item.
        /// </summary>
        private void BulkPackAddProcessed(Guid packId)
        {
            AddNextPackFromBulkProcess();
        }
        #endregion

        #region Add From Trolley

        /// <summary>
        /// Opens a quick-scan popup that accepts a trolley barcode or, through its button, a choice
        /// from the trolley list.
        /// </summary>
        public void AddFromTrolley()
        {
            var dto = new QuickScanDTO
            {
                UserPrompt = "Please scan the Trolley barcode",
                ScanValue = string.Empty,
                ButtonText = "Select Despatch Trolley"
            };
            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(ScanTrolleySelected);
            NavigateToView("PopupRegion", "QuickScanWithButtonView", null, dto);
        }

        /// <summary>
        /// Null means cancelled and only refocuses. The button flag selects the list; otherwise the
        /// typed or scanned code is looked up.
        /// </summary>
        private void ScanTrolleySelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(ScanTrolleySelected);

            if (dto != null)
            {
                if (dto.ButtonSelected)
                {
                    SelectTrolleyFromList();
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
        /// Shows _trolleyList in a picker. A confirmed choice returns the trolley ID in Content,
        /// which is mapped back to its unique code and sent through the same lookup as a scanned
        /// code. A declined picker or empty content does nothing further.
        /// </summary>
        private void SelectTrolleyFromList()
        {
            _selectTrolley.Raise(
               new Confirmation
               {
                   Title = "Select Trolley",
                   Content = new SelectedTrolleyList
                   {
                       Trolleys = _trolleyList
                   }
               },
               confirmation =>
               {
                   if (confirmation.Confirmed)
                   {
                       if (confirmation.Content != null)
                       {
                           var selectedTrolleyId = (Guid)confirmation.Content;

                           DispatchGetTrolleyRequest(
                               _trolleyList.FirstOrDefault(x => x.Id == selectedTrolleyId).UniqueCode);
                       }
                   }
               });
        }

        /// <summary>
        /// Blank codes are ignored. The code is passed on with the result so that a failure message
        /// can show what was scanned.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                DataService.DispatchRequest<GetTrolleyForWasherReturnRequest, TrolleyScanResponse>(
                    new GetTrolleyForWasherReturnRequest
                    {
                        ScannedCode = trolleyCode
                    },
                    response =>
                    {
                        ClearIsLastScanSetting();
                        OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                    });
            }
        }
        
        /// <summary>
        /// Unlike the pack path, any status other than Passed or Warning is handled as a failure.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result, string trolleyCode)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Passed:
                    OnSuccessfulTrolleyScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    OnWarningTrolleyScan(result);
                    break;
                case ScanStatusEnum.Failed:
                default:
                    OnFailedTrolleyScan(result, trolleyCode);
                    break;
            }
        }
        
        /// <summary>
        /// Builds a multi-line message. E.g. a failure with information "Not found" for code TR-01
        /// gives the header line, then "Details: Not found", then "Scanned: TR-01", each on its own
        /// line.
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string trolleyCode)
        {
            var failureDetails = new StringBuilder("The scanning of the Trolley failed.");

            if (scanResult.Information != null)
            {
                failureDetails.AppendFormat("{0}Details: {1}", Environment.NewLine, scanResult.Information);
            }

            if (!string.IsNullOrWhiteSpace(trolleyCode))
            {
                failureDetails.AppendFormat("{0}Scanned: {1}", Environment.NewLine, trolleyCode);
            }
            
            SoundPlayerService.PlaySound("Failure.wav");
            RaiseNotificationRequest("Failed", failureDetails.ToString());
        }

        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            ShowTrolleyContents(scanResult.Trolley.Id);
        }

        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// The warning filter names the trolley as the tracked entity; when the scan gives no
        /// warning type, Pack is used as the enumerated type.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = result.EnumeratedWarningType ?? EnumeratedTypeEnum.Pack,
                        Notifications = result.Notifications,
                        EntityType = TrackedEntityTypeEnum.Trolley,
                        EntityId = result.Trolley.Id
                    }
                },
                response => RaiseTrolleyWarningScreen(response.Entity, result));
        }

        /// <summary>
        /// Combines the trolley's identity with the looked-up warning text. When the looked-up
        /// enumerated value is 0, the scan's own notifications are carried over instead.
        /// </summary>
        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            var warning = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.Description,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType
            };

            if (warning.EnumeratedValue == 0)
            {
                warning.Notifications = result.Notifications;
            }

            SoundPlayerService.PlaySound("Failure.wav");

            // Same subscribe, set-context, navigate order as RaiseWarningScreen, here for the
            // trolley warning view.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrolleyWarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = warning;
            RegionManager.RequestNavigate("PopupRegion".ToString(), "TrolleyWarningView".ToString());
        }

        /// <summary>
        /// Null means the warning was dismissed, and the trolley is not opened. An accepted warning
        /// is saved without waiting for a response, and the trolley's packs are then fetched.
        /// </summary>
        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrolleyWarningConfirmed);

            if (dto != null)
            {
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(
                    new SaveTrolleyWarningRequest { Entity = dto });

                ShowTrolleyContents(dto.TrolleyId.Value);
            }
        }

        /// <summary>
        /// Fetches the packs on a trolley and hands them to the shared bulk path; Type and
        /// ReferenceLabel are set so the confirmation view labels the result set as coming from a
        /// trolley.
        /// </summary>
        private void ShowTrolleyContents(Guid trolleyId)
        {
            DataService.DispatchRequest<GetPacksForWashAreaArrivalByTrolleyRequest, WashAreaArrivalBulkPackAddResponse>(
                new GetPacksForWashAreaArrivalByTrolleyRequest
                {
                    TrolleyId = trolleyId
                },
                response =>
                {
                    if (response.IsSuccess)
                    {
                        response.Results.Type = "Trolley";
                        response.Results.ReferenceLabel = "Issue Note Reference";

                        OnBulkPackResponse(response.Results);
                    }
                    else
                    {
                        RaiseNotificationRequest(
                            "Trolley Reference Check Failed",
                            response.FailureReason);
                    }

                });
        }

        #endregion

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Loads the available trolleys during view setup, only when the transfer module is
        /// licensed; a failed response leaves _trolleyList as it was.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            if (IsAddFromTrolleyVisible)
            {
                DataService.DispatchRequest<GetAvailableTrolleyListForWasherReturnRequest, TrolleyListResponse>(
                    new GetAvailableTrolleyListForWasherReturnRequest(),
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            _trolleyList = response.Entities;
                        }
                    });
            }
        }

        /// <summary>
        /// Resets the per-visit state before the base navigation runs, so each visit starts with an
        /// empty list, a zero total and no bulk run in progress.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _totalQuantity = 0;
            _isBulkAddPack = false;
            _packsToArrive = new ObservableCollection<PackViewModel>();
            IsScanFocused = true;
            ScannedCode = null;
	        LastScanResult = null;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            CreateDefaultModel();

            this.Title = "Item Arrivals (pre-return)";
        }

        /// <summary>
        /// No existing record is loaded for editing; the callback is invoked at once.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            callback.Invoke();
        }

        protected override void CreateDefaultModel()
        {
            Model = new ArrivalProcessDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.ItemArrivalsWashRoomMove;
        }

        /// <summary>
        /// Sends the whole model with its pack list; onSaved is called with null whatever the
        /// response holds.
        /// </summary>
        protected override void DispatchSaveRequest(Action<ArrivalProcessDTO> onSaved)
        {
            DataService.DispatchRequest<SaveWashAreaArrivalProcessRequest, WashAreaArrivalProcessResponse>(
                      new SaveWashAreaArrivalProcessRequest { Entity = Model },
                      response => onSaved(null));
        }

        /// <summary>
        /// The refresh timer runs only while this view is active and is stopped on deactivation.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.RefreshTimerStart);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.RefreshTimerStop);
        }
        #endregion

        #region Public Properties

	    /// <summary>
	    /// Raised by EndScanProcess, which runs after a non-bulk scan result, at the end of a bulk
	    /// run and when the failure popup closes.
	    /// </summary>
	    public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

	    public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        #endregion
        #region Classes
        /// <summary>
        /// Row wrapper around a pack DTO. Setters write straight into the DTO, so changes such as
        /// an edited quantity are what ConfirmArrival later copies into the model. Equality and
        /// hash code come from the DTO, which RemovePack depends on.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingWashAreaArrivalDTO _pack;
            private readonly string _returnedFromTransferPoint;
            private DateTime _dateTimeScanned;
            private bool _isLastScan;

            public PackViewModel(PackTrackingWashAreaArrivalDTO pack, string returnedFromTransferPoint, bool isLastScan)
            {
                _pack = pack;
                // Time the row was created; merging later scans into the row does not change it.
                _dateTimeScanned = DateTime.Now;
                // For rows created by AddPack, this is the pack's last return location name.
                _returnedFromTransferPoint = returnedFromTransferPoint;
                IsLastScan = isLastScan;
            }

            public PackTrackingWashAreaArrivalDTO Pack
            {
                get { return _pack; }
            }

            public string PackItemType
            {
                get { return _pack.PackItemType; }
                set
                {
                    if (_pack.PackItemType != value)
                    {
                        _pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UserCode
            {
                get { return _pack.UserCode; }
                set
                {
                    if (_pack.UserCode != value)
                    {
                        _pack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get { return _pack.UniqueCode; }
                set
                {
                    if (_pack.UniqueCode != value)
                    {
                        _pack.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string Description
            {
                get { return _pack.Description; }
                set
                {
                    if (_pack.Description != value)
                    {
                        _pack.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _pack.GIAI; }
                set
                {
                    if (_pack.GIAI != value)
                    {
                        _pack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            public int Quantity
            {
                get { return _pack.Quantity; }
                set
                {
                    if (_pack.Quantity != value)
                    {
                        _pack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _dateTimeScanned; }
            }

            public string ReturnedFromTransferPoint
            {
                get { return _returnedFromTransferPoint; }
            }

            public string Trolley
            {
                get { return _pack.TrolleyName; }
            }

            public PackPriorityEnum CurrentPriority
            {
                get { return _pack.CurrentPriority; }
            }

            public Guid PackId
            {
                get { return _pack.Id; }
                set
                {
                    if (_pack.Id != value)
                    {
                        _pack.Id = value;
                        RaisePropertyChanged(() => PackId);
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

            /// <summary>
            /// Two rows are equal when their wrapped DTOs are equal; GetHashCode uses the same DTO,
            /// so the two stay consistent.
            /// </summary>
            public override bool Equals(object obj)
            {
                var item = obj as PackViewModel;
                return (item != null && _pack.Equals(item._pack));
            }

            public override int GetHashCode()
            {
                return _pack.GetHashCode();
            }
        }

	    /// <summary>
	    /// Content passed to the trolley picker raised by SelectTrolleyFromList.
	    /// </summary>
	    public sealed class SelectedTrolleyList
	    {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
	    }
        #endregion
    }
}
