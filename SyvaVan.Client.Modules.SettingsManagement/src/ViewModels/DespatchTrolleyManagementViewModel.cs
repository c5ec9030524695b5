namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Common.Enums;
    using Common.Requests.Despatch;
	using Common.TransferObjects.Despatch;
    using Common.TransferObjects.Report;
    using Common.TransferObjects.Core;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using Infrastructure.Services;
    using Common;
    using Printing.DataServices;
	using Common.Responses.Despatch;
	using System.Windows;
	using TrolleyStatusEnum = SyvaVan.Common.Enums.TrackedEntityStatusEnum;
	using Microsoft.Practices.Prism;

    [Export(typeof(IDespatchTrolleyManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DespatchTrolleyManagementViewModel : SearchResultsViewModel<TrolleyFilterDTO, TrolleyHeaderDTO>, IDespatchTrolleyManagementViewModel
    {
        #region Properties        
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _printBarcodeCommand;
        private DelegateCommand _repairCommand;
        private DelegateCommand _serviceCommand;
        private DelegateCommand _returnCommand;
        private DelegateCommand _outOfServiceCommand;
        private DelegateCommand _putInServiceCommand;
        private DelegateCommand _resetTrolleyCommand;
        private readonly ISettingsService _settingService;
        private readonly InteractionRequest<Confirmation> _printBarcode;

        /// <summary>
        /// Gets or sets the Direct Print service.
        /// </summary>
        /// <value>The Direct Print service.</value>
        [Import]
        public IDirectPrintService DirectPrintService { get; set; }
        #endregion

        #region ctor
        [ImportingConstructor]
        public DespatchTrolleyManagementViewModel([Import] ISettingsService settingService)
        {
            // Commands whose Can method depends on the selection are raised again in
            // OnSelectedResultChanged; add and filter do not depend on it.
            _addCommand = new DelegateCommand(Add, CanAdd);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            _filterCommand = new DelegateCommand(FilterTrolley);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrint);
            _printBarcode = new InteractionRequest<Confirmation>();
            _repairCommand = new DelegateCommand(Repair, CanRepair);
            _serviceCommand = new DelegateCommand(Service, CanService);
            _returnCommand = new DelegateCommand(Return, CanReturn);
            _outOfServiceCommand = new DelegateCommand(OutOfService, CanOutOfService);
            _putInServiceCommand = new DelegateCommand(PutInService, CanPutInService);
            _resetTrolleyCommand = new DelegateCommand(ResetTrolley, CanResetTrolley);
            _settingService = settingService;
        }
        #endregion

        #region Presentation Properties
        /// <summary>
        /// Gets the title of the module
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Despatch Module Trolley Management";
            }
        }
        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>The add command.</value>
        public ICommand AddCommand
        {
            get
            {
                return _addCommand;
            }
        }

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>The edit command.</value>
        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        /// <summary>
        /// Gets the filter command.
        /// </summary>
        /// <value>The filter command.</value>
        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        /// <summary>
        /// Gets the print barcode command.
        /// </summary>
        /// <value>The print barcode command.</value>
        public ICommand PrintBarcodeCommand
        {
            get
            {
                return _printBarcodeCommand;
            }
        }

        /// <summary>
        /// Gets the repair command.
        /// </summary>
        /// <value>The repair command.</value>
        public ICommand RepairCommand
        {
            get
            {
                return _repairCommand;
            }
        }

        /// <summary>
        /// Gets the service command.
        /// </summary>
        /// <value>The service command.</value>
        public ICommand ServiceCommand
        {
            get
            {
                return _serviceCommand;
            }
        }

        /// <summary>
        /// Gets the return command.
        /// </summary>
        /// <value>The return command.</value>
        public ICommand ReturnCommand
        {
            get
            {
                return _returnCommand;
            }
        }

        /// <summary>
        /// Gets the out of service command.
        /// </summary>
        /// <value>The out of service command.</value>
        public ICommand OutOfServiceCommand
        {
            get
            {
                return _outOfServiceCommand;
            }
        }

        /// <summary>
        /// Gets the put in service command.
        /// </summary>
        /// <value>The put in service command.</value>
        public ICommand PutInServiceCommand
        {
            get
            {
                return _putInServiceCommand;
            }
        }

        /// <summary>
        /// Gets the reset trolley command.
        /// </summary>
        /// <value>The reset trolley command.</value>
        public ICommand ResetTrolleyCommand
        {
            get
            {
                return _resetTrolleyCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether trolleys can be shared between sites
        /// </summary>
        public bool IsMultiSiteTrolleysEnabled
        {
            get
            {
                // Read from the system setting on every get, so a change to the setting shows the
                // next time this property is bound or raised.
                return SettingService.GetSystemSetting<bool>(SystemSettingEnum.EnableMultiSiteTrolley);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the trolley reset is visible.
        /// </summary>
        /// <value><c>true</c> if the trolley reset is visible; otherwise, <c>false</c>.</value>
        public bool IsTrolleyResetVisible
        {
            get
            {
                // Admin rights show reset even when the system setting turns it off. This controls
                // visibility only; CanResetTrolley still demands the reset permission.
                return AuthorizationService.HasCaldaLiaAdminRights || SettingService.GetSystemSetting<bool>(SystemSettingEnum.AllowDespatchTrolleyReset);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Filters the trolley type.
        /// </summary>
        private void FilterTrolley()
        {
            // The shared Filter object is passed to the filter view, which edits it in place.
            NavigateToView("PopupRegion", "DespatchTrolleyFilterView", null, Filter);
        }
        #endregion

        #region Add Methods
        /// <summary>
        /// Determines whether this instance can add trolley.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can add; otherwise, <c>false</c>.
        /// </returns>
        private bool CanAdd()
        {
            return AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyAdd);
        }

        /// <summary>
        /// Adds this instance.
        /// </summary>
        private void Add()
        {
            // Execute re-checks the permission because the command can be invoked without going
            // through CanExecute.
            if (!CanAdd())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "DespatchTrolleyAddEditView", null, null);
        }
        #endregion

        #region Edit Methods
        /// <summary>
        /// Determines whether this instance can edit trolley.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </returns>
        private bool CanEdit()
        {
            // Either edit permission is enough. An inactive trolley can't be edited and must be
            // activated first.
            return SelectedResult != null
                && SelectedResult.IsActive
                && (AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyEdit)
                    || AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyEditIsCleanable));
        }

        /// <summary>
        /// Edits this instance.
        /// </summary>
        private void Edit()
        {
            // The same guard as CanEdit, so SelectedResult is known to be non-null before its Id
            // is read.
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            var param = new UriQuery();
            // The view being opened reads the trolley id from the query; with no id, the same view
            // opens in add mode.
            param.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "DespatchTrolleyAddEditView", param, null);
        }
        #endregion

        #region Activate Methods
        /// <summary>
        /// Determines whether this instance [can activate].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can activate]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanActivate()
        {
            return SelectedResult != null
                && !SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyActivate);
        }

        /// <summary>
        /// Dispatches the activate request.
        /// </summary>
        protected override void DispatchActivateRequest(Action<Common.Responses.EmptyResponse> callback)
        {
            // Activation is sent as a recover request for the selected trolley; the base class
            // invokes the callback with the response.
            var request = new RecoverDespatchTrolleyRequest { EntityId = SelectedResult.Id };

            DataService.DispatchRequest<RecoverDespatchTrolleyRequest, Common.Responses.EmptyResponse>(request, response => callback(response));
        }
        #endregion

        #region Deactivate Methods
        /// <summary>
        /// Determines whether this instance [can deactivate].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can deactivate]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanDeactivate()
        {
            // Only an active trolley whose status is Available can be deactivated. A trolley in
            // repair, in service or out of service must first be returned or put back in service.
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.Status == TrolleyStatusEnum.Available
                && AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyDeactivate);
        }

        /// <summary>
        /// Dispatches the deactivate request.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // Deactivation needs a reason of up to 50 characters. Nothing is sent if the user
            // cancels the prompt.
            RaiseQuickTextRequest(
                "Enter Reason",
                new QuickTextDTO
                {
                    UserPrompt = "Please enter the reason for deactivating the trolley",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                (confirmed, content) =>
                {
                    if (confirmed)
                    {
                        var request = new RemoveTrolleyRequest
                        {
                            EntityId = SelectedResult.Id,
                            DeactivationReason = content.QuickText
                        };

                        // The base class's deactivate handler processes the response, so
                        // deactivation follows the same post-processing as other entities.
                        DataService.DispatchRequest<RemoveTrolleyRequest, Common.Responses.EmptyResponse>(request, response => OnDispatchedDeactivateRequest(response));
                    }
                });
        }
        #endregion

        #region Print
        /// <summary>
        /// Determines whether this instance [can print barcode].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can print barcode]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanPrint()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.CommonPrintBarcode);
        }

        /// <summary>
        /// Prints the barcode.
        /// </summary>
        private void PrintBarcode()
        {
            if (!CanPrint())
            {
                throw new InvalidOperationException();
            }

            // When the default tag printer is set to screen, labels are shown in a popup instead
            // of printed; in that case no printer is used.
            if (PrinterService.IsDefaultTagToScreen())
            {
                NavigateToView("PopupRegion", "DisplayBarcodeView", null, GetBarcodeList());
            }
            else
            {
                // The list is built again here, so each branch builds it exactly once.
                DirectPrintService.PrintBarcodeLabels(GetBarcodeList(), PrinterService.DefaultTagPrinter, false);
            }
        }

        /// <summary>
        /// Gets the barcode list.
        /// </summary>
        /// <returns></returns>
        private IList<PrintBarcodeDTO> GetBarcodeList()
        {
            IList<PrintBarcodeDTO> barcodes = new List<PrintBarcodeDTO>();

            // Labels are built from SelectedResults, every selected row, while CanPrint checks
            // only SelectedResult. An inactive row in a multiple selection still gets a label.
            foreach (var trolleyHeaderDto in SelectedResults)
            {
                PrintBarcodeDTO barcode =
                    new PrintBarcodeDTO
                    {
                        UniqueCode = trolleyHeaderDto.UniqueCode,
                        Name = trolleyHeaderDto.Description,
                        Type = PrintEntityTypeEnum.Trolley.ToString()
                    };

                barcodes.Add(barcode);
            }

            return barcodes;
        }
        #endregion

        #region Reset Trolley Methods

        /// <summary>
        /// Determines whether this instance [can reset trolley].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can reset trolley]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanResetTrolley()
        {
            // Reset needs an active trolley that is empty by pack count or holds only
            // non-trackable items; the permission is checked only when both of those hold.
            bool canRebind = false;

            if (SelectedResult != null && SelectedResult.IsActive)
            {
                if (SelectedResult.IsEmptyByPackCount || SelectedResult.HasNvalneNixableOnly)
                {
                    canRebind = AuthorizationService.HasPermission(PermissionEnum.SettingsDespatchModuleTrolleyReset);
                }
            }
            return canRebind;
        }

        /// <summary>
        /// Executes the reset trolley method
        /// </summary>
        private void ResetTrolley()
        {
            if (!CanResetTrolley())
            {
                throw new InvalidOperationException();
            }

            ResetTrolleyCheckRequest request = new ResetTrolleyCheckRequest
            {
                TrolleyId = SelectedResult.Id
            };

            // The check runs before anything changes, so the user sees the trolley's content
            // count, location and locks before confirming; the reset itself is only sent from the
            // confirmation callback, and only when the check reports success.
            DataService.DispatchRequest<ResetTrolleyCheckRequest, TrolleyResetCheckResponse>(request, response =>
            {
                string strResponse = "Content Count: " + response.Trolley.ContentCount + Environment.NewLine;

                // Blank names are replaced with "None" on the response object itself, so the
                // dialog text never shows an empty value after a label. For example, a trolley
                // with 3 items and no parent or locks reads "Content Count: 3", then "Current
                // Location: None", and so on.
                if (string.IsNullOrWhiteSpace(response.Trolley.ParentName)) { response.Trolley.ParentName = "None"; }
                if (string.IsNullOrWhiteSpace(response.Trolley.LockedWorkstationName)) { response.Trolley.LockedWorkstationName = "None"; }
                if (string.IsNullOrWhiteSpace(response.Trolley.LockedTransferLocationName)) { response.Trolley.LockedTransferLocationName = "None"; }

                strResponse += "Current Location: " + response.Trolley.ParentName + Environment.NewLine;
                strResponse += "Workstation Locked To: " + response.Trolley.LockedWorkstationName + Environment.NewLine;
                strResponse += "Transfer Location Locked To: " + response.Trolley.LockedTransferLocationName;

                // A failed check still shows the content count, location and locks, followed by
                // the reason the trolley cannot be reset, so the user can see what is holding it.
                if (response.IsSuccess)
                {
                    strResponse += Environment.NewLine + Environment.NewLine + "Are you sure you want to set this trolley to empty and reset any locks?";
                    RaiseConfirmInteractionRequest("Confirm Trolley Reset", strResponse, confirmed =>
                    {
                        if (confirmed)
                        {
                            ResetTrolleyToEmpty();
                        }
                    });
                }
                else
                {
                    strResponse += Environment.NewLine + Environment.NewLine + "This trolley cannot be unlocked presently";
                    RaiseNotificationRequest("Request Failure", strResponse);
                }
            });
        }

        /// <summary>
        /// Reads SelectedResult.Id when the user confirms, not when the check ran. The id sent is
        /// for whichever trolley is selected at that moment.
        /// </summary>
        private void ResetTrolleyToEmpty()
        {
            ResetTrolleyToEmptyRequest request = new ResetTrolleyToEmptyRequest
            {
                TrolleyId = SelectedResult.Id
            };

            DataService.DispatchRequest<ResetTrolleyToEmptyRequest, Common.Responses.EmptyResponse>(request, response =>
            {
                if (response.IsSuccess)
                {
                    // The list is searched again only after the user dismisses the notice, so the
                    // reset row is refreshed with its new state behind the closed dialog.
                    RaiseNotificationRequest("Trolley Reset", "Trolley Has Been Reset", () =>
                    {
                        Search();
                    });
                }
                else
                {
                    // On failure the list is not refreshed and the server's failure reason is
                    // shown as it is.
                    RaiseNotificationRequest("Request Failure", response.FailureReason);
                }
            });
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Called when [selected result changed].
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The base handles its own commands first. Every command and Show property here
            // depends on SelectedResult, so each must be raised again or buttons keep the previous
            // row's state.
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printBarcodeCommand.RaiseCanExecuteChanged();
            _repairCommand.RaiseCanExecuteChanged();
            _serviceCommand.RaiseCanExecuteChanged();
            _returnCommand.RaiseCanExecuteChanged();
            _outOfServiceCommand.RaiseCanExecuteChanged();
            _putInServiceCommand.RaiseCanExecuteChanged();
            _resetTrolleyCommand.RaiseCanExecuteChanged();
            // The Show properties just mirror the Can methods, so the visibility of the workflow
            // buttons follows the same status rules as whether they can execute.
            RaisePropertyChanged(() => this.ShowRepair);
            RaisePropertyChanged(() => this.ShowService);
            RaisePropertyChanged(() => this.ShowReturn);
            RaisePropertyChanged(() => this.ShowOutOfService);
            RaisePropertyChanged(() => this.ShowPutInService);
        }

        /// <summary>
        /// Invoked when it is necessary to dispatch a search request
        /// </summary>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<TrolleyHeaderDTO>> callback)
        {
            // The site filter is overwritten with the user's default site before every search, so
            // whatever the filter view set for the site never reaches the request.
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;

            var request = new SearchTrolleyRequest { EntityFilter = Filter };
            DataService.DispatchRequest<SearchTrolleyRequest, TrolleySearchResponse>(request, response => callback(response));
        }
        #endregion

        #region Workflow Methods

        /// <summary>
        /// Determines whether this instance [can repair].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can repair]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanRepair()
        {
            // Repair, service and out of service all need an active trolley with status Available.
            // These three share one rule, so changing one without the others lets the buttons
            // disagree.
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.Status == TrolleyStatusEnum.Available;
        }

        /// <summary>
        /// Gets a value indicating whether [show repair].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show repair]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowRepair
        {
            get
            {
                return CanRepair();
            }
        }

        /// <summary>
        /// Repairs this instance.
        /// </summary>
        private void Repair()
        {
            var lParam = new UriQuery();
            lParam.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "DespatchTrolleyRepairSendView", lParam, null);
        }

        /// <summary>
        /// Determines whether this instance [can service].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can service]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanService()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.Status == TrolleyStatusEnum.Available;
        }

        /// <summary>
        /// Gets a value indicating whether [show service].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show service]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowService
        {
            get
            {
                return CanService();
            }
        }

        /// <summary>
        /// Services this instance.
        /// </summary>
        private void Service()
        {
            var lParam = new UriQuery();
            lParam.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "DespatchTrolleyServiceSendView", lParam, null);
        }

        /// <summary>
        /// Determines whether this instance [can return].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can return]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanReturn()
        {
            // Return covers both repair and service, so one view handles either status.
            return SelectedResult != null
                && SelectedResult.IsActive
                && (SelectedResult.Status == TrolleyStatusEnum.InRepair
                || SelectedResult.Status == TrolleyStatusEnum.InService);
        }

        /// <summary>
        /// Gets a value indicating whether [show return].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show return]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowReturn
        {
            get
            {
                return CanReturn();
            }
        }

        /// <summary>
        /// Returns this instance from repair or service.
        /// </summary>
        private void Return()
        {
            var lParam = new UriQuery();
            lParam.Add("id", SelectedResult.Id.ToString());
            NavigateToView("PopupRegion", "DespatchTrolleyRepairServiceReturnView", lParam, null);
        }

        /// <summary>
        /// Determines whether this instance [can out of service].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can out of service]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanOutOfService()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.Status == TrolleyStatusEnum.Available;
        }

        /// <summary>
        /// Gets a value indicating whether [show out of service].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show out of service]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOutOfService
        {
            get
            {
                return CanOutOfService();
            }
        }

        /// <summary>
        /// Puts the trolley out of service.
        /// </summary>
        private void OutOfService()
        {
            DispatchOutOfServiceRequest();
        }

        /// <summary>
        /// Dispatches the out of service request.
        /// </summary>
        protected void DispatchOutOfServiceRequest()
        {
            // Out of service needs a reason of up to 50 characters. It is sent as
            // DeactivationReason, the same field name the deactivate request uses.
            RaiseQuickTextRequest(
            "Enter Reason",
            new QuickTextDTO
            {
                UserPrompt = "Please enter the reason for putting this Trolley Out Of Service",
                MaxQuickTextLength = 50,
                QuickText = string.Empty
            },
            (confirmed, content) =>
            {
                if (confirmed)
                {
                    var request = new OutOfServiceRequest
                    {
                        EntityId = SelectedResult.Id,
                        DeactivationReason = content.QuickText
                    };

                    DataService.DispatchRequest<OutOfServiceRequest, Common.Responses.EmptyResponse>(
                        request,
                        response => OnDispatchOutOfServiceRequest(response));
                }
            });
        }

        /// <summary>
        /// Performs any post-processing when the out of service response is received.
        /// </summary>
        /// <param name="response">The response.</param>
        protected void OnDispatchOutOfServiceRequest(Common.Responses.EmptyResponse response)
        {
            // The list is searched again only when a response arrives; a null response leaves the
            // list as it was.
            if (response != null)
            {
                this.Search();
            }
        }

        /// <summary>
        /// Determines whether this instance [can Put In Service].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can Put In Service]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanPutInService()
        {
            // Only an out-of-service trolley can be put back in service; Available is the status
            // the other workflows start from.
            return SelectedResult != null
                && SelectedResult.IsActive
                && SelectedResult.Status == TrolleyStatusEnum.OutOfService;
        }

        /// <summary>
        /// Gets a value indicating whether [show Put In Service].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show Put In Service]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPutInService
        {
            get
            {
                return CanPutInService();
            }
        }

        /// <summary>
        /// Puts the trolley back in service.
        /// </summary>
        private void PutInService()
        {
            DispatchPutInServiceRequest();
        }

        /// <summary>
        /// Dispatches the put in service request.
        /// </summary>
        protected void DispatchPutInServiceRequest()
        {
            // Unlike out of service, the note is optional here, so an empty text is sent as the
            // reason when the user leaves it blank.
            RaiseQuickTextRequest(
            "Return to service?",
            new QuickTextDTO
            {
                UserPrompt =
                    "Are you sure you wish to return selected trolley to service?" + System.Environment.NewLine +
                    "Enter optional note here",
                MaxQuickTextLength = 50,
                QuickText = string.Empty,
                IsTextOptional = true
            },
            (confirmed, content) =>
            {
                if (confirmed)
                {
                    var request = new PutInServiceRequest
                    {
                        EntityId = SelectedResult.Id,
                        Reason = content.QuickText
                    };

                    DataService.DispatchRequest<PutInServiceRequest, Common.Responses.EmptyResponse>(
                        request,
                        response => OnDispatchPutInServiceRequest(response));
                }
            });
        }

        /// <summary>
        /// Performs any post-processing when the put in service response is received.
        /// </summary>
        /// <param name="response">The response.</param>
        protected void OnDispatchPutInServiceRequest(Common.Responses.EmptyResponse response)
        {
            // The list refreshes whenever a response exists, whether or not it succeeded.
            if (response != null)
            {
                this.Search();
            }
        }
        #endregion
    }
}
