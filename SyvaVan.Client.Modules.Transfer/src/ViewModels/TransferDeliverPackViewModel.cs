/*
 * Collects packs for delivery to the workstation's transfer point and saves them together as one
 * TransferReceiveDTO. A scanned or chosen code goes to DispatchGetTrolleyRequest. A good trolley,
 * or a delivery note reference, opens a popup whose reply event supplies a list of packs. Those
 * packs are then added one at a time through OnPackScanned, and each step waits for
 * PackScannedEvent before starting the next. Each pack passes a duplicate check and, when the
 * location setting is on, a transfer point level check before AddPack puts it in PacksToDeliver.
 * Popup replies arrive through EventAggregator: each handler subscribes before opening its view
 * and unsubscribes as soon as the reply comes.
 */
#region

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
using SyvaVan.Client.Modules.Transfer.Events;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

#endregion


namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Screen state for delivering scanned packs. With KeepAlive = false, Prism removes the view
    /// from its region once it is deactivated instead of keeping it for reuse.
    /// </summary>
    [Export(typeof (ITransferDeliverPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferDeliverPackViewModel : AddEditRecordViewModel<TransferReceiveDTO>,
                                                     ITransferDeliverPackViewModel
    {
        #region Fields

        private readonly ITransferDataService _transferDataService;
        private readonly ILookupsDataService _lookupsDataService;

        /// <summary>
        /// Full trolley list loaded by InitViewData. CheckTrolleyTransferPoint looks up trolley
        /// codes here.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _trolleyList;
        /// <summary>
        /// Sequence handed to the Select Trolley popup. The TrolleyList setter makes it the same
        /// sequence as _trolleyList.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _editedTrolleyList;
        private bool _allowTrolley;
        private string _operator;
        private string _scannedCode;
        private ScanPackTransferReceiveDTO _lastScanResult;
        /// <summary>
        /// Workstation read from the region context on navigation. It supplies TransferPointId for
        /// the trolley list request and for saving, and the level ids that
        /// CheckTransferPointValidation compares against.
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;
        /// <summary>
        /// Sum of the quantities in PacksToDeliver. Only UpdateTotalQuantity recomputes it and
        /// raises its change.
        /// </summary>
        private int _totalQuantity = 0;

        /// <summary>
        /// Warning acknowledged for the current trolley. It is cleared at the start of each trolley
        /// scan result and set when the warning popup replies.
        /// </summary>
        private TrolleyWarningDTO _trolleyWarningDTO;

        private readonly DelegateCommand _confirmDeliverCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _cancelDeliverCommand;
        private readonly DelegateCommand _addFromInvoiceCommand;
        private readonly DelegateCommand _findTrolleyCommand;

        private ObservableCollection<PackViewModel> _packsToDeliver;
        private string _receiveTypeLabel;
        /// <summary>
        /// Packs approved from the last trolley or delivery note popup. AddPacksFromTrolley and
        /// AddPackFromInvoice index into it using _numberToAdd.
        /// </summary>
        private List<ScanPackTransferReceiveDTO> _successfulPacks;
        /// <summary>
        /// How the pack being added arrived. It decides sounds, IsLastScan highlighting, and
        /// whether AddPack publishes PackScannedEvent. In this class it is assigned only Invoice or
        /// Trolley, just before a bulk import starts.
        /// </summary>
        private ScannedEntityTypeEnum _scanType;
        /// <summary>
        /// Countdown for a bulk import. It is set to the number of approved packs, then decremented
        /// before each step, so it also serves as the index of the next pack to add.
        /// </summary>
        private int _numberToAdd;
        /// <summary>
        /// Level and on/off switch for the location mismatch check, both read from settings in
        /// InitViewData.
        /// </summary>
        private TransferPointLevelEnum _validationLevel;
        private bool _checkLocation;

        /// <summary>
        /// Interaction requests raised here and exposed to the view through the SelectTrolley,
        /// ConfirmInteractionRequest and LargeNotificationView properties.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        private readonly InteractionRequest<Confirmation> _confirmInteractionRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        /// <summary>
        /// PackIds of trackable packs inserted by AddPack, cleared wherever PacksToDeliver is
        /// cleared. Duplicate checks read PacksToDeliver itself, not this list.
        /// </summary>
        private List<Guid> _addedPackIds = new List<Guid>();
        private bool _isScanFocused = false;

        #endregion

        #region Infrastructure

        /// <summary>
        /// MEF supplies the services. Each command is created once here, and only ConfirmDeliver
        /// has a CanExecute, tied to the list being non-empty.
        /// </summary>
        [ImportingConstructor]
        public TransferDeliverPackViewModel(

            ITransferDataService transferDataService,
            ILookupsDataService lookupsDataService,
            ISettingsService settingsService)
        {

            _transferDataService = transferDataService;
            _lookupsDataService = lookupsDataService;

            _confirmDeliverCommand = new DelegateCommand(DeliverPack, CanDeliverPack);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _cancelDeliverCommand = new DelegateCommand(CancelDeliver);
            _addFromInvoiceCommand = new DelegateCommand(AddFromInvoice);
            _findTrolleyCommand = new DelegateCommand(CallSelectTrolley);
            
            _packsToDeliver = new ObservableCollection<PackViewModel>();

            _selectTrolley = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            ScannedCodeValidated = new InteractionRequest<Notification>();
            _confirmInteractionRequest = new InteractionRequest<Confirmation>();

            _addedPackIds = new List<Guid>();

            // The colour converters are shared single instances, so each new view model sets its
            // settings service on them and replaces any earlier one.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #endregion

        #region ITransferDeliverPackViewModel Members

        /// <summary>
        /// Bound to the scan box's enter action. ScannedCode also runs it when the scan modifier
        /// reports auto-enter.
        /// </summary>
        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand CancelDeliverCommand
        {
            get { return _cancelDeliverCommand; }
        }

        public ICommand ConfirmDeliverCommand
        {
            get { return _confirmDeliverCommand; }
        }

        public ICommand AddFromInvoiceCommand
        {
            get { return _addFromInvoiceCommand; }
        }

        public ICommand FindTrolleyCommand
        {
            get { return _findTrolleyCommand; }
        }

        /// <summary>
        /// Set on navigation from the signed-in operator's full name.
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

        /// <summary>
        /// Heading text, "Deliver to " plus the transfer point name, set on navigation.
        /// </summary>
        public string ReceiveTypeLabel
        {
            get { return _receiveTypeLabel; }
            set
            {
                if (_receiveTypeLabel != value)
                {
                    _receiveTypeLabel = value;
                    RaisePropertyChanged(() => ReceiveTypeLabel);
                }
            }
        }

        /// <summary>
        /// Read-only; the view learns of changes through the notification raised by
        /// UpdateTotalQuantity.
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
                    // Every assigned value passes through the scan modifier first, so the stored
                    // code may differ from what was typed or scanned. When the modifier flags
                    // auto-enter, the scan runs at once without a separate enter.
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
        

        /// <summary>
        /// Result shown for the most recent scan, including failures and duplicates together with
        /// their Information text.
        /// </summary>
        public ScanPackTransferReceiveDTO LastScanResult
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
        /// Rows to deliver, newest first, because AddPack inserts at index 0.
        /// </summary>
        public ObservableCollection<PackViewModel> PacksToDeliver
        {
            get { return _packsToDeliver; }
        }

        //Scanning popup
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The code is stored without auto-enter, so only the scan below is sent.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        /// <summary>
        /// Set to true after each scan path ends so the view can put focus back on the scan box.
        /// The setter notifies only on a real change.
        /// </summary>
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

        #region Dispatch Request to Receive Pack

        /// <summary>
        /// Recomputes the total from scratch rather than tracking changes, so merged rows and
        /// cleared lists are reflected. Example: rows of 5 and 1 give 6, and an empty list gives 0.
        /// It also re-evaluates CanDeliverPack, because that depends on the row count.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var pack in PacksToDeliver)
            {
                _totalQuantity += pack.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);
            _confirmDeliverCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removes the highlight from every row so only the next single scan is marked. It runs on
        /// each trolley lookup reply and before each bulk import.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PacksToDeliver == null) return;

            foreach (var packViewModel in PacksToDeliver)
            {
                packViewModel.IsLastScan = false;
            }
        }

        /// <summary>
        /// Cancelling is never blocked, so the guard in CancelDeliver does not throw.
        /// </summary>
        private bool CanCancelDeliver()
        {
            return true;
        }

        private void CancelDeliver()
        {
            if (!CanCancelDeliver())
            {
                throw new InvalidOperationException();
            }

            // With rows present the user must confirm. Declining leaves the list untouched and
            // stays on the screen. An empty list goes back without asking.
            if (PacksToDeliver.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel Deliver", "Are you sure you wish to cancel the delivery of Items?", c =>
                {
                    if (c)
                    {
                        _addedPackIds.Clear();
                        PacksToDeliver.Clear();
                        GoBack();
                    }
                });

                return;
            }

            GoBack();
        }

        /// <summary>
        /// Delivery needs at least one row. UpdateTotalQuantity raises CanExecuteChanged so the
        /// button follows changes to the list.
        /// </summary>
        private bool CanDeliverPack()
        {
            if (PacksToDeliver.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void DeliverPack()
        {
            // Repeats the CanExecute rule because Execute can be called directly, bypassing the
            // button state.
            if (!CanDeliverPack())
            {
                throw new InvalidOperationException();
            }

            SaveReceivePack();
        }

        /// <summary>
        /// Rebuilds ReceivePackTracking from the current rows on every save, so rows removed
        /// earlier never stay in the model. It needs _transferWorkstation to be set. After Save
        /// returns, the rows are cleared and the total drops to 0, while the model keeps its own
        /// separate list.
        /// </summary>
        private void SaveReceivePack()
        {
            Model.ReceivePackTracking = new List<PackTrackingTransferReceiveDTO>();
            Model.ReceiveTransferPointId = _transferWorkstation.TransferPointId;

            foreach (var pack in PacksToDeliver)
            {
                Model.ReceivePackTracking.Add(pack.Pack);
            }

            Save();

            _addedPackIds.Clear();
            PacksToDeliver.Clear();
            UpdateTotalQuantity();
        }

        /// <summary>
        /// Sends whatever is in the scan box to the trolley lookup. Blank or whitespace-only text
        /// does nothing.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (!String.IsNullOrWhiteSpace(ScannedCode))
            {
                DispatchGetTrolleyRequest(ScannedCode);
            }
        }

        private void OnPackScanned(ScanPackTransferReceiveDTO result, bool multiImport = false)
        {
            // Warning and Success are handled the same way, Failure goes to FailScan, and any
            // other status is ignored.
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                case ScanStatusEnum.Success:
                    {
                        CheckForDuplicateScan(result, multiImport);

                        break;
                    }
                case ScanStatusEnum.Failure:
                    {
                        FailScan(result);

                        break;
                    }
            }
        }

        /// <summary>
        /// Matches on PackId only and ignores the lot, unlike AddPack's merge test, which also
        /// compares Lot.
        /// </summary>
        private bool AlreadyAddedPack(Guid packId)
        {
            if (PacksToDeliver != null && PacksToDeliver.Count > 0)
            {
                var existingItem = PacksToDeliver.FirstOrDefault(p => p.PackId == packId);
                if (existingItem != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only trackable packs are rejected here; non-trackable ones continue so AddPack can merge
        /// their quantities. A rejection turns the result into a Failure, clears the scan box, and
        /// publishes Guid.Empty on PackScannedEvent so a running bulk import moves on to its next
        /// pack.
        /// </summary>
        private void CheckForDuplicateScan(ScanPackTransferReceiveDTO result, bool multiImport = false)
        {
            if (result.Pack.IsTrackable)
            {
                if (AlreadyAddedPack(result.Pack.PackId))
                {
                    ScannedCode = string.Empty;
                    result.Status = ScanStatusEnum.Failure;
                    result.Information = "Already added to Receive list";

                    LastScanResult = result;
                    UpdateTotalQuantity();

                    HandleScanResults(result);

                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);

                    return;
                }
            }

            CheckTransferPointValidation(result, multiImport);
        }

        private void CheckTransferPointValidation(ScanPackTransferReceiveDTO result, bool multiImport)
        {
            //Check the destination of the Items
            string validationLevelName;

            // The location check runs only for single scans with the setting on. Bulk imports
            // (multiImport) go straight to AddPack.
            if (_checkLocation && !multiImport)
            {
                var canWorkWithPack = false;
                var showWarning = false;

                validationLevelName = "transfer point";
                
                // Each case compares the pack's id at the configured level with the workstation's.
                // Example at CostCentre: pack A with workstation B warns and names "cost centre",
                // while A with A passes quietly. If either side is null, canWorkWithPack stays
                // false, and levels without a case also leave it false.
                switch (_validationLevel)
                {
                    case TransferPointLevelEnum.CostCentre:
                        if (result.Pack.CostCentreId != null && _transferWorkstation.CostCentreId != null)
                        {
                            canWorkWithPack = true;
                            if (result.Pack.CostCentreId != _transferWorkstation.CostCentreId)
                            {
                                showWarning = true;
                                validationLevelName = "cost centre";
                            }
                        }
                        break;
                    case TransferPointLevelEnum.Level1:
                        if (result.Pack.Level1Id != null && _transferWorkstation.Level1Id != null)
                        {
                            canWorkWithPack = true;
                            if (result.Pack.Level1Id != _transferWorkstation.Level1Id)
                            {
                                showWarning = true;
                                validationLevelName = "level 1";
                            }
                        }
                        break;
                    case TransferPointLevelEnum.Level2:
                        if (result.Pack.Level2Id != null && _transferWorkstation.Level2Id != null)
                        {
                            canWorkWithPack = true;
                            if (result.Pack.Level2Id != _transferWorkstation.Level2Id)
                            {
                                showWarning = true;
                                validationLevelName = "level 2";
                            }
                        }
                        break;
                    case TransferPointLevelEnum.BudgetHolder:
                        if (result.Pack.BudgetHolderId != null && _transferWorkstation.BudgetHolderId != null)
                        {
                            canWorkWithPack = true;
                            if (result.Pack.BudgetHolderId != _transferWorkstation.BudgetHolderId)
                            {
                                showWarning = true;
                                validationLevelName = "budget holder";
                            }
                        }
                        break;
                }

                //Extra validation in case of no linked entity exists for the pack. 
                var isLocatorContainDefaultTransferPoint = (result.Pack.DefaultTransferPointId == _transferWorkstation.TransferPointId);
                // When no level comparison was possible, the pack passes only if its default
                // transfer point is this workstation's. Otherwise the warning keeps the initial
                // name "transfer point".
                if (!canWorkWithPack && !isLocatorContainDefaultTransferPoint)
                {
                    showWarning = true;
                }


                if (showWarning)
                {
                    // The failure sound plays before the question. Confirming adds the pack
                    // anyway. Declining marks it Failure with a reason and publishes Guid.Empty on
                    // PackScannedEvent.
                    SoundPlayerService.PlaySound("Failure.wav");

                    RaiseConfirmInteractionRequest("Deliver Item",
                        "This pack has a different " + validationLevelName + ", are you sure you would like to receive it?", c =>
                        {
                            if (c)
                            {
                                AddPack(result);
                            }
                            else
                            {
                                result.Status = ScanStatusEnum.Failure;
                                result.Information = "Pack has a different " + validationLevelName;

                                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);

                                HandleScanResults(result);
                            }
                        }
                        );

                    return;
                }

                AddPack(result);
            }
            else
            {
                AddPack(result);
            }
        }

        /// <summary>
        /// Sounds are limited to SingleItem so a bulk import does not play one per pack.
        /// EndScanProcess runs whatever the status.
        /// </summary>
        private void HandleScanResults(ScanPackTransferReceiveDTO result)
        {
            LastScanResult = result;

            if (_scanType == ScannedEntityTypeEnum.SingleItem)
            {
                if (result.Status == ScanStatusEnum.Failure)
                {
                    SoundPlayerService.PlaySound("Failure.wav");
                }
                else
                {
                    SoundPlayerService.PlaySound("Success.wav");
                }
            }

            EndScanProcess();
        }

        /// <summary>
        /// Tells the view the scan has finished through ScannedCodeValidated, then returns focus to
        /// the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void FailScan(ScanPackTransferReceiveDTO result)
        {
            // The popup is raised first and the result recorded second. EndScanProcess can
            // therefore run twice: once here, and again when the popup closes.
            OnFailedScan(result);
            HandleScanResults(result);
        }

        #region Fail Scan

        private void OnFailedScan(ScanPackTransferReceiveDTO result)
        {

            // Acts only when the pack scanning popup setting is on. The text is Information
            // followed by each notification on its own line; for example, Information plus two
            // notifications gives three lines. The pack's UniqueCode is shown as extra info when
            // present.
            if (SettingService.GetBooleanSetting(SettingEnum.CSSDClientPackScanningPopup))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var info = new StringBuilder(result.Information);

                if (result.Notifications != null && result.Notifications.Count > 0)
                {
                    foreach (var notification in result.Notifications)
                    {
                        info.AppendFormat("{0}{1}", Environment.NewLine, notification);
                    }
                }

                LargeNotificationData largeNotificationData = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = info.ToString()
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    largeNotificationData.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(largeNotificationData);
            }

        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // Closing the large popup ends the scan process, whatever button was used.
            _largeNotificationView.Raise(new Confirmation { Content = data }, confirmation => EndScanProcess());
        }

        #endregion

        /// <summary>
        /// Adds a pack to the PackList. 
        /// </summary>
        private void AddPack(ScanPackTransferReceiveDTO result)
        {
            // A quantity of 0 counts as 1, so a new row always adds to the total.
            if (result.Pack.Quantity == 0)
            {
                result.Pack.Quantity = 1;
            }

            //Set the Deliver Datetime based on the current time (in the transfer point regionally setting zone)
            result.Pack.DateTimeLoaded = GetCurrentDateAndTimeInRegion();

            // A lot from the scan overrides the pack's own lot. The lot then takes part in the row
            // matching below.
            if (result.ScannedLotNumber.HasValue)
            {
                result.Pack.LotNumber = result.ScannedLotNumber.Value;
            }

            // Clears the scan box through the setter so the view updates.
            ScannedCode = string.Empty;

            // Rows merge only when both PackId and Lot match. Example: a non-trackable row with
            // quantity 2, scanned again with quantity 3 in the same lot, becomes 5, while a
            // different lot makes a new row. A trackable match is marked Failure and not added.
            var existingItem = PacksToDeliver.FirstOrDefault(p => p.PackId == result.Pack.PackId && p.Lot == result.Pack.LotNumber);
            if (existingItem != null)
            {
                if (result.Pack.IsTrackable)
                {
                    result.Status = ScanStatusEnum.Failure;
                    result.Information = "Already added";
                }
                else
                {
                    existingItem.Quantity += result.Pack.Quantity;
                    // The merged row is highlighted only for single scans; bulk imports leave it
                    // unhighlighted.
                    existingItem.IsLastScan = (_scanType == ScannedEntityTypeEnum.SingleItem);
                }
            }
            else
            {
                // New rows go to the top of the list.
                PacksToDeliver.Insert(0, new PackViewModel(result, _scanType));
                if (result.Pack.IsTrackable)
                {
                    _addedPackIds.Add(result.Pack.PackId);
                }
            }

            // Single scans update the display now. Bulk imports publish PackScannedEvent instead,
            // which the active import handler uses to add the next pack, and the total is updated
            // once at the end.
            if (_scanType == ScannedEntityTypeEnum.SingleItem)
            {
                LastScanResult = result;
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
            else
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(result.Pack.Id);
            }

        }  

        /// <summary>
        /// Opens QuickScanView to ask for a delivery note reference. The reply comes back on
        /// QuickScanValueEvent to InvoiceSelected, so the subscription must exist before
        /// navigating.
        /// </summary>
        public void AddFromInvoice()
        {
            QuickScanDTO quick = new QuickScanDTO
                                     {
                                         UserPrompt = "Please enter the Delivery Note reference",
                                         ScanValue = string.Empty
                                     };

            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(InvoiceSelected);
            NavigateToView("PopupRegion", "QuickScanView", null, quick);
        }
        private void InvoiceSelected(QuickScanDTO dto)
        {

            // Unsubscribes first so each prompt is answered once. A null reply only restores
            // focus.
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(InvoiceSelected);

            if (dto == null)
            {
                IsScanFocused = true;
                return;
            }

            ShowDeliveryNoteContents(dto.ScanValue);
        }

        /// <summary>
        /// Passes the reference as the "Notes" query value and the workstation as navigation data.
        /// The confirmation view answers on DeliveryNoteSelectionEvent.
        /// </summary>
        private void ShowDeliveryNoteContents(string QuickText)
        {
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Subscribe(OnInvoiceResponse);

            var uriQuery = new UriQuery { { "Notes", QuickText } };


            NavigateToView("PopupRegion", "ConfirmDeliveryNoteReceiveView", uriQuery, _transferWorkstation);
        }

        /// <summary>
        /// Splits the offered packs into those to add and trackable ones already in the list, then
        /// shows a summary. Example: three packs, one trackable and already present, the others
        /// with quantities 1 and 4, gives "5 Items will be added." plus one failure line. The
        /// import starts only when the summary closes and at least one pack remains.
        /// </summary>
        private void OnInvoiceResponse(ScanPackTransferReceiveListDTO results)
        {
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Unsubscribe(OnInvoiceResponse);
            if (results == null)
            {
                IsScanFocused = true;
                return;
            }

            string info = string.Empty;
            bool addRemaining = true;

            List<PackBasicInfoDTO> fails = new List<PackBasicInfoDTO>();
            _successfulPacks = new List<ScanPackTransferReceiveDTO>();
            foreach (var pack in results.PacksToAdd)
            {
                if (pack.Pack.IsTrackable && AlreadyAddedPack(pack.Pack.PackId))
                {
                    var fail = new PackBasicInfoDTO
                    {
                        Comment = "Already Added to Deliver list",
                        UniqueCode = pack.Pack.UniqueCode,
                        Description = pack.Pack.Description
                    };

                    fails.Add(fail);
                }
                else
                {
                    _successfulPacks.Add(pack);
                }
            }

            if (_successfulPacks.Count == 0)
            {
                info += @"There are no Items to add.";
                addRemaining = false;
            }
            else
            {
                info += _successfulPacks.Sum(x => x.Pack.Quantity) + " Items will be added.";
            }

            if (fails.Any())
            {
                info += Environment.NewLine + Environment.NewLine;
                info += "The following failed validation checks:" + Environment.NewLine + Environment.NewLine;
                foreach (var fail in fails)
                {
                    info += fail.UniqueCode + " - " + fail.Description + ": " + fail.Comment + Environment.NewLine;
                }
            }

            RaiseNotificationRequest("Validation Results for " + results.ReferenceCode, info,
                                     () =>
                                     {
                                         if (addRemaining)
                                         {
                                             // The scan type is switched for the whole import
                                             // before the first pack is added, so AddPack
                                             // publishes instead of refreshing per pack.
                                             _scanType = ScannedEntityTypeEnum.Invoice;
                                             _numberToAdd = _successfulPacks.Count();
                                             ClearIsLastScanSetting();
                                             AddPackFromInvoice();
                                         }
                                         else
                                         {
                                             IsScanFocused = true;
                                         }
                                     });
        }

        /// <summary>
        /// Each step decrements first, then uses the counter as the index. Example with 3 packs:
        /// indexes 2, 1 and 0 are added, then -1 ends with one total update and a refocus. Because
        /// AddPack inserts at the top, the rows end up in the summary's order.
        /// </summary>
        private void AddPackFromInvoice()
        {
            _numberToAdd--;
            if (_numberToAdd >= 0)
            {
                // The handler is subscribed before OnPackScanned because the publish that advances
                // the chain can happen inside that call.
                EventAggregator.GetEvent<PackScannedEvent>().Subscribe(InvoicePackProcessed);
                OnPackScanned(_successfulPacks[_numberToAdd], true);
            }
            else
            {
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Unsubscribes before continuing, so each publish advances the import by exactly one pack.
        /// </summary>
        private void InvoicePackProcessed(Guid packId)
        {
            EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(InvoicePackProcessed);
            AddPackFromInvoice();
        }

        //Used by find trolley button
        private void CallSelectTrolley()
        {
            // The popup's Content returns the chosen trolley's Id. A cancel, or a confirmation
            // with no content, just refocuses the scan box.
            this._selectTrolley.Raise(new Confirmation
            {
                Title = "Select Despatch Trolley",
                Content = new SelectedTrolleyList { Trolleys = _editedTrolleyList }
            }, confirmation =>
            {
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    CheckTrolleyTransferPoint((Guid)confirmation.Content);
                }
                else
                {
                    IsScanFocused = true;
                }
            });

            return;
        }

        private void CheckTrolleyTransferPoint(Guid trolleyId)
        {
            // Turns the chosen Id into that trolley's UniqueCode from TrolleyList and sends it
            // through the same lookup as a scanned code.
            DispatchGetTrolleyRequest(TrolleyList.FirstOrDefault(x => x.Id == trolleyId).UniqueCode);
        }

        #region Dispatch Get Trolley Request

        /// <summary>
        /// Asks the server to resolve the code as a trolley for receiving. The reply clears row
        /// highlights and branches on the scan status.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
            if (!String.IsNullOrWhiteSpace(trolleyCode))
            {
                DataService.DispatchRequest<GetTrolleyForRecieveRequest, TrolleyScanResponse>(
                    new GetTrolleyForRecieveRequest {ScannedCode = trolleyCode},
                    response =>
                    {
                        ClearIsLastScanSetting();
                        OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                    });
            }
        }

        private void OnTrolleyScanned(ScanTrolleyResultDTO result, string trolleyCode)
        {
            // Cleared so a warning acknowledged for an earlier trolley does not carry over.
            _trolleyWarningDTO = null;

            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    {
                        OnSuccessfulTrolleyScan(result);

                        break;
                    }
                case ScanStatusEnum.Warning:
                    {
                        OnWarningTrolleyScan(result);

                        break;
                    }
                // Any status other than Success or Warning, including values not listed, is
                // treated as a failure.
                case ScanStatusEnum.Failure:
                default:
                    {
                        OnFailedTrolleyScan(result, trolleyCode);

                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a multi-line message from the base text, the server details when present, and the
        /// scanned code when not blank. Closing the message ends the scan process.
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string trolleyCode)
        {
            string content = "The scanning of the Trolley failed.";
            if (scanResult.Information != null)
            {
                content += "\nDetails: " + scanResult.Information;
            }

            if (!String.IsNullOrWhiteSpace(trolleyCode))
            {
                content += "\nScanned: " + trolleyCode;
            }

            SoundPlayerService.PlaySound("Failure.wav");
            RaiseNotificationRequest("Failed", content, () => EndScanProcess());
        }

        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            ShowTrolleyContents(scanResult.Trolley.Id);
        }

        private void ShowTrolleyContents(Guid trolleyId)
        {

            // Subscribes before navigating so the popup's reply on TransferReceiveTrolleyEvent is
            // caught. The trolley id goes as the "id" query value and the workstation as data.
            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Subscribe(OnTrolleyContentsResponse);

            var uriQuery = new UriQuery { { "id", trolleyId.ToString() } };


            NavigateToView("PopupRegion", "TransferReceivePackTrolleyView", uriQuery, _transferWorkstation);
        }

        /// <summary>
        /// Same split and summary as OnInvoiceResponse, titled with the trolley description.
        /// Approved packs are imported with scan type Trolley.
        /// </summary>
        private void OnTrolleyContentsResponse(ScanPackTransferReceiveTrolleyListDTO results)
        {
            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Unsubscribe(OnTrolleyContentsResponse);

            if (results == null)
            {
                IsScanFocused = true;
                return;
            }

            string info = string.Empty;
            bool addRemaining = true;

            List<PackBasicInfoDTO> fails = new List<PackBasicInfoDTO>();
            _successfulPacks = new List<ScanPackTransferReceiveDTO>();
            foreach (var pack in results.PacksToAdd)
            {
                if (pack.Pack.IsTrackable && AlreadyAddedPack(pack.Pack.PackId))
                {
                    var fail = new PackBasicInfoDTO
                    {
                        Comment = "Already Added to Deliver list",
                        UniqueCode = pack.Pack.UniqueCode,
                        Description = pack.Pack.Description
                    };

                    fails.Add(fail);
                }
                else
                {
                    _successfulPacks.Add(pack);
                }
            }

            if (_successfulPacks.Count == 0)
            {
                info += @"There are no Items to add.";
                addRemaining = false;
            }
            else
            {
                info += _successfulPacks.Sum(x => x.Pack.Quantity) + " Items will be added.";
            }

            if (fails.Any())
            {
                info += Environment.NewLine + Environment.NewLine;
                info += "The following failed validation checks:" + Environment.NewLine + Environment.NewLine;
                foreach (var fail in fails)
                {
                    info += fail.UniqueCode + " - " + fail.Description + ": " + fail.Comment + Environment.NewLine;
                }
            }

            RaiseNotificationRequest("Validation Results for " + results.Trolley.Description, info,
                                     () =>
                                     {
                                         if (addRemaining)
                                         {
                                             _scanType = ScannedEntityTypeEnum.Trolley;
                                             _numberToAdd = _successfulPacks.Count();
                                             ClearIsLastScanSetting();
                                             AddPacksFromTrolley();
                                         }
                                         else
                                         {
                                             IsScanFocused = true;
                                         }
                                     });
        }

        /// <summary>
        /// Mirrors AddPackFromInvoice: counts down through _successfulPacks one pack per
        /// PackScannedEvent, then updates the total and refocuses once.
        /// </summary>
        private void AddPacksFromTrolley()
        {
            _numberToAdd--;
            if (_numberToAdd >= 0)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Subscribe(TrolleyPackProcessed);
                OnPackScanned(_successfulPacks[_numberToAdd], true);
            }
            else
            {
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
        }

        private void TrolleyPackProcessed(Guid packId)
        {
            // Unsubscribes before continuing so one publish moves the import forward by one pack
            // only.
            EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(TrolleyPackProcessed);
            AddPacksFromTrolley();
        }

        #endregion

        #endregion

        #region TrolleyList

        /// <summary>
        /// Content for the Select Trolley popup, wrapping the trolleys it lists.
        /// </summary>
        public sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        public IEnumerable<TrolleyHeaderDTO> TrolleyList
        {
            get { return _trolleyList; }
            set
            {
                // Assigning also gives the popup the same sequence and records whether any trolley
                // exists. The value must not be null, because it is counted.
                if (_trolleyList != value)
                {
                    _trolleyList = value;
                    _editedTrolleyList = _trolleyList;
                    _allowTrolley = _editedTrolleyList.Count() > 0;
                    RaisePropertyChanged(() => TrolleyList);
                }
            }
        }

        #endregion

        #region Trolley Warnings

        /// <summary>
        /// A warning scan goes through the warning screen before the trolley contents are shown.
        /// </summary>
        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// Retrieves details of a specified TrolleyWarning.
        /// </summary>
        /// <param name="result"></param>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            // Requests warning details for this trolley, sending its id, its notifications and the
            // enumerated warning value. The reply opens the warning screen.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.SinglePatient,
                        Notifications = result.Notifications,
                        EntityType = TrackedEntityTypeEnum.TransferTrolley,
                        EntityId = result.Trolley.Id
                    }
                },
                response => RaiseTrolleyWarningScreen(response.Entity, result));
        }

        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            // Combines the trolley's identity with the warning details returned by the server into
            // the DTO the warning view shows.
            TrolleyWarningDTO tdto = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.Description,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType,
            };

            SoundPlayerService.PlaySound("Failure.wav");

            // Subscribes before navigating so the view's confirmation is caught. The DTO is set as
            // the popup region's context before the navigation request, so it is in place when the
            // view is shown.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrollleyWarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = tdto;
            RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        private void TrollleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            // A null reply stops here. Otherwise the acknowledgement is saved without waiting for
            // a reply, and the trolley contents open as for a successful scan. TrolleyId must have
            // a value.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrollleyWarningConfirmed);

            _trolleyWarningDTO = dto;

            if (dto != null)
            {
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(
                    new SaveTrolleyWarningRequest { Entity = dto });

                ShowTrolleyContents(dto.TrolleyId.Value);
            }
        }
        #endregion

        /// <summary>
        /// Raised by EndScanProcess with an empty Notification at the end of each scan path.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        public IInteractionRequest ConfirmInteractionRequest
        {
            get { return _confirmInteractionRequest; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        #region AddEditRecordViewModel<TransferReceiveDTO> Members

        /// <summary>
        /// Reads the location settings and loads the trolley list for the workstation's transfer
        /// point; the reply sets TrolleyList only on success. _transferWorkstation is assigned only
        /// in OnNavigatedToView, so navigation must have set it before this runs.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _addedPackIds = new List<Guid>();

            // Enum.Parse throws if the stored setting is not a TransferPointLevelEnum name.
            _validationLevel = (TransferPointLevelEnum)Enum.Parse(typeof(TransferPointLevelEnum), this.SettingService.GetStringSetting(SettingEnum.TransferPointLocationLevel));
            _checkLocation = this.SettingService.GetBooleanSetting(SettingEnum.TransferPointScanningCheckLocationMismatch);

            //Query database for a list of available trolleys
            DataService.DispatchRequest<GetAvailableTrolleyListForTransferReceiveRequest, TrolleyListResponse>(
                  new GetAvailableTrolleyListForTransferReceiveRequest { TransferPointId = _transferWorkstation.TransferPointId },
                  response =>
                  {
                      if (response.IsSuccess)
                      {
                          this.TrolleyList = response.Entities;
                      }
                  });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The workstation is read from the region context before the base navigation runs.
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();

            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;

            // Without a workstation, the label keeps its previous value.
            if (_transferWorkstation != null)
            {
                ReceiveTypeLabel = "Deliver to " + _transferWorkstation.TransferPointName;
            }

            // Resets the total to 0 without raising a change notification.
            _totalQuantity = 0;
            IsScanFocused = true;
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Add mode starts with an empty scan box and no last result shown.
            base.OnNavigateToViewForAdding();
            Title = "Deliver Items";

            ScannedCode = null;
            LastScanResult = null;
        }

        /// <summary>
        /// Only adding is supported; opening an existing record for editing throws.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Starts empty. SaveReceivePack fills in the packs and the transfer point at save time.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new TransferReceiveDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.TransferReceivePacks;
        }

        /// <summary>
        /// Sends the whole model and passes the saved entity from the response to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferReceiveDTO> onSaved)
        {
            DataService.DispatchRequest<SaveTransferDeliverRequest, TransferReceiveResponse>(
                new SaveTransferDeliverRequest { Entity = Model },
                response =>
                {
                    onSaved.Invoke(response.Entity);
                });
        }

        /// <summary>
        /// Row wrapper around one scan result. Its setters write straight into the result's Pack,
        /// which SaveReceivePack collects, so values edited in the grid are what get saved.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackTransferReceiveDTO _model;
            private bool _isLastScan;
            private ScannedEntityTypeEnum _scanType;

            public PackViewModel(ScanPackTransferReceiveDTO model, ScannedEntityTypeEnum scanType)
            {
                _model = model;

                // Gives the result a fresh Id when it has none, changing the DTO itself. Equals
                // and GetHashCode depend on this Id.
                if (_model.Id == Guid.Empty)
                {
                    _model.Id = Guid.NewGuid();
                }
                
                _scanType = scanType;

                // Only single scans start highlighted as the last scan.
                IsLastScan = scanType == ScannedEntityTypeEnum.SingleItem;
            }

            #region Properties

            public ScanPackTransferReceiveDTO Model
            {
                get { return _model; }
            }

            public PackTrackingTransferReceiveDTO Pack
            {
                get { return _model.Pack; }
            }

            public Guid Id
            {
                get { return _model.Id; }
            }

            public Guid PackId
            {
                get { return _model.Pack.PackId; }
            }

            public ScannedEntityTypeEnum ScanType
            {
                get { return _scanType; }
            }

            /// <summary>
            /// AddPack sets this from the current regional time before the row is created.
            /// </summary>
            public DateTime? DateTimeLoaded
            {
                get { return _model.Pack.DateTimeLoaded; }
                set
                {
                    if (_model.Pack.DateTimeLoaded != value)
                    {
                        _model.Pack.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string PackItemType
            {
                get { return _model.Pack.PackItemType; }
                set
                {
                    if (_model.Pack.PackItemType != value)
                    {
                        _model.Pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public string UniqueCode
            {
                get { return _model.Pack.UniqueCode; }
                set
                {
                    if (_model.Pack.UniqueCode != value)
                    {
                        _model.Pack.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string UserCode
            {
                get { return _model.Pack.UserCode; }
                set
                {
                    if (_model.Pack.UserCode != value)
                    {
                        _model.Pack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string Description
            {
                get { return _model.Pack.Description; }
                set
                {
                    if (_model.Pack.Description != value)
                    {
                        _model.Pack.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _model.Pack.GIAI; }
                set
                {
                    if (_model.Pack.GIAI != value)
                    {
                        _model.Pack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            /// <summary>
            /// AddPack writes this when merging, and UpdateTotalQuantity reads it. A change here
            /// does not update the total by itself.
            /// </summary>
            public int Quantity
            {
                get { return _model.Pack.Quantity; }
                set
                {
                    if (_model.Pack.Quantity != value)
                    {
                        _model.Pack.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public string DefaultTransferPoint
            {
                get { return _model.Pack.DefaultTransferPointName; }
                set
                {
                    if (_model.Pack.DefaultTransferPointName != value)
                    {
                        _model.Pack.DefaultTransferPointName = value;
                        RaisePropertyChanged(() => DefaultTransferPoint);
                    }
                }
            }

            public string TrolleyName
            {
                get { return _model.Pack.TrolleyName; }
                set
                {
                    if (_model.Pack.TrolleyName != value)
                    {
                        _model.Pack.TrolleyName = value;
                        RaisePropertyChanged(() => TrolleyName);
                    }
                }
            }

            /// <summary>
            /// Compared with the scanned pack's LotNumber in AddPack's merge test.
            /// </summary>
            public int Lot
            {
                get { return _model.Pack.LotNumber; }
                set
                {
                    if (_model.Pack.LotNumber != value)
                    {
                        _model.Pack.LotNumber = value;
                        RaisePropertyChanged(() => Lot);
                    }
                }
            }

            /// <summary>
            /// Highlight for the most recent single scan. ClearIsLastScanSetting resets it on every
            /// row.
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

            public bool IsTrackable
            {
                get { return _model.Pack.IsTrackable; }
            }

            #endregion

            #region Overrides
            
            /// <summary>
            /// Two rows are equal when both Id and lot match. GetHashCode uses Id alone, which
            /// still gives equal rows the same hash.
            /// </summary>
            public override bool Equals(object obj)
            {
                PackViewModel other = obj as PackViewModel;

                return (other != null
                        && this._model.Id.Equals(other._model.Id)
                        && this._model.Pack.LotNumber.Equals(other._model.Pack.LotNumber));
            }

            public override int GetHashCode()
            {
                return this._model.Id.GetHashCode();
            }
            #endregion
        }
    }
}
