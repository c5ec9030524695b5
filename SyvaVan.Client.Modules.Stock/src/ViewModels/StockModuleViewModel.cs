/*
 * View model for the stock inventory screen: a paged search over ReceiveStockSummaryDTO rows
 * filtered by a StockInventoryFilterDTO, where results are fetched through DataService only when
 * the user filters, quick-finds or a stock event asks for a refresh, never on first display. Most
 * commands open a popup in "PopupRegion" only after an operator scan grants a named permission;
 * filtering and locate-and-maintain open their popups without a scan. Tag label printing runs as a
 * chain: selection check, grid limit check, operator scan, a settings dialog raised through
 * StockPrintRequest, then IStockPrintService. Subscriptions to the receive-stock and
 * settings-change events exist only between view activation and deactivation, and the cached area
 * location name is refreshed from AuthorizationService at init and on settings changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Client.Modules.Stock.Views;

namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets the Prism region remove the
    /// view once it is deactivated, so a new instance is composed on the next visit.
    /// </summary>
    [Export(typeof(IStockModuleViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockModuleViewModel : SearchResultsViewModel<StockInventoryFilterDTO, ReceiveStockSummaryDTO>, IStockModuleViewModel
    {
        /// <summary>
        /// Each command is created once in the constructor and handed out through a read-only
        /// ICommand property of the same name.
        /// </summary>
        private readonly DelegateCommand _receiveStockCommand;
        private readonly DelegateCommand _receiveStockFromIssueCommand;
        private readonly DelegateCommand _stockHistoryReportCommand;
        private readonly DelegateCommand _stockMinimumLevelReportCommand;
        private readonly DelegateCommand _stockExpiringReportCommand;
        private readonly DelegateCommand _stockLocationReportCommand;
        private readonly DelegateCommand _stockReceiveSummaryReportCommand;
        private readonly DelegateCommand _stockIssueSummaryReportCommand;
        private readonly DelegateCommand _stockRejectReportCommand;
        private readonly DelegateCommand _quickIssueCommand;
        private readonly DelegateCommand _stockModuleSettingsCommand;
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private readonly DelegateCommand _stockFilterCommand;
        private readonly DelegateCommand _stockLocateAndMaintainCommand;
        private readonly DelegateCommand _stockCostReportCommand;
        private readonly DelegateCommand _stockAreaLocationCommand;
        private readonly DelegateCommand _stockStoreLocationCommand;
        private readonly DelegateCommand _stockItemCommand;
        private readonly DelegateCommand _stockManufacturerCommand;
        private readonly DelegateCommand _stockSupplierCommand;
        private readonly DelegateCommand _printTagLabelCommand;
        private readonly DelegateCommand _stockMaintainGridCommand;
        /// <summary>
        /// Raised to show the print settings dialog; the view reaches it through StockPrintRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _stockPrintRequest;

        /// <summary>
        /// Text bound to the quick find box; it reaches Filter.QuickFind only when QuickFilter
        /// runs, so typing alone never starts a search.
        /// </summary>
        private string _quickFindFilter;
        private IStockPrintService _stockPrintService;
        /// <summary>
        /// Cached copy of AuthorizationService.StockAreaLocation, read in InitViewData and compared
        /// against the service in OnStockSettingChanged to detect a real change.
        /// </summary>
        private string _stockAreaLocationName;
        /// <summary>
        /// Code type preselected when the print dialog opens; it holds the enum's default value
        /// until the first confirmed print, then the last code the user chose.
        /// </summary>
        private StockPrintCodeEnum _lastPrintType;

        [ImportingConstructor]
        public StockModuleViewModel(IStockPrintService stockPrintService)
        {
            // Commands built without a CanExecute delegate are always enabled.
            _receiveStockCommand = new DelegateCommand(ReceiveStock);
            _receiveStockFromIssueCommand = new DelegateCommand(ReceiveStockFromIssueNote);
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);
            _stockFilterCommand = new DelegateCommand(StockFilter);
            _stockLocateAndMaintainCommand = new DelegateCommand(LocateAndMaintainStock, CanLocateAndMaintainStock);
            _stockHistoryReportCommand = new DelegateCommand(StockHistoryReport);
            _stockMinimumLevelReportCommand = new DelegateCommand(StockMinimumLevelReport);
            _stockExpiringReportCommand = new DelegateCommand(StockExpiringReport);
            _stockLocationReportCommand = new DelegateCommand(StockLocationReport);
            _stockReceiveSummaryReportCommand = new DelegateCommand(StockReceiveSummaryReport);
            _stockIssueSummaryReportCommand = new DelegateCommand(StockIssueSummaryReport);
            _stockCostReportCommand = new DelegateCommand(StockCostReport);
            _stockRejectReportCommand = new DelegateCommand(StockRejectReport);
            _quickIssueCommand = new DelegateCommand(QuickIssue);
            _stockAreaLocationCommand = new DelegateCommand(StockAreaLocation);
            _stockStoreLocationCommand = new DelegateCommand(StockStoreLocation);
            _stockItemCommand = new DelegateCommand(StockItem);
            _stockManufacturerCommand = new DelegateCommand(StockManufacturer);
            // Shares the handler and CanExecute with the locate command, so it is disabled
            // unless exactly one row is selected.
            _stockMaintainGridCommand = new DelegateCommand(LocateAndMaintainStock, CanLocateAndMaintainStock);
            _stockSupplierCommand = new DelegateCommand(StockSupplier);
            // Enabled only while at least one row is selected; OnSelectedResultChanged re-queries
            // it.
            _printTagLabelCommand = new DelegateCommand(PrintTagLabel, CanPrintTagLabel);
            _stockModuleSettingsCommand = new DelegateCommand(EditModuleSettings);
            _stockPrintRequest = new InteractionRequest<Confirmation>();
            _stockPrintService = stockPrintService;
        }

        /// <summary>
        /// Filled by MEF after the constructor has run, so it is not available inside the
        /// constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        public ICommand ReceiveStockCommand
        {
            get { return _receiveStockCommand; }
        }

        public ICommand ReceiveStockFromIssueCommand
        {
            get { return _receiveStockFromIssueCommand; }
        }

        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        public ICommand StockFilterCommand
        {
            get { return _stockFilterCommand; }
        }

        public ICommand StockLocateAndMaintainCommand
        {
            get { return _stockLocateAndMaintainCommand; }
        }

        public ICommand QuickIssueCommand
        {
            get { return _quickIssueCommand; }
        }

        public ICommand StockHistoryReportCommand
        {
            get { return _stockHistoryReportCommand; }
        }

        public ICommand StockMinimumLevelReportCommand
        {
            get { return _stockMinimumLevelReportCommand; }
        }

        public ICommand StockExpiringReportCommand
        {
            get { return _stockExpiringReportCommand; }
        }

        public ICommand StockLocationReportCommand
        {
            get { return _stockLocationReportCommand; }
        }

        public ICommand StockReceiveSummaryReportCommand
        {
            get { return _stockReceiveSummaryReportCommand; }
        }

        public ICommand StockIssueSummaryReportCommand
        {
            get { return _stockIssueSummaryReportCommand; }
        }

        public ICommand StockCostReportCommand
        {
            get { return _stockCostReportCommand; }
        }

        public ICommand StockRejectReportCommand
        {
            get { return _stockRejectReportCommand; }
        }

        public ICommand StockAreaLocationCommand
        {
            get { return _stockAreaLocationCommand; }
        }

        public ICommand StockStoreLocationCommand
        {
            get { return _stockStoreLocationCommand; }
        }

        public ICommand StockItemCommand
        {
            get { return _stockItemCommand; }
        }

        public ICommand StockManufacturerCommand
        {
            get { return _stockManufacturerCommand; }
        }

        public ICommand StockSupplierCommand
        {
            get { return _stockSupplierCommand; }
        }

        public ICommand StockMaintainGridCommand
        {
            get { return _stockMaintainGridCommand; }
        }

        public ICommand PrintTagLabelCommand
        {
            get { return _printTagLabelCommand; }
        }

        public ICommand StockModuleSettingsCommand
        {
            get { return _stockModuleSettingsCommand; }
        }

        public string CurrentStockAreaLocation
        {
            // Example: a cached name of "Ward A" gives "Area Location: Ward A"; a null or empty
            // name falls back to the site location from AuthorizationService.
            get { return !string.IsNullOrEmpty(_stockAreaLocationName) ? "Area Location: " + _stockAreaLocationName : "Site Location: " + AuthorizationService.DefaultSiteLocation; }
        }

        public override string Title
        {
            get { return "Stock Inventory"; }
        }

        private void StockFilter()
        {
            // Clearing the quick find first means the next search runs only on the full filter;
            // the shared Filter object is passed to the popup as its navigation parameter.
            ClearQuickFilter();
            NavigateToView("PopupRegion", "StockModuleFilterView", null, Filter);
        }

        public string QuickFindFilter
        {
            get { return _quickFindFilter; }
            set
            {
                // Notifies only on a real change, so re-setting the same text raises no
                // PropertyChanged.
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        private void QuickFilter()
        {
            // Resets to page 1 because a narrower result set may have fewer pages than the page
            // currently shown.
            Filter.QuickFind = _quickFindFilter;
            Filter.PageNumber = 1;
            // PageNumber was changed on Filter directly rather than through the property, so the
            // view is told explicitly before the search runs.
            RaisePropertyChanged(() => PageNumber);
            Search();
        }

        private void ClearQuickFilter()
        {
            // Clears both the bound text, which updates the box through its property setter, and
            // the value already copied into the filter.
            QuickFindFilter = string.Empty;
            Filter.QuickFind = string.Empty;
        }

        private void StockAreaLocation()
        {
            // Opens the popup only after an operator scan grants StockAreaLocations; the store
            // location, item, manufacturer and supplier commands below follow the same pattern
            // with their own permission.
            NavigateToViewWithOperatorScan("PopupRegion", "StockAreaLocationManagementView",
                new[]
                {
                    PermissionEnum.StockAreaLocations
                });
        }

        private void StockStoreLocation()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockStoreLocationManagementView",
                new[]
                {
                    PermissionEnum.StockStoreLocations
                });
        }

        private void StockItem()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockItemManagementView",
                new[]
                {
                    PermissionEnum.StockItems
                });
        }

        private void StockManufacturer()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockManufacturerManagementView",
                new[]
                {
                    PermissionEnum.StockManufacturers
                });
        }

        private void StockSupplier()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockSupplierManagementView",
                new[]
                {
                    PermissionEnum.StockSuppliers
                });
        }

        private void ReceiveStock()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockReceiveStockView", new[] {PermissionEnum.StockReceiveStock});
        }

        /// <summary>
        /// Handler for ReceiveStockEvent; it re-searches only when stock was actually received and
        /// results are already listed, so a screen that was never searched stays empty.
        /// </summary>
        private void OnReceiveStock(bool receivedStock)
        {
            if (receivedStock && Results != null && Results.Count > 0)
            {
                Search();
            }
        }

        private void ReceiveStockFromIssueNote()
        {
            // Uses the same StockReceiveStock permission as ReceiveStock, only a different popup.
            NavigateToViewWithOperatorScan("PopupRegion", "StockReceiveIssueStockView", new[] {PermissionEnum.StockReceiveStock});
        }

        private bool CanLocateAndMaintainStock()
        {
            // Needs a current row and exactly one selected row; two selected rows give false even
            // though SelectedResult is set.
            return SelectedResult != null && SelectedResults.Count() == 1;
        }

        /// <summary>
        /// Guards against a call with zero or several rows selected, for example one made before
        /// the view re-queries the command.
        /// </summary>
        private void LocateAndMaintainStock()
        {
            // Also covers a call made before the view has re-queried CanExecute after the
            // selection changed.
            if (!CanLocateAndMaintainStock())
            {
                throw new InvalidOperationException();
            }
            // Pass the IsForWholeSite attribute to the view so it knows where to save the settings to, if required ..
            var query = new UriQuery { { "IsForWholeSite", Filter.IncludeForWholeSite.ToString() } };
            // The selected row travels as the navigation parameter, so the popup works on that
            // summary object.
            NavigateToView("PopupRegion", "StockModuleManagementView", query, SelectedResult);
        }

        private void QuickIssue()
        {
            // The IsQuickIssue flag travels in the query to the location selection popup, which
            // opens only after a QuickIssue permission scan.
            UriQuery qq = new UriQuery();
            qq.Add("IsQuickIssue", "true");
            NavigateToViewWithOperatorScan("PopupRegion", "SelectQuickIssueLocationView", new[] { PermissionEnum.QuickIssue }, qq);
        }

        private bool CanPrintTagLabel()
        {
            // Checks for null before Any so an unset selection counts as nothing selected.
            return SelectedResults != null && SelectedResults.Any();
        }

        private void PrintTagLabel()
        {
            if (!CanPrintTagLabel())
            {
                throw new InvalidOperationException();
            }
            // The limit check comes first, so the operator is asked to scan only for a selection
            // that may be printed.
            if (CheckGridLimits(CheckGridLimitsEnum.Print_Tag_Labels))
            {
                operatorScanPermission();
            }
        }

        private void operatorScanPermission()
        {
            // A granted scan opens the print settings dialog; a denied one shows an access denied
            // notification instead and nothing is printed.
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
            {
                PermissionsRequired = new[] { PermissionEnum.PrintTagLabels },
                Callback = (result) =>
                {
                    if (result)
                    {
                        RaiseTrayTagPrintQuantityRequest();
                    }
                    else
                    {
                        RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                    }
                }
            });
        }

        private void RaiseTrayTagPrintQuantityRequest()
        {
            // The three code types the dialog offers, in the order shown, each with its display
            // text.
            var printCodes = new List<KeyValuePair<StockPrintCodeEnum, string>>
            {
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.Unique_Code, " Unique Code"),
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.GS1_Code, "GS1 Code"),
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.Product_Code, "Product Code")
            };
            // The dialog opens prefilled with the label printers, this workstation's tag printer,
            // the last used code type and one copy.
            _stockPrintRequest.Raise(
                new Confirmation
                {
                    Title = "Stock Print Setting",
                    Content = new StockLabelPrintParams
                    {
                        Printers = PrinterService.LabelOutputs,
                        SelectedPrinter = PrinterService.WorkstationPrintOutputs.TagPrinter,
                        CodeToPrint = printCodes.First(x => x.Key == _lastPrintType),
                        StockPrintCodes = printCodes,
                        NoOfCopies = 1
                    }
                }, confirmation =>
                {
                    // A cancelled dialog, or one that returns no content, prints nothing and
                    // leaves _lastPrintType unchanged.
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        var stockPrintSettings = (StockLabelPrintParams)confirmation.Content;
                        // Reads the selection when the dialog is confirmed, not when it opened,
                        // and keeps only active rows; for example, 5 selected rows with 2 inactive
                        // send 3 ids.
                        var validIds = SelectedResults.Where(p => p.IsActive).Select(p => p.Id).ToList();
                        // Remembered so the next dialog opens on the same code type.
                        _lastPrintType = stockPrintSettings.CodeToPrint.Key;
                        _stockPrintService.DisplayTagLabels(new StockPrintLabelDTO
                        {
                            CodeToPrint = stockPrintSettings.CodeToPrint,
                            NoOfCopies = stockPrintSettings.NoOfCopies,
                            SelectedPrinter = stockPrintSettings.SelectedPrinter,
                            StockIds = validIds.ToList()
                        });
                    }
                }
            );
        }

        /// <summary>
        /// Returns false and notifies the user when more rows are requested than allowed: 1000 for
        /// tag labels, otherwise 500 with an empty action text. With useTotalStocks the count is
        /// the total record count rather than the selection, and the message marks it with an
        /// asterisk footnote.
        /// </summary>
        private bool CheckGridLimits(CheckGridLimitsEnum inventoryGridFunction, bool useTotalStocks = false)
        {
            string gridAction = "";
            int maximumLimit = 500;
            if (inventoryGridFunction == CheckGridLimitsEnum.Print_Tag_Labels)
            {
                maximumLimit = 1000;
                gridAction = "tag labels that may be printed";
            }

            int numberSelected;
            if (useTotalStocks)
                numberSelected = TotalNumberOfRecords;
            else
                numberSelected = SelectedResults.Count();

            // Strictly greater, so exactly 1000 selected tag labels still pass; 1001 are refused
            // with a message such as "You have selected 1001."
            if (numberSelected > maximumLimit)
            {
                string errorMessage = string.Format("The current maximum number of {0} in a single request is {1}.",
                    gridAction, maximumLimit);

                errorMessage += Environment.NewLine;

                errorMessage += "You have selected " + numberSelected;
                if (useTotalStocks)
                    errorMessage += " *";

                errorMessage += ".";
                errorMessage += Environment.NewLine + Environment.NewLine;
                errorMessage += "Please reduce the number selected before trying again.";
                if (useTotalStocks)
                {
                    errorMessage += Environment.NewLine + Environment.NewLine;
                    errorMessage += "* - this is the total number of records, so may be subject to additional validation.";
                }
                RaiseNotificationRequest("Too many Items selected", errorMessage);
                return false;
            }
            return true;
        }

        private void EditModuleSettings()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleSettingsEditView",
                new[]
                {
                    PermissionEnum.StockSettings
                });
        }

        /// <summary>
        /// Handler for StockSettingChangeEvent; it acts only when a change is reported and the
        /// service's area differs from the cached one. It then updates the location caption and
        /// re-searches if results are shown or quick find text has been entered.
        /// </summary>
        private void OnStockSettingChanged(bool changed)
        {
            // If changed, check we need to update some stuff ..
            if (changed && AuthorizationService.StockAreaLocation != _stockAreaLocationName)
            {
                // The default location has changed ..
                _stockAreaLocationName = AuthorizationService.StockAreaLocation;
                // Update the area location stuff ..
                RaisePropertyChanged(() => CurrentStockAreaLocation);
                // Refresh the display ..
                if ((Results != null && Results.Count() > 0) || !string.IsNullOrEmpty(QuickFindFilter))
                {
                     Search();
                }
            }
        }

        /// <summary>
        /// Shown from InitViewData when this workstation has no stock area location configured.
        /// </summary>
        private void RaiseNoAreaWarning()
        {
            // Display an error message to the user asking them to specify this workstations area ..
            string errorMessage = "This workstation is not configured for any Stock Area location";
            errorMessage += Environment.NewLine + Environment.NewLine;
            errorMessage += "Please select the settings tab and assign this workstation to an area if required";
            RaiseNotificationRequest("Settings", errorMessage);
        }

        protected override void InitViewData()
        {
            // Base initialisation runs first, then the area name is cached before the quick find
            // is cleared and the warning check runs.
            base.InitViewData();
            _stockAreaLocationName = AuthorizationService.StockAreaLocation;
            // Clear any quick find/filters ..
            ClearQuickFilter();
            // Do the location fields have a value, if not we need to raise the error message ..
            if (string.IsNullOrEmpty(_stockAreaLocationName))
            {
                // Not configured for this workstation, raise the error to the user ..
                RaiseNoAreaWarning();
            }
        }

        /// <summary>
        /// Selection changes alter which commands can run, so the selection-dependent commands
        /// re-query CanExecute here.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _stockLocateAndMaintainCommand.RaiseCanExecuteChanged();
            _stockMaintainGridCommand.RaiseCanExecuteChanged();
            _printTagLabelCommand.RaiseCanExecuteChanged();
        }

        public override bool PerformInitialSearch
        {
            // The screen opens with no results; a search starts only from a filter change, a quick
            // find or a stock event.
            get { return false; }
        }

        public override void OnFilterChanged(StockInventoryFilterDTO filter)
        {
            // Every filter change, including one returned from the filter popup, starts a new
            // search straight away.
            base.OnFilterChanged(filter);
            Search();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReceiveStockSummaryDTO>> callback)
        {
            // Sends the whole Filter, including QuickFind and PageNumber, and hands the response
            // to the base class callback unchanged.
            DataService.DispatchRequest<ReceiveStockSummaryRequest, ReceiveStockSummaryResponse>(
                new ReceiveStockSummaryRequest { EntityFilter = Filter },
                response => callback(response));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Base navigation handling runs before the module is reported as loaded.
            base.OnNavigatedToView(navigationContext, callback);
            // Entry point of module, so ensure this is updated..
            AuthorizationService.OnModuleLoaded(ModuleEnum.Stock);
        }

        protected override void OnViewActivated()
        {
            // Each Subscribe here has a matching Unsubscribe in OnViewDeactivated; adding an event
            // handler means adding both, so handlers run only while this view is active.
            EventAggregator.GetEvent<ReceiveStockEvent>().Subscribe(OnReceiveStock);
            EventAggregator.GetEvent<StockSettingChangeEvent>().Subscribe(OnStockSettingChanged);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            // Removing the handlers stops a deactivated instance from reacting to stock events or
            // settings changes.
            EventAggregator.GetEvent<ReceiveStockEvent>().Unsubscribe(OnReceiveStock);
            EventAggregator.GetEvent<StockSettingChangeEvent>().Unsubscribe(OnStockSettingChanged);
            base.OnViewDeactivated();
        }

        private void StockHistoryReport()
        {
            // Each report command opens its own report popup after an operator scan for that
            // report's own permission.
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleHistoryReportView", new[] { PermissionEnum.StockReport_History });
        }

        private void StockMinimumLevelReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleMinimumLevelReportView", new[] { PermissionEnum.StockReport_MinimumLevel });
        }

        private void StockExpiringReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleExpiringReportView", new[] { PermissionEnum.StockReport_Expiring });
        }

        private void StockLocationReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleLocationReportView", new[] { PermissionEnum.StockReport_Location });
        }

        private void StockReceiveSummaryReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleReceiveSummaryReportView", new[] { PermissionEnum.StockReport_ReceiveSummary });
        }
        private void StockIssueSummaryReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleIssueSummaryReportView", new[] { PermissionEnum.StockReport_IssueSummary });
        }

        private void StockCostReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleStockCostReportView", new[] { PermissionEnum.StockReport_CostReport });
        }

        private void StockRejectReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "StockModuleStockRejectReportView", new[] { PermissionEnum.StockReport_ReportRejectResearch });
        }

        /// <summary>
        /// The view binds to this to show the print settings dialog when the request is raised.
        /// </summary>
        public IInteractionRequest StockPrintRequest
        {
            get { return _stockPrintRequest; }
        }

        /// <summary>
        /// Content object of the print dialog; the confirmation callback reads the same object back
        /// from confirmation.Content, so whatever the dialog leaves in it is what gets printed.
        /// </summary>
        public sealed class StockLabelPrintParams
        {
            public IEnumerable<string> Printers { get; set; }
            public string SelectedPrinter { get; set; }
            public List<KeyValuePair<StockPrintCodeEnum, string>> StockPrintCodes { get; set; }

            /// <summary>
            /// Expected to be one of the StockPrintCodes entries; its Key is stored in
            /// _lastPrintType after a confirmed print.
            /// </summary>
            public KeyValuePair<StockPrintCodeEnum, string> CodeToPrint { get; set; }

            /// <summary>
            /// Starts at 1 each time the dialog opens and is passed unchanged to the print service.
            /// </summary>
            public int NoOfCopies { get; set; }
        }
    }
}
