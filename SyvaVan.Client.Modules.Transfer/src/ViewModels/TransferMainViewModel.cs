/*
 * Drives the transfer point workstation screen: it searches and pages the items held at the
 * workstation's transfer point, shows a banner about the next scheduled delivery, and opens popups
 * for deliver, receive, transfer onwards, return and trolley loading after an operator permission
 * scan. InitViewData fetches the workstation, and SetTransferType stores it and derives the button
 * flags, the grid heading and the delivery check. Every search goes through DispatchSearchRequest,
 * which stops the grid refresh timer and restarts it in the response callback while the view is
 * active, so timed refreshes never overlap. Event subscriptions are added on activation and
 * removed on deactivation, and the store location and trolley flows chain server calls and
 * interaction requests through callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Interactivity;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets the region discard the view when it is navigated away from; the class
    /// is exported to MEF under ITransferMainViewModel.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(ITransferMainViewModel))]
    public sealed class TransferMainViewModel : SearchResultsViewModel<OffsiteReceivedFilterDTO, OffsiteReceivedDTO>, ITransferMainViewModel
    {
        /// <summary>
        /// Null until InitViewData's callback delivers a workstation with a non-empty Id;
        /// IsStoreLocationActive and DataGridHeading treat null as "not configured yet".
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;
        private readonly ITransferDataService _transferDataService;
        private readonly ISettingsService _settingsService;
        private DelegateCommand _deliverCommand;
        private DelegateCommand _receiveCommand;
        private DelegateCommand _transferCommand;
        private DelegateCommand _returnCommand;
        private DelegateCommand _quickFindFilterCommand;
        private DelegateCommand _clearQuickFilterCommand;
        private DelegateCommand _selectTrolleyCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _addItemToStoreLocationCommand;
        private DelegateCommand _filterCommand;
        private DelegateCommand _clearFilterAndSearchCommand;
        /// <summary>
        /// Created once on first start with the refresh rate at that moment; stopping keeps the
        /// instance, so later starts reuse its interval.
        /// </summary>
        private TimerInstance _refreshTimer;
        /// <summary>
        /// True for timer and event driven refreshes and passed as the leading flag of the search
        /// request; reset to false in each search response.
        /// </summary>
        private bool _backgroundSearch;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        private readonly InteractionRequest<Confirmation> _selectOffsiteStoreLocation;
        private readonly InteractionRequest<Confirmation> _confirmInteractionRequest;
        /// <summary>
        /// Unlike the refresh timer this one is discarded on every stop, so each restart builds a
        /// new timer with a freshly computed interval.
        /// </summary>
        private TimerInstance _deliveryCheckTimer;
        /// <summary>
        /// Estimated due time of the next delivery as a time of day; DeliveryCheckTimerStart adds
        /// it to today's date.
        /// </summary>
        private TimeSpan? _nextDeliveryDue;
        private bool _isTransferDelivered;
        private bool _isTransferReceive;
        private bool _isTransferTransfer;
        private bool _isTransferReturn;
        private bool _isTransferReturnPending;
        private bool _isTrolleyVisible;
        private bool _isScanFocused;
        private bool _showTransferPoint;
        private string _quickFindFilter;
        private string _scannedCode;
        /// <summary>
        /// Holds a trolley scan result across the warning popup so TrollleyWarningConfirmed can
        /// carry on to the load view.
        /// </summary>
        private ScanTrolleyResultDTO _trolleyScanResult;
        private ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Seconds between background grid refreshes, read from the system settings on each
        /// navigation to the view.
        /// </summary>
        private int _transferGridRefreshRate;
        /// <summary>
        /// Sort order carried into the filter that CreateDefaultFilter builds; UniqueCode on
        /// navigation, then whatever the grid used when a receive happened.
        /// </summary>
        private DisplayOrderEnum _displayOrder;
        private string _deliveryMessage;

        /// <summary>
        /// MEF supplies the services; eventAggregator is not stored here. The operation commands
        /// are wired to their CanExecute methods, and the three interaction requests are created
        /// once and exposed for the view to bind its popups to.
        /// </summary>
        [ImportingConstructor]
        public TransferMainViewModel(ITransferDataService transferDataService,
                               IEventAggregator eventAggregator,
                               ILookupsDataService lookupsDataService,
                               ISettingsService settingsService)
        {
            _transferDataService = transferDataService;
            _lookupsDataService = lookupsDataService;
            _settingsService = settingsService;
            _deliverCommand = new DelegateCommand(Deliver, CanDeliver);
            _receiveCommand = new DelegateCommand(Receive, CanReceive);
            _transferCommand = new DelegateCommand(Transfer, CanTransfer);
            _returnCommand = new DelegateCommand(Return, CanReturn);
            _filterCommand = new DelegateCommand(FilterPacks);
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
            _selectTrolleyCommand = new DelegateCommand(SelectTrolleyRequest);
            _scanCommand = new DelegateCommand(DispatchGetTrolleyRequest);
            _addItemToStoreLocationCommand = new DelegateCommand(AddItemToStoreLocation, CanAddItemToStoreLocation);
            _selectTrolley = new InteractionRequest<Confirmation>();
            _selectOffsiteStoreLocation = new InteractionRequest<Confirmation>();
            _confirmInteractionRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public ICommand DeliverCommand
        {
            get { return _deliverCommand; }
        }

        public ICommand ReceiveCommand
        {
            get { return _receiveCommand; }
        }

        public ICommand TransferCommand
        {
            get { return _transferCommand; }
        }

        public ICommand ReturnCommand
        {
            get { return _returnCommand; }
        }

        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        /// <summary>
        /// Starts again from the default filter and searches with it.
        /// </summary>
        public ICommand ClearFilterAndSearchCommand
        {
            // Built on first read; the callback runs Search only after the base has produced the
            // default filter.
            get { return _clearFilterAndSearchCommand ?? (_clearFilterAndSearchCommand = new DelegateCommand(() => CreateDefaultFilter(filter => Search()))); }
        }

        public ICommand SelectTrolleyCommand
        {
            get { return _selectTrolleyCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand AddItemToStoreLocationCommand
        {
            get { return _addItemToStoreLocationCommand; }
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Shows the deliver button; set in SetTransferType only when the workstation delivers and
        /// logistics is enabled.
        /// </summary>
        public bool IsTransferDelivered
        {
            get
            {
                return _isTransferDelivered;
            }
            set
            {
                if (_isTransferDelivered != value)
                {
                    _isTransferDelivered = value;
                    RaisePropertyChanged(() => IsTransferDelivered);
                }
            }
        }

        public bool IsTransferReceive
        {
            get
            {
                return _isTransferReceive;
            }
            set
            {
                if (_isTransferReceive != value)
                {
                    _isTransferReceive = value;
                    RaisePropertyChanged(() => IsTransferReceive);
                }
            }
        }

        public bool IsTransferTransfer
        {
            get
            {
                return _isTransferTransfer;
            }
            set
            {
                if (_isTransferTransfer != value)
                {
                    _isTransferTransfer = value;
                    RaisePropertyChanged(() => IsTransferTransfer);
                }
            }
        }

        /// <summary>
        /// True only for return workstations that allow trolleys.
        /// </summary>
        public bool IsTrolleyVisible
        {
            get { return _isTrolleyVisible; }
            set
            {
                if (_isTrolleyVisible != value)
                {
                    _isTrolleyVisible = value;
                    RaisePropertyChanged(() => IsTrolleyVisible);
                }
            }
        }

        public bool IsTransferReturn
        {
            get
            {
                return _isTransferReturn;
            }
            set
            {
                if (_isTransferReturn != value)
                {
                    _isTransferReturn = value;
                    RaisePropertyChanged(() => IsTransferReturn);
                }
            }
        }

        public bool IsTransferReturnPending
        {
            get { return _isTransferReturnPending; }
            set
            {
                if (_isTransferReturnPending != value)
                {
                    _isTransferReturnPending = value;
                    RaisePropertyChanged(() => IsTransferReturnPending);
                }
            }
        }

        /// <summary>
        /// Exactly one of the return and return-pending flags ends up true; for example pendingPack
        /// = true shows the pending state and hides the plain return.
        /// </summary>
        private void CheckTransferReturnPending(bool pendingPack)
        {
            if (pendingPack)
            {
                IsTransferReturnPending = true;
                IsTransferReturn = false;
            }
            else
            {
                IsTransferReturnPending = false;
                IsTransferReturn = true;
            }
        }

        /// <summary>
        /// False until a workstation is loaded; SetTransferType raises a change for it because the
        /// value is derived from _transferWorkstation.
        /// </summary>
        public bool IsStoreLocationActive
        {
            get
            {
                if (_transferWorkstation == null)
                    return false;
                return _transferWorkstation.IsStoreLocationEnabled;
            }
        }

        /// <summary>
        /// Read from the base SettingService on every access, so the grid heading follows the
        /// current setting.
        /// </summary>
        public bool IsRecordNTP
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.RecordNvalneNixableItems);
            }
        }

        /// <summary>
        /// To indicate Cost Centre / Level1 / Level2 etc
        /// </summary>
        public bool ShowTransferPoint
        {
            get { return _showTransferPoint; }
            set
            {
                if (_showTransferPoint != value)
                {
                    _showTransferPoint = value;
                    RaisePropertyChanged(() => ShowTransferPoint);
                }
            }
        }

        /// <summary>
        /// Builds the grid title from the workstation. For example, with RecordNvalneNixableItems
        /// on, TransferPointName "Ward 5", DisplayLevel Level1 and Level1Name "Surgery" it returns
        /// "Items At Transfer Point: Ward 5 &amp; Level 1: Surgery"; with the setting off the
        /// prefix becomes "Trackable Items At Transfer Point". Reading it also sets
        /// ShowTransferPoint to true whenever a level name is appended; nothing here sets it back
        /// to false, which only OnNavigatedToView does.
        /// </summary>
        public string DataGridHeading
        {
            get
            {
                if (IsRecordNTP)
                {
                    if (_transferWorkstation != null)
                    {
                        var line = "Items At Transfer Point: " + _transferWorkstation.TransferPointName;

                        // A null DisplayLevel, or a blank name for the chosen level, leaves just
                        // the transfer point name in the heading.
                        if (_transferWorkstation.DisplayLevel.HasValue)
                        {
                            switch (_transferWorkstation.DisplayLevel.Value)
                            {
                                case TransferPointLevelEnum.CostCentre:
                                    if (!String.IsNullOrWhiteSpace(_transferWorkstation.CostCentreName))
                                    {
                                        line += " & Cost Centre: " + _transferWorkstation.CostCentreName;
                                        ShowTransferPoint = true;
                                    }
                                    break;

                                case TransferPointLevelEnum.Level1:
                                    if (!String.IsNullOrWhiteSpace(_transferWorkstation.Level1Name))
                                    {
                                        line += " & Level 1: " + _transferWorkstation.Level1Name;
                                        ShowTransferPoint = true;
                                    }
                                    break;

                                case TransferPointLevelEnum.Level2:
                                    if (!String.IsNullOrWhiteSpace(_transferWorkstation.Level2Name))
                                    {
                                        line += " & Level 2: " + _transferWorkstation.Level2Name;
                                        ShowTransferPoint = true;
                                    }
                                    break;

                                // At the TransferPoint level the budget holder name is what gets
                                // appended.
                                case TransferPointLevelEnum.TransferPoint:
                                    if (!String.IsNullOrWhiteSpace(_transferWorkstation.BudgetHolderName))
                                    {
                                        line += " & Budget Holder: " + _transferWorkstation.BudgetHolderName;
                                        ShowTransferPoint = true;
                                    }
                                    break;
                            }
                        }
                        return line;
                    }
                    return "Items At Transfer Point";
                }
                
                // Same level handling as above, under the trackable-only prefix.
                if (_transferWorkstation != null)
                {
                    var line = "Trackable Items At Transfer Point: " + _transferWorkstation.TransferPointName;

                    if (_transferWorkstation.DisplayLevel.HasValue)
                    {
                        switch (_transferWorkstation.DisplayLevel.Value)
                        {
                            case TransferPointLevelEnum.CostCentre:
                                if (!String.IsNullOrWhiteSpace(_transferWorkstation.CostCentreName))
                                {
                                    line += " & Cost Centre: " + _transferWorkstation.CostCentreName;
                                    ShowTransferPoint = true;
                                }
                                break;

                            case TransferPointLevelEnum.Level1:
                                if (!String.IsNullOrWhiteSpace(_transferWorkstation.Level1Name))
                                {
                                    line += " & Level 1: " + _transferWorkstation.Level1Name;
                                    ShowTransferPoint = true;
                                }
                                break;

                            case TransferPointLevelEnum.Level2:
                                if (!String.IsNullOrWhiteSpace(_transferWorkstation.Level2Name))
                                {
                                    line += " & Level 2: " + _transferWorkstation.Level2Name;
                                    ShowTransferPoint = true;
                                }
                                break;

                            case TransferPointLevelEnum.TransferPoint:
                                if (!String.IsNullOrWhiteSpace(_transferWorkstation.BudgetHolderName))
                                {
                                    line += " & Budget Holder: " + _transferWorkstation.BudgetHolderName;
                                    ShowTransferPoint = true;
                                }
                                break;
                        }
                    }
                    return line;
                }
                
                return "Trackable Items At Transfer Point";
            }
        }

        /// <summary>
        /// False while no filter exists yet.
        /// </summary>
        public bool IsDefaultFilterSet
        {
            get { return Filter != null && Filter.IsDefaultFilter; }
        }

        public string DeliveryMessage
        {
            get { return _deliveryMessage; }
            set
            {
                if (_deliveryMessage != value)
                {
                    _deliveryMessage = value;
                    RaisePropertyChanged(() => DeliveryMessage);
                }
            }
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// Returns true unconditionally, so the deliver command is always enabled.
        /// </summary>
        private bool CanDeliver()
        {
            return true;
        }
        private void Deliver()
        {

            if (!CanDeliver())
                throw new InvalidOperationException();
            
            // Opens the deliver popup in PopupRegion behind an operator scan that requires
            // TransferDeliver, passing the current workstation along.
            NavigateToViewWithOperatorScan("PopupRegion", "TransferDeliverPackView", new PermissionEnum[] { PermissionEnum.TransferDeliver }, wParameters: _transferWorkstation);
        }

        private bool CanReceive()
        {
            return true;
        }
        private void Receive()
        {
            
            if(!CanReceive())
                throw new InvalidOperationException();
            
            // Same pattern as Deliver, requiring TransferReceive.
            NavigateToViewWithOperatorScan("PopupRegion", "TransferReceivePackView", new PermissionEnum[] { PermissionEnum.TransferReceive }, wParameters: _transferWorkstation);
        }

        private bool CanTransfer()
        {
            return true;
        }
        private void Transfer()
        {
            
            if(!CanTransfer())
                throw new InvalidOperationException();
            
            // The query tells SelectTransferPointView it is choosing a destination for a transfer
            // onwards.
            var callParameters = new UriQuery {{"SelectionType", "Transfer"}, {"FunctionType", "TransferOnwards"} };


            // ThisTP is added only when a workstation with a real transfer point id is loaded.
            if (_transferWorkstation != null && _transferWorkstation.TransferPointId != Guid.Empty)
                callParameters.Add("ThisTP", _transferWorkstation.TransferPointId.ToString());

            NavigateToViewWithOperatorScan("PopupRegion", "SelectTransferPointView", new PermissionEnum[] { PermissionEnum.TransferTransfer }, callParameters, _transferWorkstation);
        }

        private bool CanReturn()
        {
            return true;
        }
        private void Return()
        {
            
            if(!CanReturn())
                throw new InvalidOperationException();
            
            // Same pattern as Deliver, requiring TransferReturn.
            NavigateToViewWithOperatorScan("PopupRegion", "TransferReturnPackView", new PermissionEnum[] { PermissionEnum.TransferReturn }, wParameters: _transferWorkstation);
        }

        /// <summary>
        /// Enabled when at least one selected row is a trackable pack; OnSelectedResultChanged
        /// re-evaluates it on each selection change.
        /// </summary>
        private bool CanAddItemToStoreLocation()
        {
            if (SelectedResults.Any())
            {
                foreach (var item in SelectedResults)
                {
                    if (item.ParentType == TrackedEntityTypeEnum.Pack && item.IsTrackable)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Items that are on a trolley or are non-trackable are set aside. For example, selecting a
        /// trackable pack A, a non-trackable pack B and a trackable item C on a trolley lists B and
        /// C for confirmation, and only A is sent to the server later.
        /// </summary>
        private void AddItemToStoreLocation()
        {
            if(!CanAddItemToStoreLocation())
                throw new InvalidOperationException();

            var unincludedPacks = SelectedResults.Where(x=>
                x.ParentType == TrackedEntityTypeEnum.Trolley || !x.IsTrackable).ToList();
            
            // With nothing excluded the empty list goes straight to the permission check.
            if(unincludedPacks.Any())
                ConfirmUnincludedPacks(unincludedPacks);
            else
                AuthorizeSelectOffSiteStoreLocation(unincludedPacks);
        }

        /// <summary>
        /// The excluded list is carried through the permission check and location selection so that
        /// UpdateStoreLocationToPacks can leave those items out.
        /// </summary>
        private void AuthorizeSelectOffSiteStoreLocation(List<OffsiteReceivedDTO> unincludedPacks)
        {
            var requirements = new OperatorRequirements();
            // Assigning a store location needs TransferTransfer2, which is separate from the
            // permission the Transfer command asks for.
            requirements.PermissionsRequired = new[] { PermissionEnum.TransferTransfer2 };
            requirements.Callback = authorised =>
            {
                // Only an authorised operator triggers the store location lookup for this
                // workstation's transfer point; a refusal shows a notification and, once it is
                // dismissed, publishes OperatorScanNotAuthorisedEvent with null.
                if (authorised)
                    _lookupsDataService.GetAllStoreLocationsByTransferPoint(list => SelectOffsiteStoreLocationInteraction(list, unincludedPacks), _transferWorkstation.TransferPointId);
                else
                    RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function", () => EventAggregator.GetEvent<OperatorScanNotAuthorisedEvent>().Publish(null));
            };
            AuthorizationService.RaiseOperatorScanRequest(requirements);
        }
        
        /// <summary>
        /// The list is kept as a parameter so a scanned code can be matched by Code after the popup
        /// closes.
        /// </summary>
        private void SelectOffsiteStoreLocationInteraction(IList<ForeignKeyItemWithCode> list, List<OffsiteReceivedDTO> unincludedPacks)
        {
            // A "No store location" entry with Guid.Empty goes first and is the preselected
            // choice; the real locations follow, sorted by description.
            var offsiteStoreLocations = new List<ForeignKeyItem> {new ForeignKeyItem(Guid.Empty, "No store location", true)};
            foreach (var pst in list.OrderBy(x=>x.Description))
            {
                offsiteStoreLocations.Add(pst.ToForeignKeyItem());
            }

            _selectOffsiteStoreLocation.Raise( new Confirmation
            {
                Title = "Select a Store Location",
                Content = new OffsiteStoreLocationSelection { ScannedCode = string.Empty, SelectedStoreLocation = offsiteStoreLocations.First(), OffsiteStoreLocations = offsiteStoreLocations},                
            },
            (Confirmation confirmation) =>
            {
                // if the screen was confirmed ok otherwise nothing happens
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    // A scanned code takes priority over the dropdown choice.
                    var selectOffSiteStoreLocationResults = (OffsiteStoreLocationSelection) confirmation.Content;
                    if (!string.IsNullOrWhiteSpace(selectOffSiteStoreLocationResults.ScannedCode))
                    {
                        // The match is an exact comparison of the scanned code against each
                        // location's Code; with no match nothing is updated and only the
                        // notification is shown.
                        var off = list.FirstOrDefault(x => x.Code == selectOffSiteStoreLocationResults.ScannedCode);
                        if (off != null)
                        {
                            UpdateStoreLocationToPacks(off.Id,unincludedPacks);
                        }
                        else
                        {
                            // unknown barcode
                            var result = string.Format("The scanned code of {0} does not match any store location for this transfer point", selectOffSiteStoreLocationResults.ScannedCode);
                            RaiseNotificationRequest("Unknown Scan Code", result);
                        }
                    }
                    else
                    {
                        // Picking "No store location" sends Guid.Empty as the location id.
                        UpdateStoreLocationToPacks(selectOffSiteStoreLocationResults.SelectedStoreLocation.Id, unincludedPacks);
                    }
                }                
            });
        }

        /// <summary>
        /// The pack ids come from SelectedResults at the moment the request is sent, minus the
        /// excluded items.
        /// </summary>
        private void UpdateStoreLocationToPacks(Guid storeLocationId, List<OffsiteReceivedDTO> unincludedPacks)
        {
            DataService.DispatchRequest(
                new SetPackOffsiteStoreLocationRequest
                {
                    TransferPointStoreLocationId = storeLocationId,
                    Packs = SelectedResults.Except(unincludedPacks).Select(x => x.Id).ToList()
                },
                (EmptyResponse response) =>
                {
                    // Reloads the grid as a background search once the server has answered.
                    RefreshPacks();
                });
        }

        /// <summary>
        /// The count covers every excluded item, but at most ten are listed. For example, 14
        /// excluded items give "14 item/s will not be included" followed by ten lines, each with
        /// its reason.
        /// </summary>
        private void ConfirmUnincludedPacks(List<OffsiteReceivedDTO> unincludedPacks)
        {
            var messageBuilder = new StringBuilder();
            // Count() here counts the whole list, not just the items that end up listed.
            messageBuilder.AppendFormat("{0} item/s will not be included, first 10 are listed below with the following reason/s.\n\n", unincludedPacks.Count());
            var i = 0;
            foreach (var pack in unincludedPacks)
            {
                messageBuilder.AppendFormat("{0} - {1}: ", pack.UniqueCode, pack.Description);
                // The trolley and non-trackable case is tested first so an item that matches both
                // gets the combined reason.
                if (pack.ParentType == TrackedEntityTypeEnum.Trolley && !pack.IsTrackable)
                {
                    messageBuilder.Append("The item is on a trolley and is non-trackable.\n");
                }
                else if (pack.ParentType == TrackedEntityTypeEnum.Trolley)
                {
                    messageBuilder.Append("The item is on a trolley.\n");
                }
                else if (!pack.IsTrackable)
                {
                    messageBuilder.Append("The item is non-trackable.\n");
                }            
                i ++;
                if (i == 10)
                    break;
            }
            messageBuilder.AppendFormat("\nDo you want to continue?");
            // Content is the StringBuilder itself rather than its string, and only Accept moves on
            // to the permission check.
            _confirmInteractionRequest.Raise(
                new CustomConfirmation
                {
                    Title = "Information About Item/s Selected",
                    Content = messageBuilder,
                    YesButtonCaption = "Accept",
                    NoButtonCaption = "Cancel"
                },
                (Confirmation confirmation) =>
                {
                    if (confirmation.Confirmed)
                    {
                        AuthorizeSelectOffSiteStoreLocation(unincludedPacks);
                    }
                });
        }

       /// <summary>
       /// Clearing both the filter's QuickFind and the textbox means the filter popup edits the
       /// filter without a quick find term; it receives Filter as its context.
       /// </summary>
       private void FilterPacks()
       {
           Filter.QuickFind = null;
           QuickFindFilter = string.Empty;
           NavigateToView("PopupRegion", "TransferFilterView", null, Filter);
        }

               
        public string QuickFindFilter
        {
            get { return _quickFindFilter; }
            set
            {
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        /// <summary>
        /// Copies the textbox text into the filter and returns to page 1, raising PageNumber so the
        /// pager shows the reset before the search runs.
        /// </summary>
        private void QuickFilter()
        {
            Filter.QuickFind = _quickFindFilter;
            Filter.PageNumber = 1;
            RaisePropertyChanged(() => PageNumber);
            Search();
        }

        /// <summary>
        /// Empties the textbox and reruns the quick filter, so the search runs without a quick find
        /// term.
        /// </summary>
        private void ClearQuickFilter()
        {
            QuickFindFilter = string.Empty;
            QuickFilter();
        }

        #endregion

        #region Timers

        /// <summary>
        /// Runs only for a loaded workstation while AuthorizationService reports it as on route.
        /// The timer is stopped before the request and restarted in the callback, so at most one
        /// delivery check is waiting at a time.
        /// </summary>
        private void CheckForNextDeliveryRequest()
        {
            if (_transferWorkstation != null && AuthorizationService.LogisticsWorkstationTransferPointOnRoute)
            {
                DeliveryCheckTimerStop();
                // Sent with the leading flag set to true, the same flag background searches use.
                DataService.DispatchRequest<GetNextScheduledJobForTransferPointRequest, GetNextScheduledJobResponse>(true,
                    new GetNextScheduledJobForTransferPointRequest { TransferPointId = _transferWorkstation.TransferPointId },
                    response =>
                    {
                        if (response.Entity != null)
                        {
                            // Each part is added only when present. For example, due 14:05 with
                            // three trolleys and no van, driver or contact gives "          Next
                            // delivery is due 14:05.   Expected trolley count 3".
                            var messageBuilder = new StringBuilder("          Next delivery");
                            if (response.Entity.EstimatedDueTime != null)
                            {
                                // The custom TimeSpan format needs the escaped colon to print
                                // hours and minutes.
                                messageBuilder.AppendFormat(" is due {0}.", response.Entity.EstimatedDueTime.Value.ToString(@"hh\:mm"));
                            }

                            if (!string.IsNullOrEmpty(response.Entity.VehicleRegistration))
                            {
                                messageBuilder.AppendFormat("   Van {0}.", response.Entity.VehicleRegistration);
                            }

                            if (!string.IsNullOrEmpty(response.Entity.DriverName))
                            {
                                messageBuilder.AppendFormat("   Driver {0}.", response.Entity.DriverName);
                            }

                            if (!string.IsNullOrEmpty(response.Entity.PhoneNumber))
                            {
                                messageBuilder.AppendFormat("   Contact {0}.", response.Entity.PhoneNumber);
                            }

                            if (response.Entity.TrolleyDropOffCount > 0)
                            {
                                messageBuilder.AppendFormat("   Expected trolley count {0}",response.Entity.TrolleyDropOffCount);
                            }

                            DeliveryMessage = messageBuilder.ToString();
                            _nextDeliveryDue = response.Entity.EstimatedDueTime;
                        }
                        else
                        {
                            // With no scheduled job the banner is cleared and the next check falls
                            // back to the grid refresh interval.
                            DeliveryMessage = string.Empty;
                            _nextDeliveryDue = null;
                        }
                        DeliveryCheckTimerStart();
                    });
            }
        }

        /// <summary>
        /// The refresh rate is in seconds and is multiplied by 1000 for the timer; each tick runs
        /// RefreshPacks, a background search.
        /// </summary>
        private void RefreshTimerStart()
        {
            if (_refreshTimer == null)
            {
                _refreshTimer = TimerService.Create(_transferGridRefreshRate*1000, RefreshPacks);
            }
            // Checking IsRunning keeps a second start from restarting a timer that is already
            // counting.
            if (!_refreshTimer.IsRunning())
            {
                _refreshTimer.Start();
            }
        }

        private void RefreshTimerStop()
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Stop();
            }
        }

        /// <summary>
        /// Normally checks again after one grid refresh interval, but checks sooner when the
        /// delivery falls due before then, never sooner than 60 seconds. For example, with a rate
        /// of 300, a due time 120 seconds away gives 120 and one 30 seconds away gives 60; a due
        /// time already passed, or more than 300 seconds away, keeps 300.
        /// </summary>
        private void DeliveryCheckTimerStart()
        {
            var fastestTimePossible = _transferGridRefreshRate;

            if (_nextDeliveryDue != null)
            {
                // The due time is taken as a time of day today, so a time earlier than now gives a
                // negative span and keeps the default interval.
                var checkTime = DateTime.Today + _nextDeliveryDue.Value - DateTime.Now;
                if(checkTime.TotalSeconds > 0 && checkTime.TotalSeconds < fastestTimePossible)
                {
                    fastestTimePossible = checkTime.TotalSeconds > 60 ? (int)checkTime.TotalSeconds : 60;
                }
            }

            // The stop in CheckForNextDeliveryRequest nulls the field, so the interval computed
            // here takes effect on the next timer.
            if (_deliveryCheckTimer == null)
            {
                _deliveryCheckTimer = TimerService.Create(fastestTimePossible * 1000, RefreshNextDeliveryMessage);
            }
            _deliveryCheckTimer.Start();
        }

        /// <summary>
        /// Nulling the field makes the next start build a timer with a fresh interval.
        /// </summary>
        private void DeliveryCheckTimerStop()
        {
            if (_deliveryCheckTimer != null)
            {
                _deliveryCheckTimer.Stop();
                _deliveryCheckTimer = null;
            }
        }
        #endregion

        #region Overrides

        public override string Title
        {
            get
            {
                return "Transfer Area";
            }
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
        }

        /// <summary>
        /// The response callback clears the background flag and restarts the refresh timer only
        /// while the view is active, so a deactivated view stops polling.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<OffsiteReceivedDTO>> callback)
        {
            //Stop the refresh timer then restart it to prevent race conditions under heavy load.
            RefreshTimerStop();
            var request = new SearchOffsiteReceivedRequest { EntityFilter = Filter };
            // The background flag is passed as the leading argument, so timer and event driven
            // refreshes go out with it set while user searches do not.
            DataService.DispatchRequest(_backgroundSearch, request,
                                        (OffsiteReceivedSearchResponse response) =>
                                            {
                                                callback(response);
                                                _backgroundSearch = false;
                                                if (IsActive)
                                                {
                                                    RefreshTimerStart();
                                                }
                                            });
        }

        /// <summary>
        /// Resets the sort order, refresh rate and transfer point flag before the base navigation
        /// runs.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            //run a full search at first load
            _backgroundSearch = false;
            _displayOrder = DisplayOrderEnum.UniqueCode;
            _transferGridRefreshRate = SettingService.GetSystemSetting<int>(SystemSettingEnum.TransferGridRefreshRate);
            ShowTransferPoint = false;
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Handlers run only while the view is active. Receive and transfer payloads share the
        /// overloaded OnReceivePack, and the payload type of each event decides which overload is
        /// subscribed.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReceiveDTO>>().Subscribe(OnReceivePack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Subscribe(OnReceivePack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReturnDTO>>().Subscribe(OnReturnPack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferWorkstationDTO>>().Subscribe(SetTransferType);
            EventAggregator.GetEvent<PackChangedEvent>().Subscribe(OnPacksChanged);
        }
        
       /// <summary>
       /// Removes exactly the subscriptions added on activation and stops grid polling.
       /// </summary>
       protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReceiveDTO>>().Unsubscribe(OnReceivePack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Unsubscribe(OnReceivePack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferReturnDTO>>().Unsubscribe(OnReturnPack);
            EventAggregator.GetEvent<CompositePresentationEvent<TransferWorkstationDTO>>().Unsubscribe(SetTransferType);
            EventAggregator.GetEvent<PackChangedEvent>().Unsubscribe(OnPacksChanged);
            RefreshTimerStop();
        }

        /// <summary>
        /// Any filter change, for example from the filter popup, triggers a search straight away.
        /// </summary>
        public override void OnFilterChanged(OffsiteReceivedFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            this.Search();
        }

        /// <summary>
        /// Called by the refresh timer tick and after a store location update; marks the search as
        /// background.
        /// </summary>
        private void RefreshPacks()
        {
            _backgroundSearch = true;
            Search();
        }

        private void RefreshNextDeliveryMessage()
        {
            CheckForNextDeliveryRequest();
        }

        /// <summary>
        /// The ids of the changed packs are not used; any change reloads the grid as a background
        /// search.
        /// </summary>
        private void OnPacksChanged(IEnumerable<Guid> packs)
        {
            _backgroundSearch = true;
            Search();
        }

        /// <summary>
        /// Keeps the grid's current sort order and clears the quick find term, then rebuilds the
        /// default filter and searches, and finally publishes the filter so other listeners see it.
        /// The order matters because CreateDefaultFilter reads _displayOrder and _quickFindFilter.
        /// </summary>
        private void OnReceivePack(TransferReceiveDTO pack)
        {
            _displayOrder = Filter.GridDisplaySortOrder;
            QuickFindFilter = string.Empty;
            ClearFilterAndSearchCommand.Execute(null);
            FilterChangedEvent.Publish(Filter);
        }

        /// <summary>
        /// A transfer onwards only re-runs the current search and keeps the filter as it is.
        /// </summary>
        private void OnReceivePack(TransferTransferDTO pack)
        {
            Search();
        }

        /// <summary>
        /// A return reloads the workstation, which refreshes the return-pending state and the
        /// delivery banner.
        /// </summary>
        private void OnReturnPack(TransferReturnDTO pack)
        {
            InitViewData();
        }
        #endregion

        #region SearchResultsViewModel overrides

        /// <summary>
        /// The base builds the filter; this adds the quick find text, the configured page size and
        /// the sort order before passing it on.
        /// </summary>
        protected override void CreateDefaultFilter(Action<OffsiteReceivedFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                                         {
                                             filter.QuickFind = _quickFindFilter;
                                             filter.PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.DataGridPageSize);
                                             filter.GridDisplaySortOrder = _displayOrder;
                                             callback(filter);
        });
        }

        /// <summary>
        /// A workstation counts as configured only when it is non-null with a non-empty Id.
        /// Otherwise polling pauses while a settings notification is shown and resumes when it is
        /// dismissed.
        /// </summary>
        private void SetTransferType(TransferWorkstationDTO workstation)
        {
            DeliveryMessage = string.Empty;

            if (workstation != null && workstation.Id != Guid.Empty)
            {
                _transferWorkstation = workstation;
                // These properties are computed from _transferWorkstation, so the view is told to
                // re-read them.
                RaisePropertyChanged(() => IsStoreLocationActive);
                RaisePropertyChanged(() => DataGridHeading);
                IsTransferReceive = workstation.IsReceive;
                IsTransferReturn = workstation.IsReturn;
                IsTransferTransfer = workstation.IsTransferOnwards;
                // Delivering needs both the workstation flag and the logistics setting read from
                // the injected settings service.
                IsTransferDelivered = workstation.IsDeliver && _settingsService.GetBooleanSetting(SettingEnum.LogisticsEnabled);
                if (workstation.IsReturn)
                {
                    IsTrolleyVisible = workstation.AllowTrolley;
                    // Runs after IsTransferReturn has been set from the workstation, so the
                    // pending check can override it.
                    CheckTransferReturnPending(_transferWorkstation.IsReturnPending);
                }
                else
                {
                    IsTrolleyVisible = false;
                }
                CheckForNextDeliveryRequest();
            }
            else
            {
                RefreshTimerStop();
                var description = "This workstation is not configured for any Transfer location";
                description += Environment.NewLine + Environment.NewLine;
                description += "Please select the settings tab and assign this workstation to a location";
                RaiseNotificationRequest("Settings", description,
                                         () =>
                                             {
                                                 RefreshTimerStart();
                                             });
            }
        }

        /// <summary>
        /// The workstation is fetched on every init, including after each return; the callback
        /// applies it and then runs the delivery check.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            DeliveryMessage = string.Empty;
            _transferDataService.GetTransferWorkstation(response =>
                                                            {
                                                                SetTransferType(response);
                                                                CheckForNextDeliveryRequest();
                                                            });
        }

        /// <summary>
        /// The add-to-store-location button depends on the selection, so its CanExecute is
        /// re-queried on each change.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _addItemToStoreLocationCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Trolley Dispatch

        /// <summary>
        /// Content handed to the trolley selection popup.
        /// </summary>
        private sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }

        /// <summary>
        /// The trolley list is fetched with a call that returns its response directly, using the
        /// transfer point id as the site. The popup is expected to put the chosen trolley id into
        /// Content; text that does not parse as a Guid ends the flow quietly.
        /// </summary>
        public void SelectTrolleyRequest()
        {
            var response =
            DataService.DispatchRequest<GetAvailableTrolleyListForSiteRequest, TrolleyListResponse>(
                new GetAvailableTrolleyListForSiteRequest {TransferSiteId = _transferWorkstation.TransferPointId});

            _selectTrolley.Raise(
                new Confirmation
                {
                    Title = "Select Transfer Trolley",
                    Content = new SelectedTrolleyList
                    {
                        Trolleys = response.Entities
                    }

                },
                confirmation =>
                {
                    if ((confirmation.Confirmed) && (confirmation.Content != null))
                    {
                        Guid selectedId;
                        if (Guid.TryParse(confirmation.Content.ToString(), out selectedId))
                        {
                            // The code goes through the modifier without its auto-enter, so only
                            // the call below sends the trolley request.
                            _scannedCode = AuthorizationService.ScanValueApplyModifier(response.Entities.FirstOrDefault(x => x.Id == selectedId).UniqueCode).Code;
                            RaisePropertyChanged(() => ScannedCode);
                            DispatchGetTrolleyRequest();
                        }
                    }
                });
        }

        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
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
        /// Every code set here goes through the scan modifier; when it reports auto-enter, the
        /// trolley lookup runs at once, as if the scan command had been pressed.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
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
        /// A blank code sends nothing; otherwise the scan is checked for the trolley load process
        /// at this transfer point.
        /// </summary>
        private void DispatchGetTrolleyRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var request = new GetTrolleyScanRequest {ScannedCode = ScannedCode, Process = ScanProcessAreaEnum.TransferTransferTrolleyLoad, TransferPointId = _transferWorkstation.TransferPointId};
                DataService.DispatchRequest(request, (TrolleyScanResponse response) => OnTrolleyScanned(response.ScanTrolleyResult));
            }
        }

        /// <summary>
        /// Warning goes to the warning popup, Success to the load view, and any other status is a
        /// failure. The scanned code is cleared only after the handler has run, so the failure
        /// message can still show it, and focus returns to the scan box for the next scan.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    OnWarningTrolleyScan(result);
                    break;

                case ScanStatusEnum.Success:
                    OnSuccessfulTrolleyScan(result);
                    break;

                default:
                    OnFailedTrolleyScan(result);
                    break;
            }
            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        /// <summary>
        /// The trolley id is passed as "id", and the load view needs TransferTrolleyLoadPack.
        /// </summary>
        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            var callParameters = new UriQuery { { "id", scanResult.Trolley.Id.ToString() } };
            NavigateToViewWithOperatorScan("PopupRegion", "TransferTrolleyLoadView", new PermissionEnum[] { PermissionEnum.TransferTrolleyLoadPack }, callParameters, _transferWorkstation);
        }

        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            SoundPlayerService.PlaySound("Failure.wav");
            var description = "The scanning of the Trolley failed.";

            // Details and the scanned code are added only when present.
            if (scanResult.Information != null)
            {
                description += "\nDetails: " + scanResult.Information;
            }

            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                description += "\nScanned: " + ScannedCode;
            }

            RaiseNotificationRequest("Failed", description);
        }

        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// The warning value is sent as a long together with the scan's notifications to fetch the
        /// warning text for trolley warnings.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest(new GetWarningsRequest { EntityFilter = new EnumeratedValuesFilterDTO { EnumeratedValue = (long)result.EnumeratedWarningValue, Type = EnumeratedTypeEnum.TrolleyWarnings, Notifications = result.Notifications } },
                                        (GetWarningResponse response) => RaiseTrolleyWarningScreen(response.Entity, result));
        }

        /// <summary>
        /// The scan result is kept for the confirmation handler. The subscription is added before
        /// navigating so the popup's reply is not missed, and the region context is set before the
        /// request so the popup finds its parameters.
        /// </summary>
        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            var parameters = new TrolleyWarningDTO
                                 {
                                     TrolleyId = result.Trolley.Id,
                                     UniqueCode = result.Trolley.UniqueCode,
                                     Description = result.Trolley.Description,
                                     EnumeratedValue = dto.EnumeratedValue,
                                     WarningDescription = dto.WarningDescription,
                                     WarningEnumerationType = dto.WarningEnumerationType
                                 };
            _trolleyScanResult = result;
            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrollleyWarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = parameters;
            RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        /// <summary>
        /// Unsubscribes first so each warning is handled once. A null payload ends the flow;
        /// otherwise the warning is saved without waiting for a reply and the load view opens for
        /// the stored scan result.
        /// </summary>
        private void TrollleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrollleyWarningConfirmed);
            if (dto != null)
            {
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(new SaveTrolleyWarningRequest { Entity = dto });
                OnSuccessfulTrolleyScan(_trolleyScanResult);
            }
        }
        #endregion

        #region Interaction Requests

        /// <summary>
        /// The three interaction requests are exposed only as IInteractionRequest so the view can
        /// bind triggers to them; raising stays inside this class.
        /// </summary>
        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        public IInteractionRequest SelectOffsiteStoreLocation
        {
            get { return _selectOffsiteStoreLocation; }
        }

        public IInteractionRequest ConfirmInteractionRequest
        {
            get { return _confirmInteractionRequest; }
        }

        #endregion
    }
}
