/*
 * Drives a scan-and-transfer screen that collects packs and moves them to one destination transfer
 * point. A scanned code goes to the server with the packs already in the list, and the reply is
 * routed by status. Errors are shown straight away. OK and warning results are checked against the
 * destination, warnings go through a popup, and alerts are checked before AddPack merges the pack
 * into the list and the model. Confirming the transfer marks every row, asks for print options,
 * and saves only if those are confirmed. OnSaved then builds and prints a transfer note from the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Despatch.Interactivity;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Client.Modules.Despatch.Models;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// View model for transfer between location
    /// </summary>
    [Export(typeof(IDespatchTransferLocationViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchTransferLocationViewModel : AddEditRecordViewModel<DespatchTransferDTO>, IDespatchTransferLocationViewModel
    {
        #region Fields
        private readonly IDespatchDataService _despatchDataService;
        private IDespatchPrintService _despatchPrintService;

        /// <summary>
        /// Built by SelectPrintOptions, replaced by whatever the user confirms in the print dialog,
        /// and handed to the print service in OnSaved.
        /// </summary>
        private DespatchPrintOptionsData _printOptionsData;
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// True only while a scan started from the pack lookup is in flight, so the request is
        /// flagged as a lookup. The response handler resets it.
        /// </summary>
        private bool _isLookupCode = false;
        private int _totalQuantity;
        private string _requestor;
        private PackViewModel _selectedPack;
        private bool _isScanFocused;
        private ScanPackResultDTO _lastScanResult;
        /// <summary>
        /// Destination transfer point, taken from the id passed when navigating for editing. A
        /// scanned pack whose current location equals it is rejected.
        /// </summary>
        private Guid _selectedTransferPointId;
        private string _selectedTransferPointName;
        /// <summary>
        /// Ids of trackable packs added through AddPack. Removing a row takes its id out, and
        /// cancelling or saving clears the list.
        /// </summary>
        private List<Guid> addedPackIds = new List<Guid>();

        // Commands.
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _cancelTransferCommand;
        private DelegateCommand _confirmTransferCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private ObservableCollection<PackViewModel> _packsToTransfer;
        private string _transferTypeLabel;

        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _despatchPrintOption;
        /// <summary>
        /// Scan result held while the warning popup is open. RaiseWarningScreen and
        /// WarningConfirmed both read it, so it must be set before the popup is shown.
        /// </summary>
        private ScanPackResultDTO scanPack;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public DespatchTransferLocationViewModel(IDespatchDataService despatchDataService, IDespatchPrintService despatchPrintService)
        {
            this._despatchDataService = despatchDataService;

            _despatchPrintService = despatchPrintService;

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _cancelTransferCommand = new DelegateCommand(CancelTransfer);
            _confirmTransferCommand = new DelegateCommand(ConfirmTransfer, CanConfirmTransfer);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _packsToTransfer = new ObservableCollection<PackViewModel>();

            this._editQuantityRequest = new InteractionRequest<Confirmation>();
            this.ScannedCodeValidated = new InteractionRequest<Notification>();

            _despatchPrintOption = new InteractionRequest<Confirmation>();
        }

        #endregion

        /// <summary>
        /// Read fresh from the setting on each get and never raised as changed, so it reflects the
        /// setting as it was when the view bound to it.
        /// </summary>
        public bool IsEditQuantityVisible
        {
            get
            {
                return !SettingService.GetBooleanSetting(SettingEnum.DespatchTransferTrackableOnly);
            }
        }

        public string Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    this.RaisePropertyChanged(() => this.Operator);
                }
            }
        }

        public string TransferTypeLabel
        {
            get { return _transferTypeLabel; }
            set
            {
                if (_transferTypeLabel != value)
                {
                    _transferTypeLabel = value;
                    RaisePropertyChanged(() => TransferTypeLabel);
                }
            }
        }

        public int TotalQuantity => _totalQuantity;

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The raw input is passed through the authorization service's modifier, and
                    // the code it returns is what gets stored. If that result asks for auto-enter,
                    // the scan runs at once without a separate command.
                    var result = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = result.Code;
                    this.RaisePropertyChanged(() => this.ScannedCode);

                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackResultDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }
            set
            {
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

                    // Both commands depend on the selection, so their availability is re-evaluated
                    // whenever it changes.
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToTransfer => _packsToTransfer;
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes first, so each subscription handles one lookup result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // Writes the backing field rather than the property, so the setter's auto-enter
                // cannot fire. The scan is then started explicitly with the lookup flag set.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                this.RaisePropertyChanged(() => this.ScannedCode);
                this._isLookupCode = true;
                DoScan.Execute(null);
            }

            // Focus returns to the scan box even when the lookup produced no result.
            this.IsScanFocused = true;
        }

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    this.RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        #region Commands

        public ICommand DoScan => _scanCommand;

        public ICommand LocatePack => _LocatePackCommand;

        public ICommand EditQuantityCommand => _editQuantityCommand;

        public ICommand RemovePackCommand => _removePackCommand;

        public ICommand CancelTransferCommand => _cancelTransferCommand;

        public ICommand ConfirmTransferCommand => _confirmTransferCommand;


        #region EditQuantity


        private bool CanEditQuantity()
        {
            // Quantity is editable only for non-trackable packs.
            return this.SelectedPack != null && !this.SelectedPack.Model.Pack.IsTrackable;
        }

        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            // Opens the popup seeded with the row's current quantity. On confirm, the new value
            // goes through PackViewModel.Quantity into the shared tracking DTO, so the saved model
            // sees it too.
            _editQuantityRequest.Raise(new Confirmation
            {
                Title = "Edit Quantity",
                Content = new EditQuantityDespatchData
                {
                    Quantity = this.SelectedPack.Quantity
                }
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var data = (EditQuantityDespatchData)confirmation.Content;

                    this.SelectedPack.Quantity = data.Quantity;
                    UpdateTotalQuantity();
                }

                IsScanFocused = true;
            });
        }

        #endregion

        #region RemovePack

        private bool CanRemovePack()
        {
            return this.SelectedPack != null;
        }

        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest("Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description), c =>
                {
                    if (c)
                    {
                        // With a single row left, everything is cleared wholesale instead of
                        // searching. The confirm command is refreshed here because the list
                        // becomes empty.
                        if (PacksToTransfer.Count == 1)
                        {
                            this.addedPackIds.Remove(PacksToTransfer[0].Model.Id);
                            this.Model.TransferPackTracking.Clear();
                            this.PacksToTransfer.Clear();

                            _confirmTransferCommand.RaiseCanExecuteChanged();
                            UpdateTotalQuantity();
                        }
                        else
                        {
                            // Finds the tracking entry with the same pack id and lot as the row.
                            // The break is required: removing from the list being enumerated and
                            // then continuing would throw.
                            foreach (var packTracking in this.Model.TransferPackTracking)
                            {
                                if (packTracking.Id == SelectedPack.Id && packTracking.Lotnumber == SelectedPack.Lot)
                                {
                                    this.addedPackIds.Remove(SelectedPack.Model.Id);

                                    this.Model.TransferPackTracking.Remove(packTracking);

                                    break;
                                }
                            }

                            // ObservableCollection.Remove matches by PackViewModel.Equals, which
                            // compares id and lot. The confirm command needs no refresh here
                            // because at least one row remains.
                            this.PacksToTransfer.Remove(SelectedPack);
                            UpdateTotalQuantity();
                        }
                    }
                    IsScanFocused = true;
                });

        }

        #endregion

        #region CancelTransfer

        private bool CanCancelTransfer()
        {
            return true;
        }

        private void CancelTransfer()
        {
            if (!CanCancelTransfer())
            {
                throw new InvalidOperationException();
            }

            // With an empty list there is nothing to lose, so the view closes without asking.
            if (PacksToTransfer.Count > 0)
            {
                RaiseConfirmInteractionRequest("Cancel Transfer",
                   "Are you sure you wish to cancel the transfer of Items?", c =>
                   {
                       if (c)
                       {
                           this.addedPackIds.Clear();
                           this.PacksToTransfer.Clear();
                           GoBack();
                       }
                   });
            }
            else
            {
                GoBack();
            }
        }

        #endregion

        #region ConfirmTransfer

        /// <summary>
        /// Confirming needs at least one row. HandleScanResults and the single-row removal path
        /// refresh this check.
        /// </summary>
        private bool CanConfirmTransfer()
        {
            if (PacksToTransfer.Count > 0)
            {
                return true;
            }

            return false;
        }

        private void ConfirmTransfer()
        {
            if (!CanConfirmTransfer())
            {
                throw new InvalidOperationException();
            }

            var sb = new StringBuilder();
            sb.Append("Item(s) will be transferred to " + _selectedTransferPointName).Append(Environment.NewLine);
            sb.Append("Please confirm you wish to transfer the Item(s)");

            RaiseConfirmInteractionRequest("Despatch", sb.ToString(), c =>
            {
                if (c)
                {
                    // AddPack already creates entries with this status. The loop sets it again on
                    // every row through the view model, which writes into the shared DTOs.
                    foreach (var packViewModel in PacksToTransfer)
                    {
                        packViewModel.Status = TrackedEntityStatusEnum.TransferToTransferPoint;
                    }

                    // Saving happens only if the print options dialog is confirmed. Cancelling it
                    // leaves the rows in place for another attempt.
                    SelectPrintOptions();
                }
            });
        }



        #endregion

        #region DoScan

        /// <summary>
        /// Recomputes the total from scratch rather than adjusting it. For example, rows with
        /// quantities 3 and 1 give 4, and an empty list gives 0.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            this._totalQuantity = 0;

            foreach (PackViewModel packViewModel in PacksToTransfer)
            {
                this._totalQuantity += packViewModel.Quantity;
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        #region silverlight Code

        private void DispatchGetPackRequest()
        {
            // A blank or whitespace code sends nothing.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var scanRequest = new ScanRequestDTO { ScannedCode = ScannedCode, IsLookupCode = _isLookupCode };
                if (PacksToTransfer != null)
                {
                    // Sends the pack ids of trackable rows already listed with the scan request.
                    scanRequest.ExistingTrackablePackIds = PacksToTransfer.Where(x => x.Model.Pack.IsTrackable).Select(x => x.PackId).ToList();

                    // When only trackable packs may be transferred, the non-trackable rows already
                    // listed are sent too, as pack id and lot pairs.
                    if (SettingService.GetBooleanSetting(SettingEnum.DespatchTransferTrackableOnly))
                    {
                        scanRequest.ExistingNTPs = PacksToTransfer.Where(x => !x.Model.Pack.IsTrackable)
                            .Select(x =>
                            {
                                var packIdAndLotDTO = new PackIdAndLotDTO();
                                packIdAndLotDTO.Id = x.PackId;
                                packIdAndLotDTO.Lot = x.Lot;

                                return packIdAndLotDTO;
                            })
                            .ToList();
                    }
                }

                DataService.DispatchRequest<GetPackForDespatchTransferRequest, ScannedPackResponse>(
                    new GetPackForDespatchTransferRequest
                    {
                        ScanRequest = scanRequest
                    },
                    response =>
                    {
                        // Runs before the result is routed, so a follow-up scan is not flagged as
                        // a lookup.
                        this._isLookupCode = false;

                        // Clears the last-scan highlight on every row, so AddPack can mark only
                        // the row this scan adds or increments.
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });
            }
        }

        [Import]
        public IPackAlertService PackAlertService { get; set; }

        private void GetPackAlerts(ScanPackResultDTO result)
        {
            // Packs with an alert or flag go through the alert service, whose callback decides
            // whether the pack is added. Other packs are added straight away.
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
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
                            // A refused alert is logged against the scan on the server and turned
                            // into an error result with the alert text, then shown like any other
                            // failed scan.
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);
                            result.Status = ScanStatusEnum.Error;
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


        #endregion

        private void OnPackScanned(ScanPackResultDTO result)
        {
            // Error results are shown straight away. Warning and OK results continue to the
            // destination check. Any other status gets no action.
            switch (result.Status)
            {
                case ScanStatusEnum.Error:
                    HandleScanResults(result);
                    break;

                case ScanStatusEnum.Warning:
                case ScanStatusEnum.Ok:
                    CheckTransferPoint(result);
                    break;
            }
        }

        private void HandleScanResults(ScanPackResultDTO result)
        {
            LastScanResult = result;

            // Plays the failure sound for errors and the success sound for anything else, then
            // ends the scan and refreshes the confirm command, since the list may have changed.
            if (result.Status == ScanStatusEnum.Error)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();

            _confirmTransferCommand.RaiseCanExecuteChanged();
        }

        private void EndScanProcess()
        {
            // Notifies the view that the scan has been processed, then puts focus back on the scan
            // box.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Skips null and empty scan ids. Any other id has the extra text recorded on the
            // server, and the response is ignored.
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                },
                response =>
                {
                });
            }
        }

        private void ClearIsLastScanSetting()
        {
            if (PacksToTransfer == null)
            {
                return;
            }

            foreach (var issueToTransferPointViewModel in PacksToTransfer)
            {
                issueToTransferPointViewModel.IsLastScan = false;
            }
        }

        private void CheckTransferPoint(ScanPackResultDTO result)
        {
            // A pack already at the destination is turned into an error here, even if the server
            // returned OK or a warning.
            if (result.Pack.CurrentLocationId == _selectedTransferPointId)
            {
                result.Status = ScanStatusEnum.Error;
                result.Information = "Item already issued to same transfer point";
                UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                HandleScanResults(result);
            }
            else
            {
                if (result.Status == ScanStatusEnum.Warning)
                {
                    SoundPlayerService.PlaySound("Failure.wav");

                    // Fetches the warning definitions matching the result's warning flags and
                    // shows them. The return stops alert checks until the user answers the popup.
                    DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                        new GetWarningsRequest
                        {
                            EntityFilter = new EnumeratedValuesFilterDTO()
                            {
                                EnumeratedValue = (long)result.EnumeratedWarningValue,
                                Type = EnumeratedTypeEnum.Warning,
                                Notifications = result.Notifications
                            }
                        },
                        response =>
                        {
                            scanPack = result;
                            RaiseWarningScreen(response.Entity);
                        });
                    return;
                }

                GetPackAlerts(result);

            }
        }

        private void Warning(ScanPackResultDTO result)
        {
            // Fetches the warning definitions for a result and shows the popup, the same way the
            // warning branch of CheckTransferPoint does.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO()
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications
                }
            },
           response =>
           {
               scanPack = result;
               RaiseWarningScreen(response.Entity);
           });
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pending pack's identity onto the warning, so the popup can show which
            // item it concerns.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;



            SoundPlayerService.PlaySound("Failure.wav");
            // The subscription is made before navigating, so the popup's reply is caught by
            // WarningConfirmed.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // The popup region's context carries the warning into WarningView before navigation.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            // Unsubscribes first, so each popup reply is handled once.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // A null reply means the warning was cancelled. The scan is logged as failed and shown
            // as an error.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");

                scanPack.Status = ScanStatusEnum.Error;
                HandleScanResults(scanPack);
            }
            else
            {

                // An accepted warning is downgraded to OK and checked again. This time
                // CheckTransferPoint skips the warning branch and goes on to the alert checks.
                scanPack.Status = ScanStatusEnum.Ok;
                scanPack.Information = "OK";


                CheckTransferPoint(scanPack);
            }
        }

        private void AddPack(ScanPackResultDTO result)
        {
            // Each scan counts as one item. The tracking id is the pack id, and its lot is the
            // pack's lot unless the scan carried its own lot number.
            var packTracking = new PackTrackingDTO
            {
                Id = result.Pack.Id,
                Pack = result.Pack,
                Status = TrackedEntityStatusEnum.TransferToTransferPoint,
                DateTimeLoaded = GetCurrentDateAndTimeInRegion(),
                Lotnumber = result.Pack.Lot,
                Quantity = 1
            };

            if (result.ScannedLotNumber.HasValue)
            {
                packTracking.Lotnumber = result.ScannedLotNumber.Value;
            }

            // Clears the scan box through the property, so the next scan starts empty.
            ScannedCode = string.Empty;

            if (Model.TransferPackTracking == null)
            {
                Model.TransferPackTracking = new List<PackTrackingDTO>();
            }
            // Rows are merged by pack id and lot. Scanning the same pack in lot 5 twice gives one
            // row with quantity 2, while lots 5 and 6 give separate rows.
            PackViewModel existingPackViewModel = PacksToTransfer.FirstOrDefault(p => p.PackId == packTracking.Pack.Id && p.Lot == packTracking.Lotnumber);

            if (existingPackViewModel != null)
            {
                existingPackViewModel.Quantity += packTracking.Quantity;
                existingPackViewModel.IsLastScan = true;
            }
            else
            {
                // New rows go to the top of the list. The row wraps the same DTO that is added to
                // the model, so later quantity or status edits on the row reach the saved data.
                PacksToTransfer.Insert(0, new PackViewModel(packTracking, true));
                Model.TransferPackTracking.Add(packTracking);
                if (result.Pack.IsTrackable)
                {
                    addedPackIds.Add(packTracking.Id);
                }
            }

            HandleScanResults(result);
            UpdateTotalQuantity();
        }

        private void SelectPrintOptions()
        {
            // Print dialog defaults: the workstation laser printer, one invoice copy, and no other
            // document counts.
            _printOptionsData = new DespatchPrintOptionsData
            {
                Printers = PrinterService.LaserOutputs,
                SelectedPrinter = PrinterService.WorkstationPrintOutputs.LaserPrinter,
                OverrideDefaultCopies = false,
                InvoiceQty = 1,
                StatementQty = null,
                DeliveryNoteQty = null,
                TransferDeliveryNoteQty = null,
                TrolleyDeliveryNoteQty = null
            };

            // Split and combine are set as opposites, driven by the
            // invoices-split-by-transfer-point setting.
            _printOptionsData.PrintingSplitByTP = this.SettingService.GetBooleanSetting(SettingEnum.InvoicesSplitByTransferPoint);
            _printOptionsData.PrintingCombine = !_printOptionsData.PrintingSplitByTP;
            _printOptionsData.ShowPrintPageGrouping = true;
            _printOptionsData.ReferenceSplitOn = "None";
            _printOptionsData.ReferenceSplitByTrolley = false;
            _printOptionsData.ReferenceSplitByTP = false;
            _printOptionsData.ReferenceCombine = true;

            _despatchPrintOption.Raise(new Confirmation
            {
                Title = "Transfer Items Print Options",
                Content = _printOptionsData
            },
            confirmation =>
            {
                // Saves only when the dialog is confirmed and returns content. The returned
                // content becomes the options used for printing.
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    _printOptionsData = (DespatchPrintOptionsData)confirmation.Content;
                    Save();
                }
            });
        }


        protected override void InitViewData()
        {
            base.InitViewData();
        }

        #endregion

        #endregion

        #region AddEditRecordViewModelBase

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Reads the destination name and the requestor from the navigation parameters. These
            // must be set before CreateDefaultModel, which copies them into the new model.
            this.Operator = this.AuthorizationService.OperatorFullName;
            this._selectedTransferPointName = navigationContext.Parameters["TPName"];
            this._requestor = navigationContext.Parameters["RequestedBy"];
            TransferTypeLabel = "Items to be transferred to " + _selectedTransferPointName;

            // Starts with a fresh model and a zero total each time the view is navigated to.
            this.CreateDefaultModel();
            this.IsScanFocused = true;
            UpdateTotalQuantity();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // This screen works only in the editing path, where the id identifies the destination
            // transfer point.
            throw new InvalidOperationException("ADD not applicable for Despatch Transfer");
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The id here is the destination transfer point, not a saved record. The scan state is
            // cleared for a fresh session.
            this._selectedTransferPointId = id;
            Title = "Transfer Between Locations";
            ScannedCode = null;
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            // Copies the destination and requestor from the fields, so it must run after they are
            // set. TransferPackTracking starts null, and AddPack creates the list on first use.
            Model = new DespatchTransferDTO
            {
                DespatchTransferPointId = _selectedTransferPointId,
                DespatchTransferPointName = _selectedTransferPointName,
                Requestor = _requestor
            };
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saving requires the despatch transfer permission.
            return PermissionEnum.CanDespatchTransfer;
        }

        protected override void DispatchSaveRequest(Action<DespatchTransferDTO> onSaved)
        {
            // Sends the current model, with its tracking entries, and passes the server's returned
            // entity to the callback it was given.
            DataService.DispatchRequest<SaveDespatchTransferRequest, DespatchTransferResponse>(
              new SaveDespatchTransferRequest
              {
                  Entity = this.Model
              },
              response => onSaved.Invoke(response.Entity)
              );
        }

        /// <summary>
        /// Builds the transfer note from the rows before clearing them. Site details come from the
        /// saved entity, and the destination details come from the model.
        /// </summary>
        protected override void OnSaved(DespatchTransferDTO entity)
        {
            var despatchInvoice = new DespatchInvoiceDTO();
            despatchInvoice.InvoicePacks = new List<DespatchInvoicePackDTO>();

            foreach (var packViewModel in PacksToTransfer)
            {
                // A pack with no weight counts as 0. For example, a weight of 2.5 and a quantity
                // of 4 give a total weight of 10.
                var transferPointWeight = packViewModel.Model.Pack.Weight.GetValueOrDefault();

                var despatchInvoicePackDTO = new DespatchInvoicePackDTO
                {
                    Id = packViewModel.Id,
                    TransferPointName = Model.DespatchTransferPointName,
                    TransferPointId = Model.DespatchTransferPointId,
                    SendTransferPointName = packViewModel.CurrentTransferPoint,
                    PackUniqueCode = packViewModel.UniqueCode,
                    PackUserCode = packViewModel.UserCode,
                    PackDescription = packViewModel.Description,
                    Quantity = packViewModel.Quantity,
                    WeightPerItem = transferPointWeight,
                    TotalWeight = transferPointWeight * packViewModel.Quantity
                };

                despatchInvoice.InvoicePacks.Add(despatchInvoicePackDTO);
            }

            var despatchPrintService = new DespatchPrintServiceDTO
            {
                Id = Guid.Empty,
                CreationDate = GetCurrentDateAndTimeInRegion(),
                OperatorName = this.AuthorizationService.OperatorFullName,
                SiteDescription = entity.SiteName,
                SiteAddress = entity.SiteAddress
            };

            // The list is cleared and the view closed before printing. The invoice and its lines
            // were already built, so clearing does not affect them.
            addedPackIds.Clear();
            PacksToTransfer.Clear();
            GoBack();

            _despatchPrintService.PrintDespatchTransferNote(despatchInvoice, despatchPrintService, NavigationContext, _printOptionsData);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The refresh timer runs only while this view is active. Deactivation stops it.
            this.EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            this.EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
        }
        #endregion

        #region Interaction Requests

        public IInteractionRequest EditQuantityRequest => _editQuantityRequest;

        /// <summary>
        /// Raised by EndScanProcess after each scan has been processed.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest DespatchPrintOption => _despatchPrintOption;
        #endregion
        #region Items Container ViewModel

        /// <summary>
        /// Row wrapper around one tracking DTO. Each setter writes through to the DTO or to its
        /// Pack, and notifies only when the value actually changes.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly PackTrackingDTO _model;
            private bool _isLastScan;
            public PackViewModel(PackTrackingDTO model, bool isLastScan)
            {
                this._model = model;
                IsLastScan = isLastScan;
            }

            public PackTrackingDTO Model => _model;

            /// <summary>
            /// In rows created by AddPack, this tracking id equals the pack id.
            /// </summary>
            public Guid Id => _model.Id;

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

            public TrackedEntityStatusEnum Status
            {
                get { return _model.Status; }
                set
                {
                    if (_model.Status != value)
                    {
                        _model.Status = value;
                        RaisePropertyChanged(() => Status);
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
            public string DefaultTransferPoint
            {
                get { return _model.Pack.DefaultTransferPoint; }
                set
                {
                    if (_model.Pack.DefaultTransferPoint != value)
                    {
                        _model.Pack.DefaultTransferPoint = value;
                        RaisePropertyChanged(() => DefaultTransferPoint);
                    }
                }
            }
            public string CurrentTransferPoint
            {
                get
                {
                    // A non-trackable pack with no location is shown as a non-trackable item
                    // rather than a blank.
                    if (string.IsNullOrEmpty(_model.Pack.CurrentLocation) && !_model.Pack.IsTrackable)
                    {
                        return "Non Trackable Item";
                    }

                    return _model.Pack.CurrentLocation;
                }
                set
                {
                    if (_model.Pack.CurrentLocation != value)
                    {
                        _model.Pack.CurrentLocation = value;
                        RaisePropertyChanged(() => CurrentTransferPoint);
                    }
                }
            }

            public Guid PackId
            {
                get { return _model.Pack.Id; }
                set
                {
                    if (_model.Pack.Id != value)
                    {
                        _model.Pack.Id = value;
                        RaisePropertyChanged(() => PackId);
                    }
                }
            }

            public int Lot
            {
                get { return _model.Lotnumber; }
                set
                {
                    if (_model.Lotnumber != value)
                    {
                        _model.Lotnumber = value;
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
            /// Rows are equal when their tracking id and lot match, so the same pack in lots 1 and
            /// 2 makes two distinct rows. ObservableCollection.Remove relies on this comparison.
            /// </summary>
            public override bool Equals(object obj)
            {
                var that = obj as PackViewModel;
                if (that != null)
                {
                    return this._model.Id.Equals(that._model.Id) && this._model.Lotnumber.Equals(that._model.Lotnumber);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.GetHashCode();
            }
        }
        #endregion

    }
}
