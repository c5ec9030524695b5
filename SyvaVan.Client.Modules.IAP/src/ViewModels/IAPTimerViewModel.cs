/*
 * Two MEF-exported Prism view models for the IAP module. IAPTimerViewModel takes a scanned,
 * auto-entered or looked-up code and sends it to the server as an IAPPackTimerRequest. A Valid
 * result goes through the pack alert check, then a save request, then a fresh search. Its Packed
 * and Start Timer commands take the selected search result straight to the alert check without a
 * server scan. IAPAddBatchToStockViewModel edits a BatchIssueHistoryDTO in the popup region,
 * resolving stock from a scanned code; a pending save resumes after that asynchronous lookup, and
 * the saved entity goes back through the region's Context.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using IAP = SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
#pragma warning disable 1591 // remove warning for no comment and instead of Unity using MEF for loading the views.
    /// <summary>
    /// Pack timer screen over a search of packs. KeepAlive = false means Prism removes the view
    /// from its region when it is deactivated, so each visit starts with a new instance.
    /// </summary>
    [Export(typeof(IIAPTimerViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPTimerViewModel : SearchResultsViewModel<ScanPackLookUpFilterDTO, PackHeaderDTO>, IIAPTimerViewModel
    {
        private string _operator;
        private string _scannedCode;
        private DelegateCommand _packLookUpCommand;
        private DelegateCommand _packedCommand;
        private DelegateCommand _scannedPackCommand;
        private DelegateCommand _startTimerCommand;
        private bool _isScanFocused;
        /// <summary>
        /// Null means no scan result is shown; OnNavigatedToView resets it to null.
        /// </summary>
        private ScanStatusEnum? _scanStatus;
        private string _scanInformation;
        private string _code;
        /// <summary>
        /// Id of the server scan record from the latest GetPackRequest, cleared when each request
        /// starts. It is used only to annotate that record when the alert check refuses the pack.
        /// </summary>
        private Guid? _scanResultId;
        /// <summary>
        /// True only from a lookup-popup selection until the response to the scan it starts
        /// arrives.
        /// </summary>
        private bool _isLookupCode;

        [ImportingConstructor]
        public IAPTimerViewModel()
        {
            // Can-execute predicates are re-read only on RaiseCanExecuteChanged: the scan command
            // when ScannedCode changes, and the pack and start-timer commands when the selection
            // changes.
            this._packLookUpCommand = new DelegateCommand(this.IAPScanPackLookUp);
            this._packedCommand = new DelegateCommand(this.IAPPacked, this.CanPack);
            this._scannedPackCommand = new DelegateCommand(this.IAPPackTimerScan, this.CanScanPack);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            this._startTimerCommand = new DelegateCommand(this.StartTimer,this.CanStartTimer);
        }


        public override string Title { get { return "IAP Timer"; } }

        public string Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                if (this._operator != value)
                {
                    this._operator = value;
                    this.RaisePropertyChanged(() => this.Operator);
                }
            }
        }

        /// <summary>
        /// The setter compares the raw incoming value but stores the code returned by
        /// ScanValueApplyModifier, so the stored text can differ from what was assigned.
        /// </summary>
        public string ScannedCode
        {
            get { return this._scannedCode; }
            set
            {
                if (this._scannedCode != value)
                {
                    var result = this.AuthorizationService.ScanValueApplyModifier(value);
                    this._scannedCode = result.Code;
                    this.RaisePropertyChanged(() => this.ScannedCode);
                    // Re-evaluates CanScanPack so the scan command enables as soon as the code is
                    // non-empty.
                    this._scannedPackCommand.RaiseCanExecuteChanged();

                    // When the modifier reports auto-enter, the scan starts at once.
                    // IAPPackTimerScan throws InvalidOperationException if the stored code is null
                    // or empty.
                    if (result.IsAutoEnter)
                    {
                        this.ScannedPackCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Code shown for the current pack. It comes from the server's identified code after a
        /// scan, or from the selected result's code on the Packed and Start Timer paths.
        /// </summary>
        public string Code
        {
            get
            {
                return this._code;
            }
            set
            {
                if (this._code != value)
                {
                    this._code = value;
                    this.RaisePropertyChanged(() => this.Code);
                }
            }
        }

        public ScanStatusEnum? ScanStatus
        {
            get
            {
                return this._scanStatus;
            }
            set
            {
                if (_scanStatus != value)
                {
                    this._scanStatus = value;
                    this.RaisePropertyChanged(() => this.ScanStatus);
                }
            }
        }
        public string ScanInformation
        {
            get
            {
                return this._scanInformation;
            }
            set
            {
                if (this._scanInformation != value)
                {
                    this._scanInformation = value;
                    this.RaisePropertyChanged(() => this.ScanInformation);
                }
            }
        }

        public bool IsScanFocused
        {
            get
            {
                return this._isScanFocused;
            }
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    this.RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        public ICommand PackLookUp
        {
            get { return this._packLookUpCommand; }
        }

        public ICommand PackedCommand
        {
            get { return this._packedCommand; }
        }

        public ICommand ScannedPackCommand
        {
            get { return this._scannedPackCommand; }
        }

        public ICommand StartTimerCommand
        {
            get { return this._startTimerCommand; }
        }

        /// <summary>
        /// Raised after every scan outcome so the view can react; the notification carries no
        /// content.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }


        /// <summary>
        /// Handles the result published by the lookup popup. It does nothing beyond unsubscribing
        /// once the active module is no longer IAP. A null result only returns focus to the scan
        /// box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first means each IAPScanPackLookUp subscription handles at most one
            // published result.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(this.SetSelectedScannedCode);
            if (this.AuthorizationService.ActiveModule == ModuleEnum.IAP)
            {
                if (result != null)
                {
                    // This flag goes out with the next scan request and is cleared when its
                    // response arrives. The scan modifier is applied to the code here, and only
                    // the Execute call below starts a scan.
                    this._isLookupCode = true;
                    this._scannedCode = this.AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                    this.RaisePropertyChanged(() => this.ScannedCode);
                    this._scannedPackCommand.RaiseCanExecuteChanged();
                    this.ScannedPackCommand.Execute(null);
                }
                this.IsScanFocused = true;             
            }    
        }

        /// <summary>
        /// Subscribes before navigating so the popup's published result is not missed. The current
        /// Filter is passed to the popup as its navigation parameter.
        /// </summary>
        private void IAPScanPackLookUp()
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(this.SetSelectedScannedCode);
            this.NavigateToView("PopupRegion", "ScanPackLookUpView", null, this.Filter);
        }

        /// <summary>
        /// Packing is allowed only for a selected pack whose status is Sterilized or Refurbished.
        /// </summary>
        private bool CanPack()
        {
            return this.SelectedResult != null && (this.SelectedResult.Status == TrackedEntityStatusEnum.Sterilized ||
                                                   this.SelectedResult.Status == TrackedEntityStatusEnum.Refurbished);
        }

        /// <summary>
        /// Throws InvalidOperationException if invoked while CanPack is false.
        /// </summary>
        private void IAPPacked()
        {

            if (!this.CanPack())
            {
                throw new InvalidOperationException();
            }
            
            // Assigning through the ScannedCode setter applies the scan modifier. When the
            // modifier reports auto-enter, this also starts a server scan through
            // ScannedPackCommand.
            this.ScannedCode = this.SelectedResult.UniqueCode;
            // Code receives the modified value, because the ScannedCode getter returns what the
            // setter stored.
            this.Code = this.ScannedCode;
             
            // Scan pack.
            this.GetPackAlerts(this.SelectedResult);
        }

        /// <summary>
        /// Starting the timer is allowed only for a selected pack whose status is Uncertified.
        /// </summary>
        private bool CanStartTimer()
        {
            return this.SelectedResult != null && this.SelectedResult.Status == TrackedEntityStatusEnum.Uncertified;
        }

        /// <summary>
        /// Follows the same steps as IAPPacked; only the status gate differs.
        /// </summary>
        private void StartTimer()
        {
            if(!this.CanStartTimer())
            { 
                throw new InvalidOperationException();
            }

            this.ScannedCode = this.SelectedResult.UniqueCode;
            this.Code = this.ScannedCode;
            
            // Scan pack.
            this.GetPackAlerts(this.SelectedResult);
        }

        /// <summary>
        /// Only null and empty fail this check; a whitespace-only code passes and is sent to the
        /// server.
        /// </summary>
        private bool CanScanPack()
        {
            return this.ScannedCode != null && this.ScannedCode != string.Empty;
        }

        private void IAPPackTimerScan()
        {
            if (!this.CanScanPack())
            {
                throw new InvalidOperationException();
            }
            this.GetPackRequest();
        }

        /// <summary>
        /// Sends the current code and the lookup flag. The response clears the flag, records the
        /// scan id and shows status, information and identified code. Only a Valid status continues
        /// to the alert check, using the server's Pack; any other status stops after the
        /// notification and leaves ScannedCode in place.
        /// </summary>
        private void GetPackRequest()
        {
            this._scanResultId = null;
            this.DataService.DispatchRequest<IAPPackTimerRequest, ScannedPackResponse>(new IAPPackTimerRequest { ScanRequest = new ScanRequestDTO { ScannedCode = this.ScannedCode, IsLookupCode = this._isLookupCode } }, response =>
            {
                this._isLookupCode = false;
                this._scanResultId = response.ScanPackResult.Id;
                this.ScanStatus = response.ScanPackResult.Status;
                this.ScanInformation = response.ScanPackResult.Information;
                this.Code = response.ScanPackResult.IdentifiedCode;

                this.ScannedCodeValidated.Raise(new Notification());
                if (this.ScanStatus == ScanStatusEnum.Valid)
                {
                    this.GetPackAlerts(response.ScanPackResult.Pack);
                }
            });
        }

        /// <summary>
        /// Acts only when scanId has a value other than Guid.Empty; a null or empty id sends
        /// nothing. The response is ignored.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId is Guid && scanId != Guid.Empty)
            {
                this.DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest { EntityId = scanId.Value, AdditionalInformation = additionalInformation}, response =>
                {
                });
            }
        }

        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// A pack with no alert or flag assigned is marked Valid and saved at once. Otherwise
        /// PackAlertService decides through the callback. On refusal, the pack is not saved. The
        /// reason is appended to the scan record: info "X" becomes "Scan Failed in client: Alert
        /// failed: X". The screen then shows Invalid, refocuses and reruns the search.
        /// </summary>
        private void GetPackAlerts(PackHeaderDTO pack)
        {
            if (!pack.IsAlertOrFlagAssigned)
            {
                this.ScanStatus = ScanStatusEnum.Valid;
                this.ScanInformation = "OK";
                this.SavePackingRequest(pack);
            } 
            else
            {
                this.PackAlertService.GetPackAlerts(new PackAlertRequirement
                                                    {
                                                        PackDetailId = pack.PackDetailId,
                                                        ScannedArea = ScannedAreaEnum.IAP,
                                                        Callback = (canProceed, info) =>
                                                        {
                                                            if (canProceed)
                                                            {
                                                                this.ScanStatus = ScanStatusEnum.Valid;
                                                                this.ScanInformation = "OK";
                                                                this.SavePackingRequest(pack);
                                                            }
                                                            else
                                                            {
                                                                this.UpdateScanResultDetails(this._scanResultId, "Scan Failed in client: Alert failed: " + info);
                                                                this.ScanStatus = ScanStatusEnum.Invalid;
                                                                this.ScanInformation = info;
                                                                this.ScannedCodeValidated.Raise(new Notification());
                                                                this.IsScanFocused = true;
                                                                this.Search();
                                                            }
                                                        }
                                                    });
            }
        }

        /// <summary>
        /// After the server responds, the scan box is cleared through the setter, the view is
        /// notified and refocused, and the search is run again.
        /// </summary>
        private void SavePackingRequest(PackHeaderDTO pack)
        {
            this.DataService.DispatchRequest<SaveIAPPackTimerRequest, IAPPackTimerResponse>(new SaveIAPPackTimerRequest{Entity = new IAPPackTimerDTO { pack = pack }}, response =>
            {
                this.ScannedCode = string.Empty;
                this.ScannedCodeValidated.Raise(new Notification());
                this.IsScanFocused = true;
                this.Search();
            });
        }

        /// <summary>
        /// Base navigation runs first. The operator name is then refreshed and the scan state reset
        /// on every navigation to this view.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.Operator = this.AuthorizationService.OperatorFullName;
            this.ScannedCode = string.Empty;
            this.ScanStatus = null;
            this.ScanInformation = string.Empty;
            this.IsScanFocused = true;
        }

        /// <summary>
        /// The pack and start-timer predicates read SelectedResult, so both commands must be
        /// re-evaluated here.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._packedCommand.RaiseCanExecuteChanged();
            this._startTimerCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Publishes IAP on activation and Main on deactivation. On deactivation Main is published
        /// before the base handler runs.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.IAP);
        }

        protected override void OnViewDeactivated()
        {
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Main);
            base.OnViewDeactivated();
        }

    }

    /// <summary>
    /// Add/edit popup for a batch issue record; every field is read from and written to Model.
    /// </summary>
    [Export(typeof(IIAPAddBatchToStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPAddBatchToStockViewModel : AddEditRecordViewModel<BatchIssueHistoryDTO>, IIAPAddBatchToStockViewModel
    {
        private DelegateCommand _commodityQuickFindCommand;
        private bool _isScanFocused;
        private DelegateCommand _scanCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _validateAndSaveCommand;
        /// <summary>
        /// Set by ValidateAndSave so the asynchronous stock lookup in ValidatePack goes on to Save.
        /// Reset in InitViewData.
        /// </summary>
        private bool _isSaving;

        [ImportingConstructor]
        public IAPAddBatchToStockViewModel()
        {
            this._commodityQuickFindCommand = new DelegateCommand(this.CommodityQuickFind);
            this._scanCommand = new DelegateCommand(this.GetStockRequest);
            this._validateAndSaveCommand = new DelegateCommand(this.ValidateAndSave);
            this._cancelCommand = new DelegateCommand(this.Cancel);
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            this.Validator = new Common.Validation.IAP.BatchIssueHistoryValidator();
        }

        /// <summary>
        /// The getter returns an empty string when Model or its code is null. The setter writes
        /// straight into Model, so it needs Model to exist.
        /// </summary>
        public string ScannedCode
        {
            get { return this.Model != null && this.Model.ScannedCode != default(string) ? this.Model.ScannedCode : string.Empty; }
            set
            {
                if (this.Model.ScannedCode != value)
                {
                    this.Model.ScannedCode = value;
                    this.RaisePropertyChanged(() => this.ScannedCode);
                }
            }
        }

        public bool IsScanFocused
        {
            get
            {
                return this._isScanFocused;
            }
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    this.RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        /// <summary>
        /// Returns 1 when no Model exists, the same default CreateDefaultModel gives.
        /// </summary>
        public int Quantity
        {
            get { return this.Model != null ? this.Model.Quantity : 1; }
            set
            {
                if (this.Model.Quantity != value)
                {
                    this.Model.Quantity = value;
                    this.RaisePropertyChanged(() => this.Quantity);
                }
            }
        }

        public string BatchNumber
        {
            get { return this.Model != null && this.Model.BatchNumber != default(string) ? this.Model.BatchNumber : string.Empty; }
            set
            {
                if (this.Model.BatchNumber != value)
                {
                    this.Model.BatchNumber = value;
                    this.RaisePropertyChanged(() => this.BatchNumber);
                }
            }
        }

        public DateTime? ExpiryDate
        {
            // Returns null when there is no Model or no expiry date.
            get { return this.Model != null && this.Model.ExpiryDate != default(DateTime?) ? this.Model.ExpiryDate : default(DateTime?); }
            set
            {
                if (this.Model.ExpiryDate != value)
                {
                    this.Model.ExpiryDate = value;
                    this.RaisePropertyChanged(() => this.ExpiryDate);
                }
            }
        }

        public ICommand DoScan
        {
            get { return this._scanCommand; }
        }

        public ICommand CancelCommand
        {
            get { return this._cancelCommand; }
        }

        public ICommand CommodityQuickFindCommand
        {
            get { return this._commodityQuickFindCommand; }
        }

        public ICommand ValidateAndSaveCommand
        {
            get { return this._validateAndSaveCommand; }
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// A blank or whitespace-only code sends no request. Otherwise the returned stock, possibly
        /// null, is stored on Model and checked by ValidatePack.
        /// </summary>
        private void GetStockRequest()
        {
            if (!string.IsNullOrWhiteSpace(this.ScannedCode))
            {
                this.DataService.DispatchRequest<GetStockByScanValueRequest, StockByScanValueResponse>(new GetStockByScanValueRequest {ScannedCode = this.ScannedCode}, response =>
                {
                    this.Model.Stock = response.Entity;
                    this.ValidatePack();
                });
            }
        }

        /// <summary>
        /// Null stock replaces Model with a fresh default, discarding the code, batch number,
        /// quantity and expiry entered so far. After the notification is dismissed, the view is
        /// notified and refocused. Known stock proceeds to Save only while a save is pending.
        /// </summary>
        private void ValidatePack()
        {
            if (this.Model.Stock == null)
            {
                this.CreateDefaultModel();
                this.RaiseNotificationRequest("Batch Issue", "The Stock item is not recognised", () =>
                {
                    this.ScannedCodeValidated.Raise(new Notification());
                    this.IsScanFocused = true;
                });
            }
            else if (this._isSaving)
            {
                this.Save();
            }
        }

        /// <summary>
        /// Clears the popup region's Context before going back. DispatchSaveRequest instead sets it
        /// to the saved entity.
        /// </summary>
        private void Cancel()
        {
            this.RegionManager.Regions["PopupRegion"].Context = null;
            this.GoBack();
        }

        /// <summary>
        /// If stock is already resolved, Save runs at once. Otherwise the lookup runs first and
        /// ValidatePack saves when the stock is found. With a blank code no lookup is sent, so
        /// nothing is saved yet.
        /// </summary>
        private void ValidateAndSave()
        {
            this._isSaving = true;
            if (this.Model.Stock == null)
            {
                this.GetStockRequest();
            }
            else
            {
                this.Save();
            }           
        }

        [Import]
        public Client.Modules.CrossModule.ViewModels.ICommonViewModel CommonViewModel { get; set; }

        /// <summary>
        /// Resets Model, then opens the stock search popup. Its selection comes back through
        /// StockSelectedEvent to StockSelected.
        /// </summary>
        private void CommodityQuickFind()
        {
            this.CreateDefaultModel();
            this.NavigateToView("PopupRegion", "StockSearchResultView", null, null);
        }

        /// <summary>
        /// The code is cleared first, so a null selection leaves it empty. A real selection fills
        /// in the stock's code and runs DoScan, which looks the stock up.
        /// </summary>
        private void StockSelected(StockHeaderDTO stock)
        {
            this.ScannedCode = string.Empty;
            if (stock != null)
            {
                this.ScannedCode = stock.UniqueCode;
                this.DoScan.Execute(null);
            }
            this.IsScanFocused = true;               
        }

        /// <summary>
        /// A Model Id of Guid.Empty means a new record, which gets the "Add Batch" title and an
        /// empty scan code. _isSaving is reset so no earlier save request carries over.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            this.IsScanFocused = true;
            this._isSaving = false;
            if (this.Model.Id == Guid.Empty)
            {
                this.Title = "Add Batch";
                this.ScannedCode = string.Empty;
            }
            else
            {
                this.Title = "Edit Batch";
            }
               
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        /// <summary>
        /// Sets IsErrorReportingDisabled before replacing Model with a new record whose quantity is
        /// 1.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            this.IsErrorReportingDisabled = true;
            this.Model = new BatchIssueHistoryDTO {Quantity = 1};
        }
        /// <summary>
        /// On the server response, the saved entity is placed in the popup region's Context and the
        /// view navigates back.
        /// </summary>
        protected override void DispatchSaveRequest(Action<BatchIssueHistoryDTO> onSaved)
        {
            this.DataService.DispatchRequest<SaveBatchIssueHistoryRequest, BatchIssueHistoryResponse>(new SaveBatchIssueHistoryRequest {Entity = this.Model}, response =>
            {
                this.RegionManager.Regions["PopupRegion"].Context = response.Entity;
                this.GoBack();
            });
        }

        /// <summary>
        /// Saving requires the Write_Batch permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.Write_Batch;
        }

        /// <summary>
        /// Loads the record by id and assigns it to Model before invoking callback, so the base
        /// flow continues only once the model is present.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.DataService.DispatchRequest<GetBatchIssueHistoryRequest, BatchIssueHistoryResponse>(new GetBatchIssueHistoryRequest { EntityId = id }, response =>
            {
                this.Model = response.Entity;
                callback();
            });
        }

        /// <summary>
        /// StockSelected is subscribed only while this view is active and unsubscribed on
        /// deactivation.
        /// </summary>
        protected override void OnViewActivated()
        {
            this.EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(this.StockSelected);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            this.EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(this.StockSelected);
            base.OnViewDeactivated();
        }
#pragma warning restore 1591 // restore warning
    }
}
