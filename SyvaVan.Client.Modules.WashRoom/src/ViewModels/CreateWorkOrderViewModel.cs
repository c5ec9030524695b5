namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;

    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;

    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Requests.IAP;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.IAP;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Validation.Inventory;
    using SyvaVan.Common.Responses.Core;

    /// <summary>
    /// View-model class for the CreateWorkOrderView.
    /// </summary>
    [Export(typeof(ICreateWorkOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class CreateWorkOrderViewModel : AddEditRecordViewModel<WorkOrderDTO>, ICreateWorkOrderViewModel
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the CreateWorkOrderViewModel class.
        /// </summary>
        /// <param name="dataService">A data service implementation.</param>
        [ImportingConstructor]
        public CreateWorkOrderViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
            this._PackLookUpCommand = new DelegateCommand(ScanPackLookUp);
            this._validateAndSaveCommand = new DelegateCommand(this.ValidateAndSave);
            Filter = new ScanPackLookUpFilterDTO();
            this.Validator = new WorkOrderValidator();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the ScannedCodeValidated interaction request.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the code field should be focused.
        /// </summary>
        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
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
        /// Gets the list of Transfer Points.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return this._transferPoints; }
            set
            {
                if (this._transferPoints != value)
                {
                    this._transferPoints = value;
                    this.RaisePropertyChanged(() => this.TransferPoints);
                }
            }
        }

        /// <summary>
        /// Gets or sets the TransferPointId property value.
        /// </summary>
        public Guid TransferPointId
        {
            get { return this.Model.TransferPointId; }
            set
            {
                if (this.Model.TransferPointId != value)
                {
                    this.Model.TransferPointId = value;
                    this.RaisePropertyChanged(() => this.TransferPointId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the PackScannableCode property value.
        /// </summary>
        public string PackScannableCode
        {
            get
            {
                // Returns an empty string while no model exists, so bindings can read the code
                // before CreateDefaultModel has run. The setter and the other model-backed
                // properties do not have this guard.
                if (this.Model != null)
                    return this.Model.PackScannableCode;

                return string.Empty;
            }
            set
            {
                if (this.Model.PackScannableCode != value)
                {
                    this.Model.PackScannableCode = value;
                    this.RaisePropertyChanged(() => this.PackScannableCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Quantity property value.
        /// </summary>
        public int Quantity
        {
            get { return this.Model.Quantity; }
            set
            {
                if (this.Model.Quantity != value)
                {
                    this.Model.Quantity = value;
                    this.RaisePropertyChanged(() => this.Quantity);
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command for scan Pack LookUp
        /// </summary>
        public ICommand PackLookUp
        {
            get { return this._PackLookUpCommand; }
        }

        /// <summary>
        /// Gets the ValidateAndSave Command.
        /// </summary>
        public ICommand ValidateAndSaveCommand
        {
            get { return this._validateAndSaveCommand; }
        }

        /// <summary>
        /// Check,Validate and call to save
        /// </summary>
        private void ValidateAndSave()
        {
            // Nothing is sent when the code is empty or whitespace, so the command does nothing
            // until a code has been entered.
            if (!string.IsNullOrWhiteSpace(this.Model.PackScannableCode))
            {
                GetPackForWorkOrderRequest scanPackRequest = new GetPackForWorkOrderRequest();
                scanPackRequest.ScanRequest = new ScanRequestDTO
                                     {
                                         ScannedCode = this.PackScannableCode,
                                         IsLookupCode = _isLookupCode
                                     };

                // Sending request to server to retrieve data.
                this.DataService.DispatchRequest<GetPackForWorkOrderRequest, IAPScanPackFullResponse>(scanPackRequest, response =>
                {
                    // Clears the lookup flag once the server has answered. The next code is then
                    // treated as a typed or scanned code unless the lookup sets the flag again.
                    this._isLookupCode = false;
                    this.ValidatePack(response.ScanPackResult);
                });
            }
        }
        /// <summary>
        /// Check the scanned pack status
        /// </summary>
        /// <param name="result" type="ScanPackResultDTO">
        /// <para>
        /// The scan pack results
        /// </para>
        /// </param>
        /// <returns>
        /// void
        /// </returns>
        private void ValidatePack(ScanPackResultDTO result)
        {
            // Only Success, Warning and Failed are handled. Any other status leaves the screen
            // unchanged and nothing is saved.
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    this.OnScanSuccess(result);
                    break;
                case ScanStatusEnum.Warning:
                    this.OnScanWarning(result);
                    break;
                case ScanStatusEnum.Failed:
                    this.OnScanFailed(result);
                    break;
            }
        }

        /// <summary>
        /// Saves the work order.
        /// </summary>
        /// <param name="result" type="ScanPackResultDTO">
        /// <para>
        /// The scan pack results
        /// </para>
        /// </param>
        /// <returns>
        /// void
        /// </returns>
        private void OnScanSuccess(ScanPackResultDTO result)
        {
            this.Save();
        }

        /// <summary>
        /// Show Fail message for Work Order
        /// </summary>
        /// <param name="result" type="ScanPackResultDTO">
        /// <para>
        /// The scan pack results
        /// </para>
        /// </param>
        /// <returns>
        /// void
        /// </returns>
        private void OnScanFailed(ScanPackResultDTO result)
        {
            // The failure message is shown first. The code is cleared and the field gets focus
            // again for the next scan only after the user closes the notification.
            this.RaiseNotificationRequest(
                           "Create Work Order",
                           result.Information,
                           () =>
                           {
                               this.IsScanFocused = true;
                               this.PackScannableCode = string.Empty;
                           });
        }

        /// <summary>
        /// Dispatches a request to update the scan result of the scan transaction.
        /// </summary>
        /// <param name="scanId">An id of the scan transaction.</param>
        /// <param name="additionalInformation">The information message.</param>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Both a missing id and an empty Guid are skipped, so no update request is sent for a
            // scan the server never recorded.
            if (scanId.HasValue && scanId != Guid.Empty)
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response => { });
        }
        /// <summary>
        /// Handles warning result.
        /// </summary>
        /// <param name="result">The scanned result.</param>
        private void OnScanWarning(ScanPackResultDTO result)
        {
            this.DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications
                }
            }, response =>
            {
                // Keeps the scan result for RaiseWarningScreen and WarningConfirmed, which run
                // after this callback and read the pack details and scan id from it.
                this.scanPack = result;
                this.RaiseWarningScreen(response.Entity);
            });
        }

        /// <summary>
        /// Shows the warning dialog.
        /// </summary>
        /// <param name="dto">Warning details data transfer object.</param>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pack identity from the stored scan result onto the warning so the popup
            // can show which pack it is about. This assumes scanPack and its Pack were set by
            // OnScanWarning.
            dto.PackId = this.scanPack.Pack.Id;
            dto.PackCode = this.scanPack.Pack.UniqueCode;
            dto.PackDescription = this.scanPack.Pack.Description;
            dto.PackUserCode = this.scanPack.Pack.UserCode;
            dto.PackGIAI = this.scanPack.Pack.GIAI;

            this.SoundPlayerService.PlaySound("Failure.wav");

            // Subscribes before navigating so the confirmation from the warning popup is not
            // missed. WarningConfirmed unsubscribes on its first call, so each warning listens for
            // exactly one reply.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            // The popup region reads the warning from its Context, so the context is set before
            // the navigation request.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", new Uri("WarningView", UriKind.Relative));
        }

        /// <summary>
        /// Saves the pack to the server.
        /// </summary>
        /// <param name="dto">Dto object returned from the warning view.</param>
        private void WarningConfirmed(WarningDTO dto)
        {
            // Unsubscribes first, so a later warning that subscribes again is handled once and not
            // by a stale handler as well.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>()
                .Unsubscribe(WarningConfirmed);

            // A null reply means the warning was cancelled. The scan is then recorded on the
            // server as failed, the code is cleared and the field gets focus again for the next
            // scan.
            if (dto == null)
            {
                this.UpdateScanResultDetails(this.scanPack.Id, "Scan Failed in client: Warning cancelled");
                this.scanPack.Status = ScanStatusEnum.Failed;

                this.IsScanFocused = true;
                this.PackScannableCode = string.Empty;
            }
            else
            {
                this.scanPack.Status = ScanStatusEnum.Successful;
                this.scanPack.Information = "OK";
                this.Save();
            }
        }
        /// <summary>
        /// for scan Pack LookUp
        ///    
        /// </summary>
        /// <returns>
        /// void
        /// method call with no data
        /// </returns>
        private void ScanPackLookUp()
        {
            // Starts the lookup from a fresh model, which discards any code, quantity or transfer
            // point entered so far and resets Quantity to 1.
            CreateDefaultModel();
            // Subscribes before opening the lookup popup. SetSelectedScannedCode unsubscribes on
            // its first result, so each lookup takes one reply.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
               .Subscribe(SetSelectedScannedCode);

            Filter.IsTrackable = false;

            // The popup gets its own new filter object, not the Filter field, so later changes to
            // Filter do not reach the popup.
            this.NavigateToView("PopupRegion", "ScanPackLookUpView",
                           parameter: new ScanPackLookUpFilterDTO { IsTrackable = false });
        }
        /// <summary>
        /// Get result from pop-up
        /// </summary>
        /// <param name="result">
        /// <para>
        /// result parameter 
        /// </para>
        /// </param>
        /// <returns>
        /// void
        /// method call with no data
        /// </returns>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes even when the lookup was cancelled, which stops a later lookup from
            // running this handler twice.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
                .Unsubscribe(this.SetSelectedScannedCode);

            // A null result means the lookup was closed without a choice. Only focus is restored
            // and the current code is kept.
            if (result != null)
            {
                // Set before the code is assigned, so the next ValidateAndSave reports this as a
                // lookup code.
                _isLookupCode = true;
                this.PackScannableCode = result.UniqueCode;
                Filter.IsTrackable = null;
            }

            this.IsScanFocused = true;
        }
        #endregion

        #region Other Protected Methods

        /// <summary>
        /// Navigate to view for adding
        /// </summary>
        /// <returns>
        /// void
        /// method call with no data
        /// </returns>
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _dataService.GetAllTransferPoints(callback, false), SortTransferPoints);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // The title is set before the base method runs, so it is in place for whatever the
            // base does when adding.
            this.Title = "Create Work Order";

            base.OnNavigateToViewForAdding();
        }

        /// <summary>
        /// Create New Work Order
        /// </summary>
        /// <returns>
        /// void
        /// method call with no data
        /// </returns>
        protected override void CreateDefaultModel()
        {
            // Error reporting stays off for the new model, so validation errors are not shown
            // before the user has entered anything.
            this.IsErrorReportingDisabled = true;

            // A new work order starts with a quantity of 1.
            this.Model = new WorkOrderDTO { Quantity = 1 };
            this.IsScanFocused = true;
        }


        /// <summary>
        /// Saves the new work order.
        /// </summary>
        /// <param name="onSaved">The callback for the saved entity.</param>
        protected override void DispatchSaveRequest(Action<WorkOrderDTO> onSaved)
        {
            // The onSaved callback is not called here. On success the screen navigates back, and
            // on failure it stays open with no further action.
            this.DataService.DispatchRequest<SaveWorkOrderRequest, WorkOrderResponse>(
                new SaveWorkOrderRequest { Entity = this.Model },
                response =>
                {
                    if (response.IsSuccess)
                        this.GoBack();
                });
        }

        /// <summary>
        /// Gets the required permission used for saving the entity.
        /// </summary>
        /// <returns>
        /// <para>
        /// The required permission.
        /// </para>
        /// </returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Saving a work order needs the EnterWorkOrders permission.
            return PermissionEnum.EnterWorkOrders;
        }

        /// <summary>
        /// Not Applicable
        /// </summary>
        /// <param name="id" type="System.Guid"/>
        /// <param name="callback" type="System.Action"/>
        /// <returns>
        /// void
        /// </returns>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sorts the transfer points.
        /// </summary>
        /// <param name="list">The transfer points list.</param>
        private void SortTransferPoints(IList<ForeignKeyItem> list)
        {
            // Replaces the whole collection, not its items, so the property change notifies
            // bindings. Items are ordered by Description, for example "Ward A" before "Ward B".
            TransferPoints = new ObservableCollection<ForeignKeyItem>(
                list.OrderBy(x => x.Description));
        }
        #endregion

        #region Data Members

        private ObservableCollection<ForeignKeyItem> _transferPoints;
        private readonly ILookupsDataService _dataService;
        private bool _isScanFocused;
        private DelegateCommand _PackLookUpCommand;
        private DelegateCommand _validateAndSaveCommand;
        private ScanPackLookUpFilterDTO Filter;
        private bool _isLookupCode = false;
        private ScanPackResultDTO scanPack;
        #endregion
    }
}
