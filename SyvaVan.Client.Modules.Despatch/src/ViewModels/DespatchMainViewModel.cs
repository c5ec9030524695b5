/*
 * Drives the despatch main screen. Each despatch action is a command whose availability comes from
 * a boolean setting, and running it opens a popup in PopupRegion through the base class's
 * operator-scan navigation with a required permission. Trolley loading runs as a chain: a typed or
 * picked code is stored through ScannedCode, DoScan asks for an operator scan with IssueToTrolley,
 * and on approval the code is sent to the data service as a despatch trolley-load scan. The scan
 * status then decides whether to open the trolley load view, show a failure notice, or fetch
 * warning text and show a warning view whose confirmation is saved before the load view opens.
 * _trolleyScanResult carries the scanned trolley from the warning screen to its confirmation
 * handler.
 */
namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Despatch.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses.Despatch;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Despatch;

    /// <summary>
    /// Exported through MEF under IDespatchMainViewModel. KeepAlive false lets the region drop this
    /// instance once it is navigated away from, so fields such as _trolleyScanResult do not outlive
    /// the view.
    /// </summary>
    [Export(typeof(IDespatchMainViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchMainViewModel : NavigationAwareViewModel, IDespatchMainViewModel
    {
        // DataService
        private readonly IDespatchDataService _despatchDataService;

        //Default Transfer Button commands
        private DelegateCommand _defaultTransferPointCommand;

        // Cost Centre command
        private DelegateCommand _selectCostCentreCommand;

        //Transfer Point button commands
        private DelegateCommand _selectTransferPointCommand;

        //Receive Pack button commands
        private DelegateCommand _receivePackInDespatchCommand;

        //Credit Pack button commands
        private DelegateCommand _creditPackCommand;

        //Transfer Location button commands
        private DelegateCommand _transferLocationCommand;

        //Trolley commands
        private DelegateCommand _selectTrolleyCommand;

        //Transport Route
        private DelegateCommand _transportRouteCommand;

        //Scanning
        private DelegateCommand _scanCommand;
        /// <summary>
        /// Bound to the scan box focus. It is set true after each completed scan and whenever the
        /// view gains focus or is navigated to, so the next scan lands in the box.
        /// </summary>
        private bool _isScanFocused;
        /// <summary>
        /// Holds the code after the scan modifier has been applied, not the raw input. The trolley
        /// scan request and the failure message both read it.
        /// </summary>
        private string _scannedCode;

        //Trolley requests
        private readonly InteractionRequest<Confirmation> _selectTrolley;

        /// <summary>
        /// Result of the last trolley scan that raised a warning. It is reset to an empty DTO
        /// before each new scan request and read back when the warning is confirmed, so the load
        /// view opens for that trolley.
        /// </summary>
        private ScanTrolleyResultDTO _trolleyScanResult;

        [ImportingConstructor]
        public DespatchMainViewModel(
            IDespatchDataService despatchDataService,
            IEventAggregator eventAggregator)
        {
            _despatchDataService = despatchDataService;

            //Issue Pack 
            _defaultTransferPointCommand = new DelegateCommand(IssueToDefaultTransferPoint, CanIssueToDefaultTransferPoint);
            // Each of these commands pairs an action with a Can* check that reads one setting. The
            // action repeats the check and throws InvalidOperationException, so calling Execute
            // while the setting is off fails instead of navigating.
            _selectCostCentreCommand = new DelegateCommand(IssueToSelectedCostCentre, CanIssueToSelectedCostCentre);
            _selectTransferPointCommand = new DelegateCommand(IssueToSelectedTransferPoint, CanIssueToSelectedTransferPoint);

            _receivePackInDespatchCommand = new DelegateCommand(ReceivePackInDespatch, CanReceivePackInDespatch);

            //Credit Pack
            _creditPackCommand = new DelegateCommand(CreditPack, CanCreditPack);


            //Transfer Pack
            _transferLocationCommand = new DelegateCommand(TransferLocation, CanTransferLocation);

            //Transport Route
            _transportRouteCommand = new DelegateCommand(TransportRoute);

            // Scanning
            _selectTrolleyCommand = new DelegateCommand(SelectTrolleyRequest);
            // Transport route, trolley selection and DoScan have no CanExecute check, so they stay
            // enabled. The permission for DoScan is checked by the operator scan it raises.
            _scanCommand = new DelegateCommand(AuthoriseTrolleyRequest);

            // Trolley requests
            _selectTrolley = new InteractionRequest<Confirmation>();
        }

        #region properties

        /// <summary>
        /// Gets the DefaultTransferPoint command.
        /// </summary>
        public ICommand DefaultTransferPointCommand
        {
            get
            {
                return _defaultTransferPointCommand;
            }
        }

        public ICommand SelectCostCentreCommand
        {
            get
            {
                return _selectCostCentreCommand;
            }
        }

        /// <summary>
        /// Gets the SelectTransferPoint command.
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get
            {
                return _selectTransferPointCommand;
            }
        }


        /// <summary>
        /// Gets the ReceivePackInDespatchCommand.
        /// </summary>
        public ICommand ReceivePackInDespatchCommand
        {
            get
            {
                return _receivePackInDespatchCommand;
            }
        }

        /// <summary>
        /// Gets the Credit Pack command.
        /// </summary>
        public ICommand CreditPackCommand
        {
            get
            {
                return _creditPackCommand;
            }
        }

        public ICommand TransferLocationCommand
        {
            get
            {
                return _transferLocationCommand;
            }
        }

        /// <summary>
        /// Gets the TransportRoute command.
        /// </summary>
        public ICommand TransportRouteCommand
        {
            get
            {
                return _transportRouteCommand;
            }
        }
        public ICommand SelectTrolleyCommand
        {
            get { return _selectTrolleyCommand; }
        }

        /// <summary>
        /// Gets the DoScan command.
        /// </summary>
        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        /// <summary>
        /// The licence flags are read from AuthorizationService on every get. Nothing raises change
        /// notification for them, so OnNavigatedToView re-raises both on each visit to refresh the
        /// bindings.
        /// </summary>
        public bool IsBookingAvailable
        {
            get { return AuthorizationService.IsBookingModuleLicenced; }
        }

        public bool IsTransportRouteVisible
        {
            get { return AuthorizationService.IsTransportModuleLicenced; }
        }

        /// <summary>
        /// Each of these flags reads its setting afresh on every get. It uses the same setting as
        /// the matching Can* method, so a button shown by one is also enabled by the other.
        /// </summary>
        public bool IsDefaultTransferPointAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsDefaultTransferPointAllowed); }
        }

        public bool IsSelectTransferPointAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsSelectTransferPointAllowed); }
        }

        public bool IsSelectCostCentreAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsSelectCostCentreAllowed); }
        }
        public bool IsReceivePackAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsReceivePackAllowed); }
        }

        public bool IsCreditPackAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsCreditPackAllowed); }
        }

        public bool IsTransferLocationAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsTransferLocationAllowed); }
        }

        #endregion

        #region methods

        /// <summary>
        /// Can Issue to Default Transfer Point?
        /// </summary>
        private bool CanIssueToDefaultTransferPoint()
        {
            bool defaultStoResult = this.SettingService.GetBooleanSetting(SettingEnum.IsDefaultTransferPointAllowed);

            return defaultStoResult;
        }
        private void IssueToDefaultTransferPoint()
        {
            if (!CanIssueToDefaultTransferPoint())
            {
                throw new InvalidOperationException();
            }

            // SelectionType is passed to the opened view as a query parameter. The other issue
            // paths pass CostCentre or TransferPoint.
            UriQuery nextQuery = new UriQuery
             {

                { "SelectionType", "Default" }
             };

            // Passes the region, view name, required permission list and query to the base class
            // helper that every despatch action here uses.
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchIssuePackView",
                new PermissionEnum[]{PermissionEnum.IssueToDefaultTransferPoint},
                nextQuery);
        }
        private bool CanIssueToSelectedCostCentre()
        {
            bool selectCostCentreResult = this.SettingService.GetBooleanSetting(SettingEnum.IsSelectCostCentreAllowed);

            return selectCostCentreResult;
        }

        //issue to cost centre pop up view and screen
        private void IssueToSelectedCostCentre()
        {
            if (!CanIssueToSelectedCostCentre())
            {
                throw new InvalidOperationException();
            }

            UriQuery nextQuery = new UriQuery
             {

                { "SelectionType", "CostCentre" }
             };

            // The cost centre is chosen first in DespatchSelectCostCentreView. That view then
            // opens DespatchIssuePackView itself, passing SelectionType CostCentre plus the chosen
            // name and id.
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchSelectCostCentreView",
                new PermissionEnum[] { PermissionEnum.SelectCostCentre },
                nextQuery);

        }
        private bool CanIssueToSelectedTransferPoint()
        {
            bool selectTransferPointResult = this.SettingService.GetBooleanSetting(SettingEnum.IsSelectTransferPointAllowed);

            return selectTransferPointResult;
        }

        //issue to transfer point pop up view and screen
        private void IssueToSelectedTransferPoint()
        {
            if (!CanIssueToSelectedTransferPoint())
            {
                throw new InvalidOperationException();
            }

            UriQuery nextQuery = new UriQuery
             {

                { "SelectionType", "TransferPoint" },
                { "FunctionType", "DespatchIssue" }
             };

            // SelectTransferPointView is shared with TransferLocation. FunctionType is what tells
            // the two apart: DespatchIssue here and DespatchTransfer there.
            NavigateToViewWithOperatorScan("PopupRegion", "SelectTransferPointView",
                new PermissionEnum[] { PermissionEnum.SelectTransferPoint },
                nextQuery);

        }

        /// <summary>
        /// Can Receive Pack in Despatch View?
        /// </summary>
        private bool CanReceivePackInDespatch()
        {
            bool receivePackResult = this.SettingService.GetBooleanSetting(SettingEnum.IsReceivePackAllowed);

            return receivePackResult;
        }

        /// <summary>
        /// Receive Pack in Despatch view Popup
        /// </summary>
        private void ReceivePackInDespatch()
        {

            if (!CanReceivePackInDespatch())
            {
                throw new InvalidOperationException();
            }

            // Receive and credit pass no query, only their required permission.
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchReceivePackView",
                new PermissionEnum[] { PermissionEnum.ReceivePack });

        }

        /// <summary>
        /// Can Credit Pack?
        /// </summary>
        private bool CanCreditPack()
        {
            bool creditPackResult = this.SettingService.GetBooleanSetting(SettingEnum.IsCreditPackAllowed);

            return creditPackResult;
        }

        /// <summary>
        /// Credit Pack
        /// </summary>
        private void CreditPack()
        {
            if (!CanCreditPack())
            {
                throw new InvalidOperationException();
            }

            NavigateToViewWithOperatorScan("PopupRegion", "DespatchCreditPackView",
                new PermissionEnum[] { PermissionEnum.CreditPack });
        }


        /// <summary>
        /// Can Transfer Location?
        /// </summary>
        private bool CanTransferLocation()
        {
            bool transferLocationResult = this.SettingService.GetBooleanSetting(SettingEnum.IsTransferLocationAllowed);

            return transferLocationResult;
        }

        /// <summary>
        /// Transfer Pack
        /// </summary>
        private void TransferLocation()
        {
            if (!CanTransferLocation())
            {
                throw new InvalidOperationException();
            }

            UriQuery nextQuery = new UriQuery
                {
                    {"FunctionType", "DespatchTransfer"},
                };

            NavigateToViewWithOperatorScan("PopupRegion", "SelectTransferPointView", new PermissionEnum[] { PermissionEnum.TransferPack }, nextQuery);
        }


        /// <summary>
        /// Transport Route
        /// </summary>
        private void TransportRoute()
        {
            // There is no setting gate here; whether the route button shows is decided by
            // IsTransportRouteVisible, from the transport licence.
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchSelectRouteView", new PermissionEnum[] { PermissionEnum.TransportRoutes });
        }

        private void AuthoriseTrolleyRequest()
        {
            // Asks for an operator scan that requires IssueToTrolley, and the callback receives
            // whether it passed. On success the code already in ScannedCode is sent for lookup. On
            // failure an access-denied notice is shown and ScannedCode is left as it was.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
                                                              {
                                                                  PermissionsRequired = new[]{PermissionEnum.IssueToTrolley},

                                                                  Callback = result =>
                                                                  {
                                                                      if (result)
                                                                      {
                                                                          DispatchGetTrolleyRequest();
                                                                      }
                                                                      else
                                                                      {
                                                                          RaiseNotificationRequest("Access Denied",
                                                                               "You do not have sufficient permissions to access this function");
                                                                      }
                                                                  }
                                                              });
        }

        private void SelectTrolleyRequest()
        {
            // Fetches the site's available trolleys and uses the returned response straight away
            // to fill the picker.
            var response = DataService.DispatchRequest<GetAvailableTrolleyListForSiteRequest, TrolleyListResponse>(
                new GetAvailableTrolleyListForSiteRequest());

            // The picker is raised through SelectTrolley with the list wrapped in
            // SelectedTrolleyList. The callback treats Content.ToString() as the chosen trolley
            // id, so a cancelled dialog or content that does not parse as a Guid does nothing.
            _selectTrolley.Raise(
                new Confirmation
                    {
                        Title = "Select Despatch Trolley",
                        Content = new SelectedTrolleyList {Trolleys = response.Entities}
                    },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        Guid selectedId;

                        if (Guid.TryParse(confirmation.Content.ToString(), out selectedId))
                        {
                            // The code goes through the modifier without its auto-enter, so only
                            // the call below asks for the authorisation.
                            _scannedCode = AuthorizationService.ScanValueApplyModifier(response.Entities.FirstOrDefault(x => x.Id == selectedId).UniqueCode).Code;
                            // The field is set directly, bypassing the setter, so the binding has
                            // to be told of the change here.
                            RaisePropertyChanged(() => ScannedCode);

                            AuthoriseTrolleyRequest();
                        }
                    }
                });

        }

        #endregion

        #region Scanning

        /// <summary>
        /// Gets or sets if the scan should be focused.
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
        /// Gets or sets the scanned code.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }

            set
            {
                // The comparison uses the raw value before the modifier runs. Assigning the same
                // value again does nothing, so it cannot trigger a second scan.
                if (_scannedCode != value)
                {
                    // Every new value goes through the scan modifier, which returns the code to
                    // keep and whether to act at once. When IsAutoEnter is set, DoScan runs
                    // immediately; otherwise the code waits for an explicit DoScan.
                    var modifier = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifier.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (modifier.IsAutoEnter)
                    {
                        // DoScan runs AuthoriseTrolleyRequest, so an auto-entered code still needs
                        // an operator scan before it is looked up.
                        DoScan.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches the get trolley request.
        /// </summary>
        private void DispatchGetTrolleyRequest()
        {
            // Cleared first so a result left by an earlier warning cannot be picked up by a later
            // confirmation.
            _trolleyScanResult = new ScanTrolleyResultDTO();

            // A blank code sends nothing. OnTrolleyScanned then does not run, so ScannedCode and
            // focus stay unchanged.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                // The process value marks this as a despatch trolley-load scan. The callback
                // passes only ScanTrolleyResult on to the status handling.
                DataService.DispatchRequest<GetTrolleyScanRequest, TrolleyScanResponse>(
                    new GetTrolleyScanRequest
                    {
                        ScannedCode = ScannedCode,
                        Process =
                            ScanProcessAreaEnum.DispatchTrolleyLoad
                    }, response => OnTrolleyScanned(response.ScanTrolleyResult));
            }
        }

        /// <summary>
        /// Handles the scan for failures and success conditions.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result)
        {
            // Warning and Success have their own handlers; every other status goes to the failure
            // path.
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    OnWarningTrolleyScan(result);
                    break;
                case ScanStatusEnum.Success:
                    OnSuccessfulScan(result);
                    break;
                default:
                    OnFailedScan(result);
                    break;
            }

            // The reset comes after the handlers so OnFailedScan can still quote the scanned code.
            // The empty string also passes through the ScannedCode setter and its modifier.
            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        /// <summary>
        /// Determines action when a successful scan is performed.
        /// </summary>
        /// <param name="scanResult"></param>
        private void OnSuccessfulScan(ScanTrolleyResultDTO scanResult)
        {
            // The trolley id travels as the id query parameter to DespatchTrolleyLoadView. This is
            // also where a confirmed warning ends up.
            UriQuery nextQuery = new UriQuery { { "id", scanResult.Trolley.Id.ToString() } };

            NavigateToView("PopupRegion", "DespatchTrolleyLoadView", nextQuery);
        }

        /// <summary>
        /// Determines action when a failure is returned.
        /// </summary>
        /// <param name="scanResult">The scan result.</param>
        private void OnFailedScan(ScanTrolleyResultDTO scanResult)
        {
            SoundPlayerService.PlaySound("Failure.wav");

            var message = "The scanning of the Trolley failed.";

            // Example: Information "X" and code "Y" give three lines: the failure text, "Details:
            // X" and "Scanned: Y". Either extra line is left out when its value is null or blank.
            if (scanResult.Information != null)
            {
                message += "\nDetails: " + scanResult.Information;
            }

            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                message += "\nScanned: " + ScannedCode;
            }

            RaiseNotificationRequest("Failed", message);
        }

        /// <summary>
        /// Determines action when a warning is returned.
        /// </summary>
        /// <param name="scanResult">The scan result.</param>
        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = result.EnumeratedWarningType ?? 0,
                    Notifications = result.Notifications
                }
            }, response =>
            {
                // The warning screen opens only from this response callback, once the warning text
                // has come back.
                RaiseTrolleyWarningScreen(response.Entity, result);
            });
        }

        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            var d = new TrolleyWarningDTO
                        {
                            TrolleyId = result.Trolley.Id,
                            UniqueCode = result.Trolley.UniqueCode,
                            Description = result.Trolley.DisplayName,
                            EnumeratedValue = dto.EnumeratedValue,
                            WarningDescription = dto.WarningDescription,
                            WarningEnumerationType = dto.WarningEnumerationType,
                        };

            // When the fetched warning's enumerated value is 0, the scan's notifications are
            // copied onto the screen data; otherwise they are left off.
            if (d.EnumeratedValue == 0L)
            {
                d.Notifications = result.Notifications;
            }

            // Kept because TrolleyWarningConfirmed receives only the warning DTO but still needs
            // this trolley to open the load view.
            _trolleyScanResult = result;

            SoundPlayerService.PlaySound("Failure.wav");

            // The subscription is made before navigating to the warning view. The handler removes
            // itself on its first call, so each warning screen gets one reply.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrolleyWarningConfirmed);

            // The context is set before navigation so TrolleyWarningView can take the DTO from the
            // region when it loads.
            RegionManager.Regions["PopupRegion"].Context = d;
	    RegionManagerExtensions.RequestNavigate(this.RegionManager, "PopupRegion".ToString(), "TrolleyWarningView".ToString());
        }

        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            // Unsubscribing first means a later publish of this event type does not reach this
            // handler again.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>()
                    .Unsubscribe(TrolleyWarningConfirmed);
            // With a null DTO nothing is saved and the load view does not open.
            if (dto != null)
            {
                // Saves the confirmed warning, then opens the load view using the result kept from
                // the warning screen.
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(new SaveTrolleyWarningRequest
                {
                    Entity = dto
                });

                OnSuccessfulScan(_trolleyScanResult);
            }
        }




        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Regaining focus puts the cursor back in the scan box.
            IsScanFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            base.OnNavigatedToView(navigationContext, callback);

            IsScanFocused = true;
            RaisePropertyChanged(() => IsBookingAvailable);
            RaisePropertyChanged(() => IsTransportRouteVisible);

        }

        /// <summary>
        /// Gets the SelectTrolley.
        /// </summary>
        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        /// <summary>
        /// Wraps the trolley list as the picker's confirmation content. It is private, so only this
        /// view model builds it.
        /// </summary>
        private sealed class SelectedTrolleyList
        {
            /// <summary>
            /// Gets or Sets the trollies.
            /// </summary>
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        #endregion
    }
}
