/*
 * Builds a list of packs to send onwards from this workstation to a chosen transfer point, then
 * saves it as one transfer and offers to print it. Packs can come from a barcode typed or scanned
 * into ScannedCode, from the pack lookup popup, or from the contents of a delivery note. Each
 * result from the server goes through the same path: OnPackScanned sends it by status to FailScan,
 * to a warning popup that must be confirmed, or to AddPack, which merges it into the list or
 * inserts it. Popups reply through the event aggregator, and each handler unsubscribes on its
 * first reply, so it must be subscribed again before every navigation. Delivery note imports run
 * one pack at a time, with PackScannedEvent driving a countdown over _successfulPacks while
 * _addingFromInvoice is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Events;
using SyvaVan.Client.Modules.Transfer.Interactivity;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Exported for MEF under its interface. KeepAlive = false tells Prism not to keep the view
    /// alive in its region after it is navigated away from, so each visit gets a fresh instance.
    /// </summary>
    [Export(typeof(ITransferTransferPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferTransferPackViewModel
        : AddEditRecordViewModel<TransferTransferDTO>, ITransferTransferPackViewModel
    {
        private readonly ITransferDataService _transferDataService;

        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Set only by SetSelectedScannedCode and copied into the next ScanRequestDTO, so the
        /// server treats the code as a lookup pick rather than a barcode. The response callback in
        /// DispatchGetPackRequest sets it back to false.
        /// </summary>
        private bool _isLookupCode;
        private PackViewModel _selectedPack;
        private ScanPackTransferTransferDTO _lastScanResult;
        /// <summary>
        /// Read from the region context on navigation. It supplies the sending transfer point on
        /// save and the print settings used in OnSaved, and it is passed as context to the delivery
        /// note popup.
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;
        /// <summary>
        /// The destination transfer point. OnNavigateToViewForEditing fills it from the navigation
        /// id, and TransferPack copies it into the model.
        /// </summary>
        private Guid _selectedTransferPointId;
        private string _selectedTransferPointName;
        /// <summary>
        /// Sum of the Quantity of every row in PacksToTransfer. Only UpdateTotalQuantity recomputes
        /// it, so any change to rows or quantities must be followed by a call to that method.
        /// </summary>
        private int _totalQuantity;
        /// <summary>
        /// Taken from the "RequestedBy" navigation parameter and stored on the model at save.
        /// </summary>
        private string _requestor;

        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _confirmTransferCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private DelegateCommand _cancelTransferCommand;
        private DelegateCommand _addFromInvoiceCommand;

        private ObservableCollection<PackViewModel> _packsToTransfer;
        private string _receiveTypeLabel;

        [Import]
        public ITransferPrintService TransferPrintService { get; set; }
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        /// <summary>
        /// PackIds of the trackable packs that were inserted as new rows. Cleared and removed in
        /// step with PacksToTransfer, and handed to the lookup popup as AddedPackIds.
        /// </summary>
        private List<Guid> _addedPackIds;
        private bool _isScanFocused;
        /// <summary>
        /// Delivery note packs that passed the client duplicate check. AddPackFromInvoice reads it
        /// by index from the last entry back to the first.
        /// </summary>
        private List<ScanPackTransferTransferDTO> _successfulPacks;
        /// <summary>
        /// True while a delivery note import is running. During that time AddPack and the failure
        /// paths publish PackScannedEvent to move the import on, instead of finishing the scan UI
        /// for each pack.
        /// </summary>
        private bool _addingFromInvoice;
        /// <summary>
        /// Countdown used by AddPackFromInvoice. It is decremented before use, so it starts at the
        /// number of packs and ends at -1.
        /// </summary>
        private int _numberToAdd;
        /// <summary>
        /// Set back to true after each scan, popup or cancel so the view can return keyboard focus
        /// to the scan box.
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
        /// <summary>
        /// Edit, remove and confirm are created with CanExecute checks. Their availability depends
        /// on SelectedPack and on the list count, so the code raises CanExecuteChanged whenever
        /// either of those changes.
        /// </summary>
        [ImportingConstructor]
        public TransferTransferPackViewModel(ITransferDataService transferDataService, ISettingsService settingsService)
        {
            _transferDataService = transferDataService;

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _confirmTransferCommand = new DelegateCommand(TransferPack, CanTransferPack);
            // The scan command has no CanExecute check. DispatchGetPackRequest does nothing itself
            // when the code is blank.
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _cancelTransferCommand = new DelegateCommand(CancelTransfer);
            _addFromInvoiceCommand = new DelegateCommand(AddFromInvoice);

            _packsToTransfer = new ObservableCollection<PackViewModel>();

            _editQuantityRequest = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            _addedPackIds = new List<Guid>();

            // The colour converters are shared static instances, so every binding that uses them
            // gets the settings service passed in here.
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

        public ICommand ConfirmTransferCommand
        {
            get { return _confirmTransferCommand; }
        }

        public ICommand AddFromInvoiceCommand
        {
            get { return _addFromInvoiceCommand; }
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
        /// Read-only for the view. It changes only through UpdateTotalQuantity, which also raises
        /// the change notification.
        /// </summary>
        public int TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// The incoming value is compared against the stored code before the modifier runs, and the
        /// modified code is what gets stored. If the modifier flags auto-enter, the scan starts at
        /// once, as if the user had pressed enter.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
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

        public ScanPackTransferTransferDTO LastScanResult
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
        /// Edit and remove depend on the selection, so their CanExecute is refreshed every time it
        /// changes.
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

        public ObservableCollection<PackViewModel> PacksToTransfer
        {
            get { return _packsToTransfer; }
        }

        /// <summary>
        /// Handles the reply from the lookup popup. It unsubscribes first so only this one reply is
        /// handled. A null result means the popup closed without a pick, and then only focus is
        /// restored.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // Marks the next request as a lookup code and not a barcode scan. The flag is
                // reset when the response arrives. The code is stored without auto-enter, so only
                // the scan below is sent.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }
            IsScanFocused = true;
        }        

        /// <summary>
        /// Recounts from the rows instead of adjusting a running total, so merges, edits and
        /// removals all give the right figure. For example, rows with quantities 3, 1 and 2 give 6.
        /// Confirm is refreshed too, because a transfer needs at least one row.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var item in PacksToTransfer)
            {
                _totalQuantity += item.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);

            _confirmTransferCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears the last-scan highlight on every row. AddPack then marks only the row that was
        /// just inserted or merged.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (PacksToTransfer == null)
            {
                return;
            }

            foreach (var item in PacksToTransfer)
            {
                item.IsLastScan = false;
            }
        }

        /// <summary>
        /// Subscribes before opening the popup so its reply is caught. The filter limits results to
        /// Packed or Available packs, and it passes _addedPackIds so trackable packs already in the
        /// list can be excluded.
        /// </summary>
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            var scanLookupFilter = new ScanPackLookUpFilterDTO();
            scanLookupFilter.PackStatus = new[] {TrackedEntityStatusEnum.Packed,  TrackedEntityStatusEnum.Available};
            scanLookupFilter.IsTrackable = null; //Since we now allow consumables as well.
            scanLookupFilter.AddedPackIds = _addedPackIds;
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, scanLookupFilter);
        }

        /// <summary>
        /// Quantity can be edited only for packs that are not trackable. A trackable pack always
        /// stays one row, because AddPack rejects it a second time.
        /// </summary>
        private bool CanEditQuantity()
        {
            return SelectedPack != null && !SelectedPack.Model.Pack.IsTrackable;
        }

        /// <summary>
        /// Opens the edit dialog with the current quantity. On confirm, the new value is written
        /// through PackViewModel to the pack DTO, and then the total is recomputed.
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
                        Content = new EditQuantityTransferData { Quantity = SelectedPack.Quantity }
                    },
                    confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            var data = ((EditQuantityTransferData)((Notification)confirmation).Content);

                            SelectedPack.Quantity = data.Quantity;
                            UpdateTotalQuantity();
                        }
                    });
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        /// <summary>
        /// Asks for confirmation before removing the selected row. _addedPackIds is kept in step
        /// with the list so the lookup popup and later duplicate checks stay accurate.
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
                        // Removing the last row takes a separate path that clears both collections
                        // completely.
                        if (PacksToTransfer.Count == 1)
                        {
                            _addedPackIds.Clear();
                            PacksToTransfer.Clear();
                            _confirmTransferCommand.RaiseCanExecuteChanged();
                            UpdateTotalQuantity();
                        }
                        else
                        {
                            // List.Remove returns false and changes nothing for packs that are not
                            // trackable, since their ids were never added. PacksToTransfer.Remove
                            // finds the row through PackViewModel.Equals, which compares Id and
                            // lot.
                            _addedPackIds.Remove(SelectedPack.PackId);
                            PacksToTransfer.Remove(SelectedPack);
                            UpdateTotalQuantity();
                        }

                    }
                });
        }
        /// <summary>
        /// First step of a delivery note import: ask for the note reference in QuickScanView. The
        /// answer comes back through QuickScanValueEvent to InvoiceSelected.
        /// </summary>
        public void AddFromInvoice()
        {
            var dto = new QuickScanDTO { UserPrompt = "Please enter the Delivery Note reference", ScanValue = string.Empty };
            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(InvoiceSelected);
            NavigateToView("PopupRegion", "QuickScanView", null, dto);
        }
        /// <summary>
        /// A null reply means the prompt was cancelled. Otherwise the entered reference goes on to
        /// the confirmation popup.
        /// </summary>
        private void InvoiceSelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(InvoiceSelected);
            if (dto != null)
            {
                ShowDeliveryNoteContents(dto.ScanValue);
                return;
            }
            IsScanFocused = true;
        }
        /// <summary>
        /// The reference goes to ConfirmDeliveryNoteForwardView as the "Notes" query parameter,
        /// with the workstation as context. The chosen packs come back through
        /// DeliveryNoteTransferSelectionEvent.
        /// </summary>
        private void ShowDeliveryNoteContents(string QuickText)
        {
            EventAggregator.GetEvent<DeliveryNoteTransferSelectionEvent>().Subscribe(OnInvoiceResponse);
            var query = new UriQuery {{"Notes", QuickText}};
            NavigateToView("PopupRegion", "ConfirmDeliveryNoteForwardView", query, _transferWorkstation);
        }
        /// <summary>
        /// Splits the note's packs into rejected ones (trackable packs already in the list) and
        /// packs to add, then shows a summary. The count in the summary is the sum of quantities,
        /// not of packs. For example, packs with quantities 2 and 3 give "5 Items will be added."
        /// </summary>
        private void OnInvoiceResponse(ScanPackTransferTransferListDTO results)
        {
            EventAggregator.GetEvent<DeliveryNoteTransferSelectionEvent>().Unsubscribe(OnInvoiceResponse);
            if (results == null)
            {
                IsScanFocused = true;
                return;
            }
            string msg = string.Empty;
            bool addRemaining = true;
            var failedPacks = new List<PackBasicInfoDTO>();
            _successfulPacks = new List<ScanPackTransferTransferDTO>();
            foreach (var v in results.PacksToAdd)
            {
                // Packs that are not trackable are never rejected here, because AddPack adds their
                // quantity to a matching row instead.
                if (v.Pack.IsTrackable && AlreadyAddedPack(v.Pack.PackId))
                {
                    var p = new PackBasicInfoDTO
                    {
                        Comment = "Already Added to Receive list",
                        UniqueCode = v.Pack.UniqueCode,
                        Description = v.Pack.Description
                    };
                    failedPacks.Add(p);
                }
                else
                {
                    _successfulPacks.Add(v);
                }
            }

            if (_successfulPacks.Count == 0)
            {
                msg += "There are no Items to add.";
                addRemaining = false;
            }
            else
            {
                msg += _successfulPacks.Sum(x => x.Pack.Quantity) + " Items will be added.";
            }
            if (failedPacks.Any())
            {
                msg += Environment.NewLine + Environment.NewLine;
                msg += "The following failed validation checks:" + Environment.NewLine + Environment.NewLine;
                foreach (var fp in failedPacks)
                {
                    msg += (fp.UniqueCode + " - " + fp.Description + ": " + fp.Comment + Environment.NewLine);
                }
            }
            // The import starts only after the user dismisses the summary. If there is nothing to
            // add, only focus is restored.
            RaiseNotificationRequest("Validation Results for " + results.ReferenceCode, msg, () =>
            {
                if (addRemaining)
                {
                    _addingFromInvoice = true;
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
        /// Adds one pack, then waits for PackScannedEvent before adding the next. With 3 packs, the
        /// indices used are 2, 1 and 0, and at -1 the loop stops. Because each new row is inserted
        /// at the top, the finished list shows the packs in the same order as _successfulPacks. The
        /// subscription is made before OnPackScanned, because AddPack can publish the event right
        /// away.
        /// </summary>
        private void AddPackFromInvoice()
        {
            _numberToAdd = _numberToAdd - 1;
            if (_numberToAdd >= 0)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Subscribe(InvoicePackProcessed);
                OnPackScanned(_successfulPacks[_numberToAdd], true);
                return;
            }
            // Import finished. The total and the end-of-scan UI, which AddPack skipped for each
            // pack during the import, are done once here.
            _addingFromInvoice = false;
            UpdateTotalQuantity();
            IsScanFocused = true;
        }
        /// <summary>
        /// Step handler for the import loop. It unsubscribes first so each publish moves the loop
        /// forward only once. The published Guid is not used.
        /// </summary>
        private void InvoicePackProcessed(Guid packId)
        {
            EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(InvoicePackProcessed);
            AddPackFromInvoice();
        }
        private bool CanCancelTransfer()
        {
            return true;
        }

        /// <summary>
        /// Asks for confirmation only when there is something to lose. An empty list goes straight
        /// back.
        /// </summary>
        private void CancelTransfer()
        {
            if (!CanCancelTransfer())
            {
                throw new InvalidOperationException();
            }

            if (PacksToTransfer.Count > 0)
            {
                RaiseConfirmInteractionRequest(
                    "Cancel Transfer",
                    "Are you sure you wish to cancel the tranfer of Items?",
                    c =>
                    {
                        if (c)
                        {
                            _addedPackIds.Clear();
                            PacksToTransfer.Clear();
                            GoBack();
                        }
                    });
            }
            else
            {
                GoBack();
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

        /// <summary>
        /// Copies the destination, the sending point, the requestor and each row's pack DTO into
        /// the model, then saves it. The pack DTOs are the same objects the rows wrap, so quantity
        /// edits are included. The list is emptied after Save returns, ready for the next transfer.
        /// </summary>
        private void TransferPack()
        {
            if (!CanTransferPack())
            {
                throw new InvalidOperationException();
            }
            Model.TransferPackTracking = new List<PackTrackingTransferTransferDTO>();
            Model.SendingTransferPointId = _transferWorkstation.TransferPointId;
            Model.TransferTransferPointId = _selectedTransferPointId;
            Model.Requestor = _requestor;
            foreach (var p in PacksToTransfer)
            {
                Model.TransferPackTracking.Add(p.Pack);
            }
            Save();
            _addedPackIds.Clear();
            PacksToTransfer.Clear();
            UpdateTotalQuantity();
        }


        /// <summary>
        /// Sends the code with the ids of the trackable packs already listed, so the server can
        /// judge the scan against the current list. In the response, the lookup flag and the
        /// highlights are reset before the result is routed.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var scanRequest = new ScanRequestDTO { ScannedCode = ScannedCode };
                scanRequest.IsLookupCode = _isLookupCode;

                scanRequest.ExistingTrackablePackIds =
                    PacksToTransfer.Where(x => x.Pack.IsTrackable).Select(x => x.PackId)
                                       .ToList();

                DataService.DispatchRequest<GetPackForTransferTransferRequest, TransferTransferScannedPackResponse>(
                new GetPackForTransferTransferRequest
                {
                    ScanRequest = scanRequest,
                },
                response =>
                {
                    _isLookupCode = false;
                    ClearIsLastScanSetting();
                    OnPackScanned(response.ScanPackResult);
                });
            }
        }

        /// <summary>
        /// Central router for scan results. Statuses other than Failed, Warning and Ok are ignored.
        /// multiImport is true only when the call comes from the delivery note loop.
        /// </summary>
        private void OnPackScanned(ScanPackTransferTransferDTO result, bool multiImport = false)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Failed:
                    FailScan(result);
                    break;

                case ScanStatusEnum.Warning:
                case ScanStatusEnum.Ok:
                    CheckForDuplicateScan(result, multiImport);
                    break;
            }
        }
        /// <summary>
        /// The client-side duplicate check runs only for trackable packs during an import. A
        /// duplicate is marked failed and recorded on the server, and Guid.Empty is published so
        /// the import loop moves on.
        /// </summary>
        private void CheckForDuplicateScan(ScanPackTransferTransferDTO result, bool multiImport)
        {
            if (result.Pack.IsTrackable && multiImport)
            {
                if (AlreadyAddedPack(result.Pack.PackId))
                {
                    ScannedCode = String.Empty;
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "Already added to Receive list";
                    LastScanResult = result;
                    UpdateTotalQuantity();
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                    HandleScanResults(result);
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                    return;
                }
                CheckForWarning(result, multiImport);
            }
            else
            {
                CheckForWarning(result, multiImport);
            }
        }
        /// <summary>
        /// Matches on PackId only, so the same trackable pack counts as already added whatever its
        /// lot.
        /// </summary>
        private bool AlreadyAddedPack(Guid packId)
        {
            if (PacksToTransfer != null && PacksToTransfer.Count > 0 &&
                (PacksToTransfer.FirstOrDefault(p => p.PackId == packId) != null))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Warning results need user confirmation through a popup. Ok results go straight to
        /// AddPack.
        /// </summary>
        private void CheckForWarning(ScanPackTransferTransferDTO result, bool multiImport)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    OnWarningScan(result, multiImport);
                    break;

                case ScanStatusEnum.Ok:
                    AddPack(result);
                    break;
            }
        }
        /// <summary>
        /// Shows the result, plays a failure or success sound according to its status, and finishes
        /// the scan.
        /// </summary>
        private void HandleScanResults(ScanPackTransferTransferDTO result)
        {
            LastScanResult = result;

            if (result.Status == ScanStatusEnum.Failed)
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
        /// Raises ScannedCodeValidated so the view can react to the completed scan, then gives the
        /// scan box focus back.
        /// </summary>
        private void EndScanProcess()
        {
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Adds a note to the server's stored scan record. Null or empty ids are skipped, and
        /// nothing is done with the response.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true,
                    new UpdateScanResultRequest
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response => { });
            }
        }
        private void FailScan(ScanPackTransferTransferDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }
        /// <summary>
        /// The large failure popup appears only when the FailNoticeOn setting is on. When that
        /// popup is dismissed, EndScanProcess runs a second time.
        /// </summary>
        private void OnFailedScan(ScanPackTransferTransferDTO result)
        {
            if (SettingService.GetBooleanSetting(SettingEnum.FailNoticeOn))
            {
                SoundPlayerService.PlaySound("Failure.wav");
                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(
                new Confirmation { Content = data }, confirmation => { EndScanProcess(); });
        }
        /// <summary>
        /// Holds the scan that is waiting on the warning popup, between the server reply and
        /// WarningConfirmed. Only one warning can be pending at a time.
        /// </summary>
        private ScanPackTransferTransferDTO warningPack;
        private bool isMultiImport;

        /// <summary>
        /// Asks the server for the warning text for this pack's enumerated warning value and
        /// notifications. The popup opens when the reply arrives.
        /// </summary>
        private void OnWarningScan(ScanPackTransferTransferDTO result, bool multiImport)
        {
            SoundPlayerService.PlaySound("Failure.wav");

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest()
                                                                                {
                                                                                    EntityFilter =
                                                                                        new EnumeratedValuesFilterDTO()
                                                                                        {
                                                                                            EnumeratedValue =
                                                                                                result.
                                                                                                EnumeratedWarningValue,
                                                                                            Type =
                                                                                                EnumeratedTypeEnum.
                                                                                                Message,
                                                                                            Notifications
                                                                                                =
                                                                                                result.
                                                                                                Notifications,
                                                                                            EntityId = result.Pack.PackId,
                                                                                            EntityType = TrackedEntityTypeEnum.Pack,
                                                                                            ScannedLotNumber = result.
                                                                                                ScannedLotNumber
                                                                                        }
                                                                                }, response =>
                                                                                   {
                                                                                       warningPack = result;
                                                                                       isMultiImport = multiImport;
                                                                                       RaiseWarningScreen(
                                                                                           response.Entity);
                                                                                   });
        }

        /// <summary>
        /// Fills in the pack details for the warning popup. The lot shown is the scanned lot if
        /// there is one, otherwise the pack's own lot. The subscription is made before navigating
        /// so the popup's reply is caught.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = warningPack.Pack.PackId;
            dto.PackCode = warningPack.Pack.UniqueCode;
            dto.PackDescription = warningPack.Pack.Description;
            dto.PackUserCode = warningPack.Pack.UserCode;
            dto.PackGIAI = warningPack.Pack.GIAI;
            dto.PackLot = warningPack.ScannedLotNumber != null ? warningPack.ScannedLotNumber.ToString() : warningPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            EventAggregator
                .GetEvent<CompositePresentationEvent<WarningDTO>>()
                .Subscribe(WarningConfirmed);

            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A null reply means the user cancelled. The scan is then failed and recorded, and during
        /// an import Guid.Empty is published so the loop goes on. A confirmed warning is turned
        /// into Ok and added like a normal scan.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator
                .GetEvent<CompositePresentationEvent<WarningDTO>>()
                .Unsubscribe(WarningConfirmed);

            //Cancelled
            if (dto == null)
            {
                UpdateScanResultDetails(warningPack.Id, "Scan Failed in client: Warning cancelled");
                warningPack.Status = ScanStatusEnum.Failed;
                HandleScanResults(warningPack);
                if (_addingFromInvoice)
                {
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                }
                return;
            }

            //Confirmed
            warningPack.Status = ScanStatusEnum.Ok;
            warningPack.Information = "OK";
            AddPack(warningPack);
        }

        /// <summary>
        /// A quantity of 0 is counted as 1. A scanned lot replaces the pack's lot before matching.
        /// An existing row counts as a match only when both PackId and lot agree. A trackable match
        /// fails as a duplicate. Any other match adds to the row's quantity, for example 2 plus a
        /// scan of 3 gives 5.
        /// </summary>
        private void AddPack(ScanPackTransferTransferDTO result)
        {
            if (result.Pack.Quantity == 0)
            {
                result.Pack.Quantity = 1;
            }

            result.Pack.DateTimeLoaded = GetCurrentDateAndTimeInRegion();
            if (result.ScannedLotNumber != null)
            {
                result.Pack.LotNumber = result.ScannedLotNumber.Value;
            }

            ScannedCode = String.Empty;

            var existingPack =
                PacksToTransfer.FirstOrDefault(p => p.PackId == result.Pack.PackId && p.Lot == result.Pack.LotNumber);
            if (existingPack != null)
            {
                if (result.Pack.IsTrackable)
                {
                    result.Status = ScanStatusEnum.Failed;
                    result.Information = "Already added";
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                }
                else
                {
                    existingPack.Quantity += result.Pack.Quantity;
                    existingPack.IsLastScan = true;
                }
            }
            else
            {
                PacksToTransfer.Insert(0, new PackViewModel(result, true));
                if (result.Pack.IsTrackable)
                {
                    _addedPackIds.Add(result.Pack.PackId);
                }
            }
            // During an import, the loop is moved on and the total and scan UI are left for
            // AddPackFromInvoice to finish.
            if (_addingFromInvoice)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(result.Pack.Id);
                return;
            }
            UpdateTotalQuantity();
            HandleScanResults(result);
        }

        /// <summary>
        /// Starts each view with an empty list of added trackable ids.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _addedPackIds = new List<Guid>();
        }

        /// <summary>
        /// Reads the workstation from the region context and the requestor and destination name
        /// from the navigation parameters, then builds the heading, for example "Transfer onwards
        /// to " plus the TPName value.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();
            _requestor = navigationContext.Parameters["RequestedBy"];
            base.OnNavigatedToView(navigationContext, callback);
            Operator = AuthorizationService.OperatorFullName;
            _totalQuantity = 0;

            _selectedTransferPointName = navigationContext.Parameters["TPName"];
            TransferTypeLabel = "Transfer onwards to " + _selectedTransferPointName;

            _totalQuantity = 0;
            IsScanFocused = true;
        }

        /// <summary>
        /// Adding mode starts with an empty scan box and no last result.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Transfer Items";
            ScannedCode = null;
            LastScanResult = null;
        }

        /// <summary>
        /// Here the navigation id is the destination transfer point, not a record to load.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            _selectedTransferPointId = id;
        }

        protected override void CreateDefaultModel()
        {
            Model = new TransferTransferDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanTransferTransfer;
        }

        /// <summary>
        /// Sends the built model and passes the returned entity on to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferTransferDTO> onSaved)
        {
            DataService.DispatchRequest<SaveTransferTransferRequest, TransferTransferResponse>(
                new SaveTransferTransferRequest { Entity = Model },
                response => { onSaved(response.Entity); });
        }

        /// <summary>
        /// After a save, the print popup is shown if the workstation allows it. Otherwise the
        /// transfer note is printed directly when DefaultCopies is above zero.
        /// </summary>
        protected override void OnSaved(TransferTransferDTO entity)
        {
            base.OnSaved(entity);

            if (_transferWorkstation.IsDisplayPrintOption)
            {
                var query = new UriQuery { { "id", entity.InvoiceId.ToString() } };
                NavigateToView("PopupRegion", "TransferPrintView", query, null);
            }
            else if (_transferWorkstation.DefaultCopies > 0)
            {
                TransferPrintService.PrintTransferNote(entity.InvoiceId.Value);
            }
        }


        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        /// <summary>
        /// Row wrapper for one scanned pack. Its setters write straight into the wrapped DTO's
        /// Pack, so edits made in the view reach the model that TransferPack saves.
        /// </summary>
        public sealed class PackViewModel
            : NotificationObject
        {
            private readonly ScanPackTransferTransferDTO _model;
            private bool _isLastScan;

            public PackViewModel(ScanPackTransferTransferDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;

                // Ensure a temporary value for the Id has been generated
                if (_model.Id == Guid.Empty)
                {
                    _model.Id = Guid.NewGuid();
                }
            }

            public ScanPackTransferTransferDTO Model
            {
                get { return _model; }
            }

            public PackTrackingTransferTransferDTO Pack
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
            /// Two rows are equal when they share an Id and a lot. GetHashCode uses only the Id,
            /// which stays consistent because equal rows always share an Id.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as PackViewModel;

                if (other != null)
                {
                    return _model.Id.Equals(other._model.Id) && _model.Pack.LotNumber.Equals(other._model.Pack.LotNumber);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }
    }
}
