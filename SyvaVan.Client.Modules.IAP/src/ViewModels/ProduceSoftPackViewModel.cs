/*
 * Drives the screen where an operator produces a soft pack from a loaded pack definition. Loading
 * the pack fills an item list, and the operator then adds rows by scanning stock or registering
 * linen, adjusts quantities, batches and linen cycles, and finally produces the pack. Popups
 * return their results through EventAggregator events: a handler subscribes just before navigating
 * to the popup and unsubscribes itself when the result arrives. Bulk edits detach the
 * collection-changed handler, change the rows, reattach it and raise a SoftPackItems change.
 * Saving builds a SoftPackFullDTO with lot, quantity, transfer point, items and dates, then prints
 * labels using the server date cached in _serviceDateTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Report;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Text;



namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. KeepAlive = false makes the Prism region remove the
    /// view once it is deactivated.
    /// </summary>
    [Export(typeof(IProduceSoftPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ProduceSoftPackViewModel : AddEditRecordViewModel<SoftPackFullDTO>, IProduceSoftPackViewModel
    {

        #region Fields

        private string _operator;
        private string _scannedCode;
        private bool _isScanFocused;
        /// <summary>
        /// Outcome of the latest scan, kept for display. It is set on success, on failure, and when
        /// a warning is declined.
        /// </summary>
        private SoftPackScanStockResultDTO _lastScanResult;
        /// <summary>
        /// Kept in a field so bulk updates can detach it with -= and reattach it with +=. This
        /// stops OnPackItems_Changed from firing for every intermediate add or remove.
        /// </summary>
        private NotifyCollectionChangedEventHandler _packItemChangeHandler;
        private SoftPackItemViewModel _selectedSoftPackItem;
        private ObservableCollection<SoftPackItemViewModel> _softPackItems;
        /// <summary>
        /// Pack definition loaded from the server. Assigning it through SoftPack rebuilds the item
        /// rows.
        /// </summary>
        private GetSoftPackDTO _softPack;

        /// <summary>
        /// Set by SetExpiryDate just before saving and passed to the label print after the save
        /// completes.
        /// </summary>
        private DateTime _manufacturerDate;
        private DateTime _expiryDate;

        private DelegateCommand _batchCodesCommand;
        private DelegateCommand _produceSoftPackCommand;
        private DelegateCommand _closeCommand;
        private DelegateCommand _locateStockCommand;
        private DelegateCommand _findBatchItemCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _editBatchCommand;
        private DelegateCommand _registerLinenCommand;
        private DelegateCommand _addLinenCommand;
        private DelegateCommand _linenUsageCommand;
        private DelegateCommand _removeItemCommand;

        private readonly InteractionRequest<Confirmation> _addBatchInfoRequest;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Shows the large "SCAN FAILED" popup. Its callback ends the scan process once the popup
        /// closes.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        private ObservableCollection<ForeignKeyItem> _supplierList;
        /// <summary>
        /// Largest SortOrder among the rows; each new row takes the next value. With loaded items
        /// at sort orders 1, 2 and 5 this is 5, so the next scanned or linen row gets 6.
        /// </summary>
        private int _highestSortOrder;
        /// <summary>
        /// Server date cached by GetCurrentDate. Null means it must be fetched again;
        /// OnNavigatedToView resets it to null.
        /// </summary>
        private DateTime? _serviceDateTime;

        [Import]
        private IIAPPrintService IAPPrintService { get; set; }

        #endregion


        #region Constructors

        [ImportingConstructor]
        public ProduceSoftPackViewModel(ILookupsDataService dataService, ISettingsService settingsService)
        {
            _dataService = dataService;

            _softPackItems = new ObservableCollection<SoftPackItemViewModel>();

            _packItemChangeHandler = this.OnPackItems_Changed;

            // CanProduceSoftPack always returns true. Re-raising CanExecuteChanged on collection
            // changes therefore never disables the command.
            _produceSoftPackCommand = new DelegateCommand(this.ProduceSoftPack, this.CanProduceSoftPack);

            _closeCommand = new DelegateCommand(this.CloseProduceSoftPack);

            _locateStockCommand = new DelegateCommand(this.LocateScanStocks);

            _findBatchItemCommand = new DelegateCommand(this.FindBatchItems);

            _batchCodesCommand = new DelegateCommand(this.GetItemsBatchCodeRequired);

            _scanCommand = new DelegateCommand(this.GetStockRequest);

            _editQuantityCommand = new DelegateCommand(this.EditQuantity, this.CanEditQuantity);

            _editBatchCommand = new DelegateCommand(this.EditBatch, this.CanEditBatch);

            _registerLinenCommand = new DelegateCommand(this.RegisterLinen);

            _addLinenCommand = new DelegateCommand(this.AddLinen);

            _linenUsageCommand = new DelegateCommand(this.LinenUsage);

            _removeItemCommand = new DelegateCommand(this.RemoveItem, this.CanRemoveItem);

            _editQuantityRequest = new InteractionRequest<Confirmation>();

            _addBatchInfoRequest = new InteractionRequest<Confirmation>();

            this.ScannedCodeValidated = new InteractionRequest<Notification>();

            _largeNotificationView = new InteractionRequest<Confirmation>();

            // Gives the shared singleton colour converters this settings service. Every binding
            // that uses those instances then reads settings through it.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }
        #endregion


        #region Command Properties

        public ICommand LocateStock { get { return _locateStockCommand; } }

        public ICommand DoScan { get { return _scanCommand; } }

        public ICommand CloseCommand { get { return _closeCommand; } }

        public ICommand EditQuantityCommand { get { return _editQuantityCommand; } }

        public ICommand EditBatchCommand { get { return _editBatchCommand; } }

        public ICommand ProduceSoftPackCommand { get { return _produceSoftPackCommand; } }

        public ICommand FindBatchItemCommand { get { return _findBatchItemCommand; } }

        public ICommand BatchCodesCommand { get { return _batchCodesCommand; } }

        public ICommand RegisterLinenCommand { get { return _registerLinenCommand; } }

        public ICommand AddLinenCommand { get { return _addLinenCommand; } }

        public ICommand LinenUsageCommand { get { return _linenUsageCommand; } }

        public ICommand RemoveItemCommand { get { return _removeItemCommand; } }

        #endregion

        private void CloseProduceSoftPack()
        {
            this.GoBack();
        }

        /// <summary>
        /// Ignores empty or whitespace input, so a stray Enter on an empty box sends no request.
        /// </summary>
        private void GetStockRequest()
        {
            if (!string.IsNullOrWhiteSpace(this.ScannedCode))
            {
                DispatchGetStcokRequest();
            }
        }

        /// <summary>
        /// Sends the scanned code to the server without waiting. The response's ScanStockResult is
        /// handled in OnStockScanned when it arrives.
        /// </summary>
        private void DispatchGetStcokRequest()
        {
            if (!string.IsNullOrWhiteSpace(this.ScannedCode))
            {
                DataService.DispatchRequest<GetSoftPackStockForIAPRequest, IAPSoftPackScanStockResponse>(
                    new GetSoftPackStockForIAPRequest
                    {
                        ScannedCode = this.ScannedCode
                    },
                    response =>
                    {
                        OnStockScanned(response.ScanStockResult);
                    });
            }
        }

        /// <summary>
        /// Warning results ask the operator to confirm. Yes re-marks the result as Success and adds
        /// the stock; No marks it Failure and only records it. Success adds straight away, and
        /// every other status goes to FailScan. The sound is picked from result.Status as it stands
        /// after the switch; the Warning branch changes the status only inside the confirmation
        /// callback.
        /// </summary>
        private void OnStockScanned(SoftPackScanStockResultDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    this.RaiseConfirmInteractionRequest("Warning", result.Warning,
                         c =>
                         {
                             if (c)
                             {
                                 result.Status = ScanStatusEnum.Success;
                                 AddStock(result);
                             }
                             else
                             {
                                 result.Status = ScanStatusEnum.Failure;
                                 this.LastScanResult = result;
                             }
                         });
                    break;
                case ScanStatusEnum.Success:
                    AddStock(result);
                    break;
                default:
                    this.FailScan(result);
                    break;
            }

            if (result.Status == ScanStatusEnum.Failure)
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                this.SoundPlayerService.PlaySound("Success.wav");
            }

            // Clearing goes through the ScannedCode setter, so the scan modifier is applied to the
            // empty string as well.
            this.ScannedCode = string.Empty;
            this.EndScanProcess();

        }

        /// <summary>
        /// Tells the view the scan is finished through ScannedCodeValidated and asks for focus back
        /// on the scan box. IsScanFocused only notifies when its value actually changes.
        /// </summary>
        private void EndScanProcess()
        {
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        private void FailScan(SoftPackScanStockResultDTO result)
        {
            this.LastScanResult = result;

            this.OnFailedScan(result);
        }

        /// <summary>
        /// The large popup appears only when the UILargeScanPopupNotificationsEnabled setting is
        /// on; otherwise a failure only updates LastScanResult.
        /// </summary>
        private void OnFailedScan(SoftPackScanStockResultDTO result)
        {
            bool isSetOn = this.SettingService.GetBooleanSetting(SettingEnum.UILargeScanPopupNotificationsEnabled);

            if (isSetOn)
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
                LargeNotificationData not = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                // The stock's unique code is shown as extra information only when the failed
                // result carries stock with a code.
                if (result.Stock != null && result.Stock.UniqueCode != null)
                {
                    not.AdditionalInfo = result.Stock.UniqueCode;
                }

                this.RaiseLargeNotificationView(not);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(
                new Confirmation { Content = data },
                confirmation =>
                {
                    // Runs EndScanProcess again after the popup closes, so focus returns to the
                    // scan box once the popup is dismissed.
                    this.EndScanProcess();
                }
            );
        }

        /// <summary>
        /// Edit quantity, edit batch and remove all depend on having a selection, so their enabled
        /// state is re-checked on every selection change.
        /// </summary>
        private void OnItemSelected()
        {
            this._editQuantityCommand.RaiseCanExecuteChanged();
            this._editBatchCommand.RaiseCanExecuteChanged();
            this._removeItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rows are matched by StockId. Scanning the same stock twice raises that row's Quantity by
        /// one instead of adding a second row. The changed or new row becomes the selection, which
        /// UpdateBatch relies on when the batch prompt below is confirmed.
        /// </summary>
        private void AddStock(SoftPackScanStockResultDTO result)
        {
            _softPackItems.CollectionChanged -= _packItemChangeHandler;

            SoftPackItemViewModel softPackItem = _softPackItems.Where(si => si.StockId == result.Stock.Id)
                                                                        .FirstOrDefault();

            if (softPackItem != null && softPackItem.StockId != Guid.Empty)
            {
                softPackItem.Quantity = softPackItem.Quantity + 1;
            }
            else
            {
                // A new row goes to the end of the current sort order.
                this._highestSortOrder += 1;

                softPackItem = new SoftPackItemViewModel
                {
                    StockId = result.Stock.Id,
                    UniqueCode = result.Stock.UniqueCode,
                    UserCode = result.Stock.UserCode,
                    Description = result.Stock.Description,
                    Supplier = result.Stock.Supplier,
                    BatchNumber = (result.Stock).BatchNumber,
                    ExpiryDate = result.Stock.BatchExpiryDate,
                    BatchSupplierId = result.Stock.BatchSupplierId,
                    BatchId = result.Stock.BatchId,
                    BatchRequired = result.Stock.SoftPackItem,
                    SortOrder = this._highestSortOrder,
                };
                _softPackItems.Add(softPackItem);
            }

            this.LastScanResult = result;
            this.SelectedSoftPackItem = softPackItem;
            // The handler was detached during the add, so the produce command is not re-queried
            // here. Only the SoftPackItems property change is raised.
            _softPackItems.CollectionChanged += _packItemChangeHandler;
            this.RaisePropertyChanged(() => this.SoftPackItems);

            // A batch-required stock item prompts for a new batch when its batch has no number,
            // has no supplier, or expires on or before today's server date. Because the test is
            // <=, a batch expiring today counts as expired. Confirming opens the batch popup for
            // the row just selected.
            if (result.Stock.SoftPackItem)
            {
                if (string.IsNullOrEmpty(result.Stock.BatchNumber) || (result.Stock.BatchExpiryDate != null && (DateTime)result.Stock.BatchExpiryDate <= this.GetCurrentDate().Date) || result.Stock.BatchSupplierId == Guid.Empty)
                {
                    this.RaiseConfirmInteractionRequest("Batch Expired", "Do you want to create valid batch record?", confirmed =>
                    {
                        if (confirmed)
                        {
                            UpdateBatch();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Loads the pack by id without waiting. Assigning SoftPack rebuilds the rows before the
        /// caller's callback runs.
        /// </summary>
        private void GetPackItems(Guid packId, Action<GetSoftPackResponse> callback)
        {
            DataService.DispatchRequest<GetSoftPackRequest, GetSoftPackResponse>(new GetSoftPackRequest
            {
                EntityId = packId,
            },
            response =>
                {
                    this.SoftPack = response.Entity;
                    callback(response);
                });
        }

        /// <summary>
        /// Replaces all rows with the pack's items in SortOrder order and records the highest sort
        /// order. A null pack leaves the list empty and resets the sort order to 0.
        /// </summary>
        private void InitPackItems()
        {
            _softPackItems.CollectionChanged -= _packItemChangeHandler;
            _softPackItems.Clear();
            _highestSortOrder = 0;

            if (_softPack != null)
            {
                foreach (GetSoftPackItemDTO item in _softPack.Items.OrderBy(x => x.SortOrder))
                {
                    if (item.SortOrder > _highestSortOrder)
                    {
                        _highestSortOrder = item.SortOrder;
                    }
                    _softPackItems.Add(new SoftPackItemViewModel
                    {
                        StockId = item.StockId,
                        UniqueCode = item.StockCode,
                        UserCode = item.StockUserCode,
                        Quantity = item.Quantity,
                        Description = item.StockDescription,
                        Supplier = item.StockSupplier,
                        BatchId = item.SoftPackItemBatchId,
                        BatchSupplierId = item.SoftPackItemBatchSupplierId,
                        ExpiryDate = item.SoftPackItemBatchExpiryDate,
                        BatchNumber = item.SoftPackItemBatchNumber,
                        BatchRequired = item.IsSoftPackItem,
                        SortOrder = item.SortOrder,
                    });
                }
            }
                        
            _softPackItems.CollectionChanged += _packItemChangeHandler;
            this.RaisePropertyChanged(() => this.SoftPackItems);
        }

        private void OnPackItems_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            this._produceSoftPackCommand.RaiseCanExecuteChanged();
        }

        #region Produce Soft Pack
        private bool CanProduceSoftPack()
        {
            return true;
        }

        /// <summary>
        /// Validation runs in two stages. First, any row with Quantity below 1 blocks production,
        /// and those rows are listed in a notification. Second, batch-required rows with a missing
        /// number, a missing supplier or an expired batch are listed in a question that offers to
        /// update them. Answering yes stops here so the operator can fix the batches; answering no
        /// continues to CreateSoftPack.
        /// </summary>
        private void ProduceSoftPack()
        {
            bool produceSoftpack = true;

            StringBuilder sb = new StringBuilder();
            sb.Append("Please update the quantity for the following items");
            sb.Append("\n");
            sb.Append("\n");
            foreach (SoftPackItemViewModel item in this.SoftPackItems)
            {
                if (item.Quantity < 1)
                {
                    produceSoftpack = false;

                    sb.Append(item.UniqueCode + " " + item.Description);
                    sb.Append("\n");
                }
            }

            if (produceSoftpack)
            {
                bool batchitemsValid = true;

                StringBuilder sb1 = new StringBuilder();
                sb1.Append("Following soft pack items contains invalid batch record. Do you want to update the valid batch item");
                sb1.Append("\n");
                sb1.Append("\n");

                foreach (SoftPackItemViewModel item in this.SoftPackItems)
                {
                    if (item.BatchRequired)
                    {
                        if (string.IsNullOrEmpty(item.BatchNumber) || (item.ExpiryDate != null && (DateTime)item.ExpiryDate <= this.GetCurrentDate().Date) || item.BatchSupplierId == Guid.Empty)
                        {
                            batchitemsValid = false;

                            sb1.Append(item.UniqueCode + " " + item.Description);
                            sb1.Append("\n");
                        }
                    }
                }

                if (!batchitemsValid)
                {
                    this.RaiseConfirmInteractionRequest("Invalid Batch Required Items found", sb1.ToString(),
                         confirmed =>
                         {
                             if (!confirmed)
                             {
                                 CreateSoftPack();
                             }

                         });
                    // Returning here keeps CreateSoftPack from running before the operator
                    // answers. The callback alone decides whether production goes ahead.
                    return;
                }

                CreateSoftPack();
            }
            else
            {
                string invalidPackItemString = sb.ToString();

                this.RaiseNotificationRequest("Invalid Pack Items", invalidPackItemString);
            }

        }

        /// <summary>
        /// Subscribes SaveSoftPack before opening the quantity and transfer point popup, which
        /// receives the pack's transfer point as its default. SoftPack must be loaded, because its
        /// TranferPointId is read here.
        /// </summary>
        private void CreateSoftPack()
        {
                var query = new UriQuery();
                query.Add("DefaultTransferPoint", SoftPack.TranferPointId.ToString());

                this.EventAggregator.GetEvent<CompositePresentationEvent<SoftPackFullDTO>>().Subscribe(SaveSoftPack);
                this.NavigateToView("PopupRegion", "SelectTransferPointQuantityView", query);
        }

        /// <summary>
        /// Unsubscribes first, so each popup result is handled once. A result counts as valid only
        /// with a positive quantity and a selected transfer point. The lot number is the pack's
        /// current lot plus one, so lot 7 produces lot 8. The rows and expiry date are prepared
        /// before base.Save runs; DispatchSaveRequest and OnSaved in this class are the overrides
        /// on that save path.
        /// </summary>
        private void SaveSoftPack(SoftPackFullDTO softPack)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<SoftPackFullDTO>>().Unsubscribe(SaveSoftPack);

            if (softPack.Quantity > 0 && softPack.TransferPointId != Guid.Empty)
            {
                this.Model.PackId = this.SoftPack.Id;
                this.Model.LotNumber = this.SoftPack.Lot + 1;
                this.Model.Quantity = softPack.Quantity;
                this.Model.TransferPointId = softPack.TransferPointId;
                CreateSoftPackItems(Model);
                SetExpiryDate();
                base.Save();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Please complete the quantity and transfer point selection process again");
                string errorHeading = "Produce Soft pack failed";

                // A quantity of -1 is treated as a cancelled popup: the heading changes and no
                // field-specific lines are added. Any other failure lists each missing part, so
                // quantity 0 with no transfer point gives both lines.
                if (softPack.Quantity == -1)
                {
                    errorHeading = "Produce Soft pack cancelled";
                }
                else
                {
                    if (softPack.Quantity == 0)
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append("Quantity must be greater than 0");
                    }
                    if (softPack.TransferPointId == Guid.Empty)
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append("Transfer Point Must Be Selected");
                    }
                }

                this.RaiseNotificationRequest(errorHeading, sb.ToString());
            }
        }

        private int SetLotNumber()
        {
            return this.SoftPack.Lot + 1;
        }

        /// <summary>
        /// Replaces the model's items with one DTO per row, in SortOrder order, renumbered from 1
        /// with no gaps. Rows at sort orders 2, 5 and 9 are saved as 1, 2 and 3. Linen rows have no
        /// StockId, and those rows are sent with Guid.Empty instead.
        /// </summary>
        private void CreateSoftPackItems(SoftPackFullDTO softPack)
        {
            softPack.SoftPackItems = new List<SoftPackItemDTO>();

            int counter = 0;
            foreach (SoftPackItemViewModel si in this.SoftPackItems.OrderBy(x => x.SortOrder))
            {
                counter++;
                SoftPackItemBatchDTO softPackItemBatch = new SoftPackItemBatchDTO();
                softPackItemBatch.Id = si.BatchId;
                softPackItemBatch.BatchNumber = si.BatchNumber;
                softPackItemBatch.SupplierId = si.BatchSupplierId;
                if (si.ExpiryDate != null)
                {
                    softPackItemBatch.ExpiryDate = si.ExpiryDate.Value;
                }
                softPackItemBatch.Id = si.BatchId;
                softPack.SoftPackItems.Add(new SoftPackItemDTO
                {
                    Quantity = si.Quantity,
                    StockId = si.StockId ?? Guid.Empty,
                    SoftPackItemBatchId = si.BatchId,
                    LinenId = si.LinenId,
                    Cycle = si.LinenCycle,
                    SoftPackId = this.SoftPack.Id,
                    SortOrder = counter,
                });
            }
        }
        private bool ValidateBatchItems()
        {
            bool batchItemsValid = true;
            bool produceSoftpack = true;

            StringBuilder sb1 = new StringBuilder();
            sb1.Append("Following soft pack items contains invalid batch record. Do you want to update the valid batch item");
            sb1.Append("\n");

            foreach (SoftPackItemViewModel item in this.SoftPackItems)
            {
                if (item.BatchRequired)
                {
                    if (string.IsNullOrEmpty(item.BatchNumber) || (item.ExpiryDate != null && (DateTime)item.ExpiryDate <= this.GetCurrentDate().Date) || item.BatchSupplierId == Guid.Empty)
                    {
                        batchItemsValid = false;

                        sb1.Append(item.UniqueCode + " " + item.Description);
                        sb1.Append("\n");
                    }
                }
            }

            if (!batchItemsValid)
            {

                this.RaiseConfirmInteractionRequest("Invalid Batch Required Items found", sb1.ToString(),
                     confirmed =>
                     {
                         if (confirmed)
                         {
                             produceSoftpack = false;
                         }
                     });
            }

            return produceSoftpack;
        }

        /// <summary>
        /// The manufacture date is the cached server date, including its time part. The shelf life
        /// is the pack's override in days when one is set, otherwise the SoftPackShelfLifeMonths
        /// setting. Any row whose batch expires earlier pulls the pack expiry down to that date.
        /// For example, a 30-day override and one batch expiring 10 days after manufacture give an
        /// expiry 10 days after manufacture.
        /// </summary>
        private void SetExpiryDate()
        {
            _manufacturerDate = this.GetCurrentDate();

            if (SoftPack.PackShelfLifeOverride != null)
            {
                _expiryDate = _manufacturerDate.AddDays((double)SoftPack.PackShelfLifeOverride.Value);
            }
            else
            {
                _expiryDate = _manufacturerDate.AddMonths((Int32)this.SettingService.GetNumberSetting(SettingEnum.SoftPackShelfLifeMonths));
            }

            foreach (SoftPackItemViewModel item in this.SoftPackItems)
            {
                if (item.ExpiryDate.HasValue)
                {
                    if (item.ExpiryDate.Value < _expiryDate)
                    {
                        _expiryDate = item.ExpiryDate.Value;
                    }
                }
            }
        }

        #region Remove Item
        private bool CanRemoveItem()
        {
            return this.SelectedSoftPackItem != null;
        }

        /// <summary>
        /// Throws when nothing is selected, so it must only run while CanRemoveItem holds. The
        /// removal goes through SoftPackItems with the handler attached, so the produce command is
        /// re-queried. Focus returns to the scan box whether or not the removal is confirmed.
        /// </summary>
        private void RemoveItem()
        {
            if (!CanRemoveItem())
            {
                throw new InvalidOperationException();
            }

            this.RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", this.SelectedSoftPackItem.Description),
                c =>
                {
                    if (c)
                    {
                        this.SoftPackItems.Remove(this.SelectedSoftPackItem);
                    }

                    this.IsScanFocused = true;
                });
        }
        #endregion

        #endregion

        #region Batch Command
        /// <summary>
        /// Batch editing is offered only for a selected row whose item requires a batch.
        /// </summary>
        private bool CanEditBatch()
        {
            bool canEditBatch = false;
            if (SelectedSoftPackItem != null)
            {
                if (SelectedSoftPackItem.BatchRequired)
                {
                    canEditBatch = true;
                }
            }

            return canEditBatch;
        }

        /// <summary>
        /// Subscribes SaveBatchInfo to BatchInfoUpdateEvent, then opens the batch popup when
        /// CanEditBatch holds.
        /// </summary>
        private void EditBatch()
        {
            this.EventAggregator.GetEvent<BatchInfoUpdateEvent>().Subscribe(SaveBatchInfo);
            if (CanEditBatch())
            {
                this.OpenBatchView();
            }
        }
        /// <summary>
        /// Same as EditBatch without the CanEditBatch check. It is used after a scan, where
        /// AddStock has already selected the batch-required row.
        /// </summary>
        private void UpdateBatch()
        {
            this.EventAggregator.GetEvent<BatchInfoUpdateEvent>().Subscribe(SaveBatchInfo);
          
            this.OpenBatchView();
        }

        /// <summary>
        /// Passes the selected row's batch details to the popup. Missing supplier, expiry or batch
        /// number are sent as empty strings, so every key is always present. The expiry uses
        /// DateTime.ToString, which follows the current culture.
        /// </summary>
        private void OpenBatchView()
        {
            var query = new UriQuery();
            query.Add("id", SelectedSoftPackItem.BatchId.ToString());
            if (SelectedSoftPackItem.BatchSupplierId != Guid.Empty)
            {
                query.Add("SupplierId", SelectedSoftPackItem.BatchSupplierId.ToString());
            }
            else
            {
                query.Add("SupplierId", string.Empty);
            }
            if (SelectedSoftPackItem.ExpiryDate != null)
            {
                query.Add("ExpiryDate", SelectedSoftPackItem.ExpiryDate.Value.ToString());
            }
            else
            {
                query.Add("ExpiryDate", string.Empty);
            }
            if (!string.IsNullOrEmpty(SelectedSoftPackItem.BatchNumber))
            {
                query.Add("BatchNumber", SelectedSoftPackItem.BatchNumber.ToString());
            }
            else
            {
                query.Add("BatchNumber", string.Empty);
            }

            this.NavigateToView("PopupRegion", "AddEditBatchInfoView", query);
        }

        /// <summary>
        /// Unsubscribes so the handler runs once per popup. For rows with a StockId, the batch is
        /// tied to that stock, marked active and given an empty Id, so the server stores it as a
        /// new batch rather than updating the existing one. The saved batch returned by the server
        /// is then copied onto the selected row.
        /// </summary>
        private void SaveBatchInfo(SoftPackItemBatchDTO softPackItemBatch)
        {
            this.EventAggregator.GetEvent<BatchInfoUpdateEvent>().Unsubscribe(SaveBatchInfo);

            if (SelectedSoftPackItem.StockId != null)
            {
                softPackItemBatch.StockId = (Guid)SelectedSoftPackItem.StockId;
                softPackItemBatch.IsActive = true;
                softPackItemBatch.Id = Guid.Empty;
            }

            DataService.DispatchRequest<SaveSoftPackItemBatchResquest, SaveSoftPackItemBatchResponse>(
                new SaveSoftPackItemBatchResquest
                {
                    Entity = softPackItemBatch,
                },
                response =>
                {
                    UpdateBatchData(response.Entity);
                });
        }

        /// <summary>
        /// The row is changed only when the returned batch has a number; a blank number leaves the
        /// row untouched. The handler is detached around the change, as in the other bulk updates.
        /// </summary>
        private void UpdateBatchData(SoftPackItemBatchDTO softPackItemBatch)
        {
            _softPackItems.CollectionChanged -= _packItemChangeHandler;
            if (!string.IsNullOrEmpty(softPackItemBatch.BatchNumber))
            {
                SelectedSoftPackItem.BatchNumber = softPackItemBatch.BatchNumber;
                SelectedSoftPackItem.BatchId = softPackItemBatch.Id;
                SelectedSoftPackItem.BatchSupplierId = softPackItemBatch.SupplierId;
                SelectedSoftPackItem.ExpiryDate = softPackItemBatch.ExpiryDate;
                SelectedSoftPackItem.Supplier = softPackItemBatch.SupplierName;
            }
            _softPackItems.CollectionChanged += _packItemChangeHandler;
            this.RaisePropertyChanged(() => this.SoftPackItems);
        }

        #endregion

        #region Linen Command
        /// <summary>
        /// Each linen command subscribes a different handler to the same UpdateLinenEvent before
        /// opening its popup. Registering saves the linen first, adding uses the popup result
        /// directly, and usage updates an existing row.
        /// </summary>
        private void RegisterLinen()
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Subscribe(SaveLinenData);

            this.NavigateToView("PopupRegion", "RegisterLinenView");
        }

        private void AddLinen()
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Subscribe(AddSoftPackItem);

            this.NavigateToView("PopupRegion", "AddLinenView");
        }

        private void LinenUsage()
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Subscribe(UpdateLinenData);

            this.NavigateToView("PopupRegion", "LinenUsageView");
        }

        /// <summary>
        /// Acts only when the popup returned a unique code and IsUpdateSoftPackItem is set. After a
        /// successful save, the supplier name from the popup is copied onto the saved entity and
        /// the flag is forced to true so AddSoftPackItem accepts it. A failed save shows the
        /// server's failure reason.
        /// </summary>
        private void SaveLinenData(LinenDTO linen)
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Unsubscribe(SaveLinenData);

            if (!string.IsNullOrEmpty(linen.UniqueCode) && linen.IsUpdateSoftPackItem)
            {
                DataService.DispatchRequest<SaveLinenResquest, LinenResponse>(
                   new SaveLinenResquest
                   {
                       Entity = linen,
                   },
                   response =>
                   {
                       if (response.IsSuccess)
                       {
                           response.Entity.SupplierName = linen.SupplierName;
                           response.Entity.IsUpdateSoftPackItem = true;
                           AddSoftPackItem(response.Entity);
                       }
                       else
                       {
                           this.RaiseNotificationRequest("Register Linen failed", response.FailureReason);
                       }
                   });
            }
        }

        /// <summary>
        /// Needs a non-empty linen Id and IsUpdateSoftPackItem. Only one row is kept per linen Id,
        /// and an existing row is left unchanged. A new row has quantity 1 and carries the linen's
        /// cycle plus one, so linen at cycle 4 appears with LinenCycle 5.
        /// </summary>
        private void AddSoftPackItem(LinenDTO linen)
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Unsubscribe(AddSoftPackItem);

            if (linen.Id != Guid.Empty && linen.IsUpdateSoftPackItem)
            {
                _softPackItems.CollectionChanged -= _packItemChangeHandler;

                SoftPackItemViewModel softPackItem = _softPackItems.Where(spi => spi.LinenId == linen.Id)
                                                                    .FirstOrDefault();

                if (softPackItem == null)
                {
                    this._highestSortOrder += 1;
                    softPackItem = new SoftPackItemViewModel
                    {
                        UserCode = linen.UniqueCode,
                        Description = linen.Description,
                        Supplier = linen.SupplierName,
                        LinenCycle = linen.Cycle + 1,
                        MaxCycles = linen.MaxCycles,
                        Quantity = 1,
                        LinenId = linen.Id,
                        SortOrder = this._highestSortOrder
                    };
                    _softPackItems.Add(softPackItem);
                    this.SelectedSoftPackItem = softPackItem;
                }
                _softPackItems.CollectionChanged += _packItemChangeHandler;
                this.RaisePropertyChanged(() => this.SoftPackItems);
            }
        }

        /// <summary>
        /// Like SaveLinenData, this saves the linen from the usage popup. On success it updates the
        /// matching row instead of adding one.
        /// </summary>
        private void UpdateLinenData(LinenDTO linen)
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Unsubscribe(UpdateLinenData);

            if (!string.IsNullOrEmpty(linen.UniqueCode) && linen.IsUpdateSoftPackItem)
            {
                DataService.DispatchRequest<SaveLinenResquest, LinenResponse>(
                   new SaveLinenResquest
                   {
                       Entity = linen,
                   },
                   response =>
                   {
                       if (response.IsSuccess)
                       {
                           response.Entity.SupplierName = linen.SupplierName;
                           UpdateSoftPackItem(response.Entity);
                       }
                       else
                       {
                           this.RaiseNotificationRequest("Linen usage update failed", response.FailureReason);
                       }
                   });
            }
        }

        /// <summary>
        /// Finds the row for the linen Id. Linen that has reached its maximum is removed, otherwise
        /// the row's cycle becomes the linen's cycle plus one. With MaxCycles 50, cycle 50 removes
        /// the row and cycle 49 sets LinenCycle to 50. Linen with no row here changes nothing.
        /// </summary>
        private void UpdateSoftPackItem(LinenDTO linen)
        {
            this.EventAggregator.GetEvent<UpdateLinenEvent>().Unsubscribe(UpdateSoftPackItem);

            if (linen.Id != Guid.Empty)
            {
                _softPackItems.CollectionChanged -= _packItemChangeHandler;

                SoftPackItemViewModel softPackItem = _softPackItems.Where(spi => spi.LinenId == linen.Id)
                                                                    .FirstOrDefault();
                if (softPackItem != null)
                {
                    if (linen.Cycle >= linen.MaxCycles)
                    {
                        _softPackItems.Remove(softPackItem);
                    }

                    if (linen.Cycle < linen.MaxCycles)
                    {
                        softPackItem.LinenCycle = linen.Cycle + 1;
                    }
                }

                _softPackItems.CollectionChanged += _packItemChangeHandler;
                this.RaisePropertyChanged(() => this.SoftPackItems);
            }
        }

        #endregion

        private bool CanEditQuantity()
        {
            return this.SelectedSoftPackItem != null;
        }

        /// <summary>
        /// Opens the quantity dialog seeded with the selected row's quantity, limited to the range
        /// 1 to 100. The result is applied only when the dialog is confirmed.
        /// </summary>
        private void EditQuantity()
        {
            if (!CanEditQuantity())
            {
                return;
            }

            Confirmation selectedQuantity = new Confirmation
            {
                Title = "Soff Pack Item Quantity",
                Content =  new EditQuantityViewModel
                {
                    MaxQuantity = 100,
                    MinQuantity = 1,
                    SelectedQuantity = SelectedSoftPackItem.Quantity,
                },
            };

            this._editQuantityRequest.Raise(
                selectedQuantity,
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        SetQuantity((EditQuantityViewModel)confirmation.Content);
                    }
                }
            );

        }

        /// <summary>
        /// A selection of 0 is turned into 1 before it is stored. Changing a row's quantity raises
        /// no collection change.
        /// </summary>
        private void SetQuantity(EditQuantityViewModel editQuantityViewModel)
        {
            if (editQuantityViewModel.SelectedQuantity == 0)
            {
                editQuantityViewModel.SelectedQuantity = 1;
            }

            SelectedSoftPackItem.Quantity = editQuantityViewModel.SelectedQuantity;
        }


        #region LocateStocks
        /// <summary>
        /// Handles the result of the lookup popup once, then unsubscribes. A null code means
        /// nothing was chosen, and only focus is restored.
        /// </summary>
        private void SetSelectedScannedCode(string code)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Unsubscribe(SetSelectedScannedCode);

            if (code != null)
            {
                // A code chosen in a lookup is fed through the normal scan path, so warnings and
                // batch checks still apply. The modifier is applied without its auto-enter, so
                // only this DoScan runs.
                _scannedCode = this.AuthorizationService.ScanValueApplyModifier(code).Code;
                this.RaisePropertyChanged(() => this.ScannedCode);
                this.DoScan.Execute(null);
            }

            IsScanFocused = true;
        }
        #endregion

        #region Locate Command
        /// <summary>
        /// Locate, find batch and batch-code lookups all open the same lookup view, differing only
        /// in FromFunction. Each feeds its chosen code back through SetSelectedScannedCode.
        /// </summary>
        private void LocateScanStocks()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Subscribe(SetSelectedScannedCode);

            var query = new UriQuery();
            query.Add("FromFunction", "Locate");

            this.NavigateToView("PopupRegion", "ScanSoftPackStockLookUpView", query);
        }
        #endregion

        #region Find Batch Command
        private void FindBatchItems()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Subscribe(SetSelectedScannedCode);

            var query = new UriQuery();
            query.Add("FromFunction", "FindBatch");

            this.NavigateToView("PopupRegion", "ScanSoftPackStockLookUpView", query);
        }
        #endregion

        #region Stocks requiring batch codes Command
        private void GetItemsBatchCodeRequired()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Subscribe(SetSelectedScannedCode);

            var query = new UriQuery();
            query.Add("FromFunction", "FindBatchCode");

            this.NavigateToView("PopupRegion", "ScanSoftPackStockLookUpView", query);
        }
        #endregion

        /// <summary>
        /// Fetches the label data for the saved pack. It then passes the produced quantity and the
        /// manufacture and expiry dates set before saving to the print service. If the label
        /// request fails, nothing is printed.
        /// </summary>
        private void PrintSoftPack(SoftPackDTO softPack)
        {
            DataService.DispatchRequest<GetSoftPackLabelRequest, SoftPackLabelResponse>(
                new GetSoftPackLabelRequest
                {
                    EntityId = softPack.Id,

                },
              response =>
              {
                  if (response.IsSuccess)
                  {
                      this.IAPPrintService.SoftPackPrintRequest(response.Entity, (int)softPack.Quantity, this._manufacturerDate, this._expiryDate);
                  }
              });
        }

        #region Properties

        public bool IsScanFocused
        {
            get { return this._isScanFocused; }
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    this.RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }
        public string Operator
        {
            get
            {
                return _operator;
            }

            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    this.RaisePropertyChanged(() => this.Operator);
                }
            }
        }

        /// <summary>
        /// The setter applies the scan modifier, so the stored code can differ from the value
        /// typed. The comparison uses the raw incoming value against the stored modified code. When
        /// the modifier asks for auto-enter, the scan runs at once without the operator pressing
        /// Enter.
        /// </summary>
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }

            set
            {
                if (_scannedCode != value)
                {
                    var modifyResult = this.AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifyResult.Code;

                    this.RaisePropertyChanged(() => this.ScannedCode);

                    if (modifyResult.IsAutoEnter)
                    {
                        this.DoScan.Execute(null);
                    }

                }
            }
        }

        public SoftPackScanStockResultDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }

            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    this.RaisePropertyChanged(() => this.LastScanResult);
                }
            }
        }

        public ObservableCollection<SoftPackItemViewModel> SoftPackItems
        {
            get { return _softPackItems; }
            set
            {
                if (_softPackItems != value)
                {
                    _softPackItems = value;
                    this.RaisePropertyChanged(() => this.SoftPackItems);
                }
            }
        }

        /// <summary>
        /// Changing the selection re-queries every selection-dependent command through
        /// OnItemSelected.
        /// </summary>
        public SoftPackItemViewModel SelectedSoftPackItem
        {
            get { return this._selectedSoftPackItem; }
            set
            {
                if (this._selectedSoftPackItem != value)
                {
                    this._selectedSoftPackItem = value;
                    this.RaisePropertyChanged(() => this.SelectedSoftPackItem);
                    this.OnItemSelected();
                }
            }
        }

        /// <summary>
        /// Assigning a different pack also refreshes SoftPackDescription and rebuilds every row
        /// from that pack, discarding the current rows.
        /// </summary>
        public GetSoftPackDTO SoftPack
        {
            get { return _softPack; }
            set
            {
                if (_softPack != value)
                {
                    _softPack = value;
                    this.RaisePropertyChanged(() => this.SoftPack);
                    this.RaisePropertyChanged(() => this.SoftPackDescription);
                    this.InitPackItems();
                }
            }
        }

        /// <summary>
        /// Empty when no pack is loaded; otherwise the code and description joined by " - ", so
        /// codes "SP1" and "Basic" give "SP1 - Basic".
        /// </summary>
        public string SoftPackDescription
        {
            get
            {
                if (_softPack == null)
                {
                    return string.Empty;
                }

                return _softPack.UniqueCode + " - " + _softPack.Description;
            }
        }

        /// <summary>
        /// Raised by EndScanProcess so the view can react once each scan has been handled.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest AddBatchInfoRequest
        {
            get { return this._addBatchInfoRequest; }
        }

        public IInteractionRequest EditQuantityRequest
        {
            get { return this._editQuantityRequest; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return this._largeNotificationView; }
        }

        /// <summary>
        /// Returns the cached server date when there is one. Otherwise it asks the server
        /// synchronously for the date at the default site location and falls back to the regional
        /// local time when the call fails. The value is kept until OnNavigatedToView clears it, so
        /// every expiry check in one visit uses the same moment. Callers compare against .Date,
        /// while SetExpiryDate uses the full value.
        /// </summary>
        private DateTime GetCurrentDate()
        {
            if (_serviceDateTime != null)
            {
                return _serviceDateTime.Value;
            }

            DateTimeResponse dateTimeResponse = this.DataService.DispatchRequest<GetDateTimeRequest, DateTimeResponse>(new GetDateTimeRequest
            {
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId,
            });

            if (dateTimeResponse != null && dateTimeResponse.IsSuccess)
            {
                _serviceDateTime = dateTimeResponse.DateTime;
            }
            else
            {
                _serviceDateTime = this.GetCurrentDateAndTimeInRegion();
            }
            return _serviceDateTime.Value;
        }
        #endregion

        #region EventHandlers
                       
        /// <summary>
        /// Each navigation clears the cached date, the scanned code and the last result and starts
        /// with an empty model before the base class handles the navigation.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _serviceDateTime = null;

            ScannedCode = null;
            this.LastScanResult = null;
            this.CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }


        #endregion

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SoftPackSaveSoftPack;
        }

        /// <summary>
        /// Loads the pack and calls back once the rows are built. The scan box gets focus straight
        /// away, without waiting for the load.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            GetPackItems(id, (response) =>
            {
                callback();
            });

            IsScanFocused = true;
        }

        /// <summary>
        /// The item list starts empty rather than null, so later code can replace or read it.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new SoftPackFullDTO();
            Model.SoftPackItems = new List<SoftPackItemDTO>();
        }

        /// <summary>
        /// Sends the whole model to the server and passes the saved entity returned by the server
        /// on to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SoftPackFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveSoftPackResquest, SaveSoftPackResponse>(
                new SaveSoftPackResquest
                {
                    Entity = this.Model,
                },
                response =>
                {
                    onSaved(response.Entity);
                });
        }

        /// <summary>
        /// Runs the base save handling first, then prints labels for the saved entity.
        /// </summary>
        protected override void OnSaved(SoftPackFullDTO entity)
        {
            base.OnSaved(entity);

            this.PrintSoftPack(entity);
        }

        /// <summary>
        /// Publishes Enable after the base activation and Disable before the base deactivation, so
        /// the session user control is enabled only while this view is active.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>()
                           .Publish(SessionUserControlEnum.Enable);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>()
                           .Publish(SessionUserControlEnum.Disable);

            base.OnViewDeactivated();
        }

        private void SetSupplierList(IList<ForeignKeyItem> list)
        {
            _supplierList = new ObservableCollection<ForeignKeyItem>(list);
        }
    }
}
