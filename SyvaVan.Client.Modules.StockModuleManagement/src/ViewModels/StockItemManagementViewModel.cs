/*
 * A Prism view model, exported through MEF, drives a searchable list of stock items and the
 * actions that can be taken from it. Each action is a DelegateCommand paired with a predicate that
 * checks a permission, the current selection or the current results, and most actions open a popup
 * view in "PopupRegion". The overrides plug stock-item search, activate and deactivate requests
 * into the inherited search-results behaviour, and refresh command enablement when the selection
 * or results change. While the view is active, two event-aggregator subscriptions bring in
 * imported stock ids and stock picked from tray stock. Tag printing goes through an interaction
 * request whose confirmed settings are passed to the print service, while barcode books fetch
 * barcodes for the current filter and open a report view.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove this view from its region once it is deactivated,
    /// instead of keeping it alive in the region.
    /// </summary>
    [Export(typeof(IStockItemManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockItemManagementViewModel : SearchResultsViewModel<StockItemFilterDTO, StockItemHeaderDTO>, IStockItemManagementViewModel
    {
        /// <summary>
        /// Carried as the Confirmation's Content when the print settings are raised, and cast back
        /// to this type in the callback, so whatever fills the dialog must keep this type.
        /// </summary>
        public sealed class StockLabelPrintParams
        {
            public IEnumerable<string> Printers { get; set; }

            public string SelectedPrinter { get; set; }

            /// <summary>
            /// The choices offered in the dialog; CodeToPrint is initially taken from this list, so
            /// it is one of these pairs.
            /// </summary>
            public List<KeyValuePair<StockPrintCodeEnum, string>> StockPrintCodes { get; set; }

            public KeyValuePair<StockPrintCodeEnum, string> CodeToPrint { get; set; }

            public int NoOfCopies { get; set; }
        }

        private DelegateCommand _filterCommand;

        private DelegateCommand _addCommand;

        private DelegateCommand _editCommand;

        private DelegateCommand _createFromTrayStockCommand;

        private DelegateCommand _manufacturerCommand;

        private DelegateCommand _supplierCommand;

        private DelegateCommand _costAdjustmentCommand;

        private DelegateCommand _importStockCommand;

        private DelegateCommand _printTagCommand;

        private DelegateCommand _printBarcodeNameCommand;

        private DelegateCommand _printBarcodeNameSplitCommand;

        private DelegateCommand _printBarcodeCodeCommand;

        private IStockModuleManagementPrintService _stockModulePrintService;

        /// <summary>
        /// Raised by RaiseTrayTagPrintQuantityRequest and exposed to the view through
        /// StockModulePrintRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _stockModulePrintRequest;

        /// <summary>
        /// Remembers the code chosen in the last confirmed print so the next dialog preselects it.
        /// It starts at the enum's default value, and the First lookup in
        /// RaiseTrayTagPrintQuantityRequest throws if that value matches none of the three codes
        /// offered.
        /// </summary>
        private StockPrintCodeEnum _lastPrintType;

        [Import]
        public ICommonViewModel CommonViewModel
        {
            get;
            set;
        }

        public ICommand FilterCommand => _filterCommand;

        public ICommand AddCommand => _addCommand;

        public ICommand EditCommand => _editCommand;

        public ICommand CreateFromTrayStockCommand => _createFromTrayStockCommand;

        public ICommand ManufacturerCommand => _manufacturerCommand;

        public ICommand SupplierCommand => _supplierCommand;

        public ICommand CostAdjustmentCommand => _costAdjustmentCommand;

        public ICommand ImportStockCommand => _importStockCommand;

        public ICommand PrintTagCommand => _printTagCommand;

        public ICommand PrintBarcodeNameCommand => _printBarcodeNameCommand;

        public ICommand PrintBarcodeNameSplitCommand => _printBarcodeNameSplitCommand;

        public ICommand PrintBarcodeCodeCommand => _printBarcodeCodeCommand;

        public override string Title => "Stock Item Management";

        /// <summary>
        /// Every command except filter gets a CanExecute predicate, so filter is always enabled.
        /// The three barcode commands share CanPrintBarcode, and the predicates are re-evaluated
        /// only where RaiseCanExecuteChanged is called below.
        /// </summary>
        [ImportingConstructor]
        public StockItemManagementViewModel(IStockModuleManagementPrintService stockModulePrintService)
        {
            _filterCommand = new DelegateCommand(FilterItem);
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _createFromTrayStockCommand = new DelegateCommand(CreateFromTrayStock, CanCreateFromTrayStock);
            _manufacturerCommand = new DelegateCommand(ManageManufacturer, CanManageManufacturer);
            _supplierCommand = new DelegateCommand(ManageSupplier, CanManageSupplier);
            _costAdjustmentCommand = new DelegateCommand(CostAdjustment, CanCostAdjustment);
            _importStockCommand = new DelegateCommand(ImportCSVStock, CanImportCSVStock);
            _printTagCommand = new DelegateCommand(PrintTag, CanPrintTag);
            _printBarcodeNameCommand = new DelegateCommand(PrintBarcodeName, CanPrintBarcode);
            _printBarcodeNameSplitCommand = new DelegateCommand(PrintBarcodeNameSplit, CanPrintBarcode);
            _printBarcodeCodeCommand = new DelegateCommand(PrintBarcodeCode, CanPrintBarcode);
            _stockModulePrintService = stockModulePrintService;
            _stockModulePrintRequest = new InteractionRequest<Confirmation>();
        }

        private void FilterItem()
        {
            // Passes the current Filter object to the filter popup as its navigation parameter.
            NavigateToView("PopupRegion", "StockItemFilterView", null, base.Filter);
        }

        private bool CanAddItem()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.SmitAdd);
        }

        private void AddItem()
        {
            // Each action re-checks its own predicate and throws InvalidOperationException if it
            // fails, so executing a disabled command fails loudly instead of opening the view.
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "StockItemAddEditView", null, null);
        }

        private bool CanEditItem()
        {
            // Only an active selected item can be edited. With no selection, or with an inactive
            // item selected, the command stays disabled whatever the permissions.
            if (base.SelectedResult != null && base.SelectedResult.IsActive)
            {
                return base.AuthorizationService.HasPermission(PermissionEnum.SmitUpdate);
            }
            return false;
        }

        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }
            // The same add/edit view as AddItem, but given the selected item's id in the query,
            // whereas AddItem passes no query at all.
            NavigateToView("PopupRegion", "StockItemAddEditView", new UriQuery {
                {"id", base.SelectedResult.Id.ToString()}
            }, null);
        }

        private bool CanCreateFromTrayStock()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.SmitCreateFromTray);
        }

        private void CreateFromTrayStock()
        {
            if (!CanCreateFromTrayStock())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "StockSearchResultView", null, null);
        }

        /// <summary>
        /// Handles StockSelectedEvent, which may arrive after CreateFromTrayStock opens
        /// StockSearchResultView. It builds an active StockItemFullDTO from the picked tray stock
        /// and opens the add/edit view with it. A null selection does nothing.
        /// </summary>
        private void SelectedStockHandler(StockHeaderDTO selectedStock)
        {
            if (selectedStock == null)
            {
                return;
            }
            StockItemFullDTO viewModel = new StockItemFullDTO
            {
                Description = selectedStock.Description,
                StockTypeName = selectedStock.ItemType,
                ManufacturerName = selectedStock.Manufacturer,
                SupplierName = selectedStock.Supplier,
                SupplierSKU = selectedStock.SupplierSKU,
                CaseQuantity = selectedStock.UnitFactor,
                IsActive = true
            };
            // Shelf life, both costs and the minimum stock level start at zero; only the costs may
            // be replaced below.
            viewModel.ShelfLife = 0;
            viewModel.StockItemSite = new StockItemSiteDTO
            {
                CaseCost = 0.0m,
                UnitCost = 0.0m,
                MinimumStockLevel = 0
            };
            // The site location is copied from DefaultSiteLocationId only when StockAreaLocationId
            // has a value; otherwise SiteLocationId is left unset.
            if (base.AuthorizationService.StockAreaLocationId.HasValue)
            {
                viewModel.StockItemSite.SiteLocationId = base.AuthorizationService.DefaultSiteLocationId;
            }
            // CasePrice and Charge are floats, converted to decimal through their string form; for
            // example, 12.5f becomes "12.5" and then 12.5m. A zero or negative price leaves the
            // cost at 0.0m.
            if (selectedStock.CasePrice > 0f)
            {
                viewModel.StockItemSite.CaseCost = decimal.Parse(selectedStock.CasePrice.ToString());
            }
            if (selectedStock.Charge > 0f)
            {
                viewModel.StockItemSite.UnitCost = decimal.Parse(selectedStock.Charge.ToString());
            }
            // The "FromFunction=TrayStock" query and the prefilled DTO are handed together to the
            // add/edit view.
            NavigateToView("PopupRegion", "StockItemAddEditView", new UriQuery { { "FromFunction", "TrayStock" } }, viewModel);
        }

        private bool CanManageManufacturer()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.ManufacturerManage);
        }

        private void ManageManufacturer()
        {
            if (!CanManageManufacturer())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "StockManufacturerManagementView", null, null);
        }

        private bool CanManageSupplier()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.SupplierManage);
        }

        private void ManageSupplier()
        {
            if (!CanManageSupplier())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "StockSupplierManagementView", null, null);
        }

        private bool CanCostAdjustment()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.StockCostAdjustmentView);
        }

        private void CostAdjustment()
        {
            // Unlike the other actions, this one does nothing, instead of throwing, when the
            // permission is missing. It passes the current Filter to the popup.
            if (CanCostAdjustment())
            {
                NavigateToView("PopupRegion", "StockCostAdjustmentManagementView", null, base.Filter);
            }
        }

        private bool CanImportCSVStock()
        {
            return base.AuthorizationService.HasPermission(PermissionEnum.SmitImportCreateFromCSV);
        }

        private void ImportCSVStock()
        {
            if (!CanImportCSVStock())
            {
                throw new InvalidOperationException();
            }
            NavigateToView("PopupRegion", "ImportCSVStockView", null, null);
        }

        /// <summary>
        /// Handles StockImportEvent by replacing the whole Filter with one that selects only the
        /// imported ids, which drops any other criteria. It then notifies the user and searches
        /// again.
        /// </summary>
        private void OnStockImported(List<Guid> stockIds)
        {
            int count = stockIds.Count;
            // The comparison uses the old filter's PageSize, but after the filter is replaced,
            // Take reads PageSize from the new DTO. For example, with 120 ids and a page size of
            // 50, the notification still reports 120.
            if (count > base.Filter.PageSize)
            {
                base.Filter = new StockItemFilterDTO
                {
                    StockIds = new List<Guid>()
                };
                base.Filter.StockIds.AddRange(stockIds.Take(base.Filter.PageSize).ToList());
            }
            else
            {
                // The incoming list itself becomes StockIds here, with no copy made.
                base.Filter = new StockItemFilterDTO
                {
                    StockIds = stockIds
                };
            }
            RaiseNotificationRequest("Stock Created", $"{count} new stock records have been created");
            Search();
        }

        private bool CanPrintTag()
        {
            // Depends on the multi-selection SelectedResults, not on SelectedResult, and is
            // refreshed from OnSelectedResultChanged. Inactive items count toward enabling it,
            // even though they are filtered out when printing.
            if (base.SelectedResults != null && base.SelectedResults.Any())
            {
                return base.AuthorizationService.HasPermission(PermissionEnum.StockPrintLabel);
            }
            return false;
        }

        private void PrintTag()
        {
            if (!CanPrintTag())
            {
                throw new InvalidOperationException();
            }
            RaiseTrayTagPrintQuantityRequest();
        }

        private void RaiseTrayTagPrintQuantityRequest()
        {
            // The enum value is what is printed, and the string is the display text shown for it
            // in the dialog.
            List<KeyValuePair<StockPrintCodeEnum, string>> stockCodeItemSource = new List<KeyValuePair<StockPrintCodeEnum, string>>
            {
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.Unique, " Unique Code"),
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.GS1, "GS1 Code"),
                new KeyValuePair<StockPrintCodeEnum, string>(StockPrintCodeEnum.Product, "Product Code")
            };
            // Shows the settings with one copy, the workstation's tag printer and the last used
            // code preselected. The callback acts only when the user confirms and Content is still
            // present.
            _stockModulePrintRequest.Raise(new Confirmation
            {
                Title = "Stock Print Setting",
                Content = new StockLabelPrintParams
                {
                    Printers = base.PrinterService.LabelOutputs,
                    SelectedPrinter = base.PrinterService.WorkstationPrintOutputs.TagPrinter,
                    CodeToPrint = stockCodeItemSource.First((KeyValuePair<StockPrintCodeEnum, string> x) => x.Key == _lastPrintType),
                    StockPrintCodes = stockCodeItemSource,
                    NoOfCopies = 1
                }
            }, delegate (Confirmation confirmation)
            {
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    StockLabelPrintParams stockLabelPrintParams = (StockLabelPrintParams)confirmation.Content;
                    // Only active selected items are sent, captured when the dialog is confirmed.
                    // If every selected item is inactive, an empty id list is still sent to the
                    // print service.
                    IEnumerable<Guid> source = (from p in base.SelectedResults
                                                where p.IsActive
                                                select p.Id).ToList();
                    // Stored before printing so the choice is remembered for the next dialog.
                    _lastPrintType = stockLabelPrintParams.CodeToPrint.Key;
                    _stockModulePrintService.PrintTagLabels(new StockPrintLabelDTO
                    {
                        CodeToPrint = stockLabelPrintParams.CodeToPrint,
                        NoOfCopies = stockLabelPrintParams.NoOfCopies,
                        SelectedPrinter = stockLabelPrintParams.SelectedPrinter,
                        StockIds = source.ToList()
                    });
                }
            });
        }

        private bool CanPrintBarcode()
        {
            // Enabled whenever the current result page has any rows, regardless of selection. It
            // is refreshed in AfterResultsSet.
            if (Results != null)
            {
                return Results.Any();
            }
            return false;
        }

        private void PrintBarcodeName()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }
            GetBarcodesForBarcodeBook("Description");
        }

        private void PrintBarcodeNameSplit()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }
            GetBarcodesForBarcodeBook("Description", splitAlphabetically: true);
        }

        private void PrintBarcodeCode()
        {
            if (!CanPrintBarcode())
            {
                throw new InvalidOperationException();
            }
            GetBarcodesForBarcodeBook("Code");
        }

        /// <summary>
        /// Sends the current Filter rather than the selected rows, so the book covers whatever that
        /// filter matches. orderBy ("Description" or "Code") and splitAlphabetically (as
        /// GroupItems) are passed through unchanged to the report view.
        /// </summary>
        private void GetBarcodesForBarcodeBook(string orderBy, bool splitAlphabetically = false)
        {
            base.DataService.DispatchRequest(new SearchStockItemBarcodeRequest
            {
                EntityFilter = Filter
            }, delegate (BarcodeBookSearchResponse response)
            {
                ReportBarcodeBookDTO obj = new ReportBarcodeBookDTO
                {
                    Barcodes = response.Entities.ToList(),
                    OrderBy = orderBy,
                    GroupItems = splitAlphabetically,
                    ReportTitle = "Stock Item"
                };
                NavigateToView("PopupRegion", "BarcodeBookReportView", null, obj);
            });
        }

        public override bool RefreshWhenNavigatedBackToView => true;

        protected override void OnSelectedResultChanged()
        {
            // The base update runs first, and then the two selection-dependent commands re-query
            // their predicates.
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
            _printTagCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockItemHeaderDTO>> callback)
        {
            // The callback comes from the base class, which receives the StockItemSearchResponse
            // as a SearchEntityResponse of headers.
            base.DataService.DispatchRequest<SearchStockItemRequest, StockItemSearchResponse>(new SearchStockItemRequest
            {
                EntityFilter = Filter
            }, callback);
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
            // Only the barcode commands depend on Results, so they are the ones refreshed when a
            // search completes.
            _printBarcodeCodeCommand.RaiseCanExecuteChanged();
            _printBarcodeNameCommand.RaiseCanExecuteChanged();
            _printBarcodeNameSplitCommand.RaiseCanExecuteChanged();
        }

        protected override bool CanDeactivate()
        {
            // Deactivate needs an active selected item and Activate needs an inactive one, so for
            // a given item at most one of them is enabled.
            if (base.SelectedResult != null && base.SelectedResult.IsActive)
            {
                return base.AuthorizationService.HasPermission(PermissionEnum.SmitDeactivate);
            }
            return false;
        }

        protected override void DispatchDeactivateRequest()
        {
            base.DataService.DispatchRequest(new RemoveStockItemRequest
            {
                EntityId = base.SelectedResult.Id
            }, delegate (EmptyResponse response)
            {
                // Routed through the override below so that a failed removal shows its
                // FailureReason, and the base handling runs only on success.
                OnDispatchedDeactivateRequest(response);
            });
        }

        protected override void OnDispatchedDeactivateRequest(EmptyResponse response)
        {
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
                return;
            }
            RaiseNotificationRequest("Remove Failed", response.FailureReason);
        }

        protected override bool CanActivate()
        {
            if (base.SelectedResult != null && !base.SelectedResult.IsActive)
            {
                return base.AuthorizationService.HasPermission(PermissionEnum.SmitActivate);
            }
            return false;
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            base.DataService.DispatchRequest(new RecoverStockItemRequest
            {
                EntityId = base.SelectedResult.Id
            }, delegate (EmptyResponse response)
            {
                // The response is passed straight to the base callback, with no failure handling
                // of its own here.
                callback(response);
            });
        }

        protected override void OnViewActivated()
        {
            // Both subscriptions are added before base activation and removed again on
            // deactivation with the same method groups. They must stay paired so that imports and
            // tray selections reach only an active view.
            base.EventAggregator.GetEvent<StockImportEvent>().Subscribe(OnStockImported);
            base.EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(SelectedStockHandler);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            base.EventAggregator.GetEvent<StockImportEvent>().Unsubscribe(OnStockImported);
            base.EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(SelectedStockHandler);
            base.OnViewDeactivated();
        }

        public IInteractionRequest StockModulePrintRequest => _stockModulePrintRequest;
    }
}
