/*
 * Drives a searchable grid of stock headers. It extends a generic search-results base that is
 * typed by StockFilterDTO and StockHeaderDTO. Each action is a delegate command whose can-execute
 * check combines the current selection, flags on the stock rows (active, loaned, sub-component,
 * media assigned) and the user's permissions. An allowed command builds a UriQuery, or passes a
 * payload object, and navigates a view into "PopupRegion". Bulk update, edit and description
 * replacement first ask the server whether the chosen stock is used only at the user's default
 * site, and ask for a multi-site confirmation when it is not. Searches run through
 * DispatchSearchRequest, which stamps a shared tooltip onto every returned row. Selection changes
 * re-evaluate the commands, and event subscriptions made while the view is active re-run the
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Modules.StockManagement.Services;
using SyvaVan.Common;
using System.ComponentModel.Composition;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Requests.Inventory;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// Provides the view-model for the Stock Grid page.
    /// </summary>
    [Export(typeof(IStockManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockManagementViewModel
        : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>,
        IStockManagementViewModel
    {
        #region Fields
        /// <summary>
        /// The data Service.
        /// </summary>
        private readonly IStockManagementDataService _stockManagementDataService;

        /// <summary>
        /// The instance of the commands used in the view.
        /// </summary>
        private readonly DelegateCommand _addStockCommand;
        /// <summary>
        /// Each command field is created once in the constructor, with its execute method and
        /// usually a can-execute predicate. The view binds to the public ICommand properties that
        /// return these fields.
        /// </summary>
        private readonly DelegateCommand _editStockCommand;
        private readonly DelegateCommand _createSingleCommand;
        private readonly DelegateCommand _showAssignedToCommand;
        private readonly DelegateCommand _replaceAssignedToCommand;
        private readonly DelegateCommand _consolidateStockCommand;
        private readonly DelegateCommand _showAssignedToHistoryCommand;

        /// <summary>
        /// Per-row image commands: assign, manage (edit) and view. The bulk image command is
        /// declared with the other bulk commands below.
        /// </summary>
        private readonly DelegateCommand _imageAssignCommand;
        private readonly DelegateCommand _imageManageCommand;
        private readonly DelegateCommand _imageViewCommand;

        private readonly DelegateCommand _documentAssignCommand;
        private readonly DelegateCommand _documentManageCommand;
        private readonly DelegateCommand _documentViewCommand;

        private readonly DelegateCommand _videoAssignCommand;
        private readonly DelegateCommand _videoManageCommand;
        private readonly DelegateCommand _videoViewCommand;

        /// <summary>
        /// Both barcode commands use CanPrintBarcode, which depends on the search total rather than
        /// on the selection. For that reason they are re-evaluated after each search and not when
        /// the selection changes.
        /// </summary>
        private readonly DelegateCommand _printBarcodeCommand;
        private readonly DelegateCommand _printBarcodeGroupedCommand;        
        /// <summary>
        /// The quick-find commands are created without a can-execute predicate, so they are always
        /// enabled.
        /// </summary>
        private readonly DelegateCommand _quickFindFilterCommand;
        private readonly DelegateCommand _clearQuickFilterCommand;
        private readonly DelegateCommand _supplierManageCommand;

        private readonly DelegateCommand _bulkUpdateCommand;
        private readonly DelegateCommand _applyFilterCommand;
        private readonly DelegateCommand _cancelAndCloseCommand;
        private readonly DelegateCommand _replaceDescriptionCommand;
        private readonly DelegateCommand _amendStockQtyCommand;

        private readonly DelegateCommand _bulkImageCommand;
        private readonly DelegateCommand _bulkDocumentCommand;
        private readonly DelegateCommand _bulkVideoCommand;

        /// <summary>
        /// Exposed through MultiSiteWarningConfirmationRequest for the view. The multi-site prompts
        /// raised in this class go through RaiseConfirmInteractionRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _multiSiteWarningConfirmationRequest;

        // Flag to determine if the RecordDetails control needs to be displayed
        private bool _editDetailsOnSave;

        /// <summary>
        /// Holds the text bound to the quick-find box. It is copied into Filter.QuickFind only when
        /// QuickFilter runs, so typing alone does not change the search.
        /// </summary>
        private string _quickFindFilter;

        /// <summary>
        /// Re-read from the DisableOldPackStock system setting each time the view is navigated to.
        /// When it is true, CanCreateSingle rejects rows marked IsOldStock.
        /// </summary>
        private bool _disableOldPackStock = false;

        // tooltip for Assigned To column
        private string _assignedToToolTip;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the view-model.
        /// </summary>
        /// <param name="settingService">The setting service.</param>
        /// <param name="stockManagementDataService">The stock management data service.</param>
        [ImportingConstructor]
        public StockManagementViewModel(
            ISettingsService settingService,
            IStockManagementDataService stockManagementDataService)
        {
            // Used only by CreateDefaultFilter to look up item types. All other server calls go
            // through the inherited DataService.
            _stockManagementDataService = stockManagementDataService;

            //Init DelegateCommands
            _multiSiteWarningConfirmationRequest = new InteractionRequest<Confirmation>();

            _cancelAndCloseCommand = new DelegateCommand(CancelAndClose);
            // Always allowed: the filter popup can be opened at any time, including before the
            // first search.
            _applyFilterCommand = new DelegateCommand(ApplyFilter, CanApplyFilter);
            _addStockCommand = new DelegateCommand(AddStock, CanAddStock);
            _editStockCommand = new DelegateCommand(EditStock, CanEditStock);
            _createSingleCommand = new DelegateCommand(CreateSingle, CanCreateSingle);
            _showAssignedToCommand = new DelegateCommand(ShowAssignedTo, CanShowAssignedTo);
            _replaceAssignedToCommand = new DelegateCommand(ReplaceAssignedTo, CanReplaceAssignedTo);
            // Consolidation shares its can-execute rules, including the ReplaceAssignedPacks
            // permission, with replace-assigned-to.
            _consolidateStockCommand = new DelegateCommand( ConsolidateStock, CanConsolidateStock);

            _showAssignedToHistoryCommand = new DelegateCommand(ShowAssignedToHistory, CanShowAssignedToHistory);

            _imageAssignCommand = new DelegateCommand(AssignImage, CanAssignImage);
            _imageManageCommand = new DelegateCommand(EditImage, CanEditImage);
            _imageViewCommand = new DelegateCommand(ViewImage, CanViewImage);
            _bulkImageCommand = new DelegateCommand(BulkImage, CanBulkImage);

            _documentAssignCommand = new DelegateCommand(AssignDocument, CanAssignDocument);
            _documentManageCommand = new DelegateCommand(EditDocument, CanEditDocument);
            _documentViewCommand = new DelegateCommand(ViewDocument, CanViewDocument);
            _bulkDocumentCommand = new DelegateCommand(BulkDocument, CanBulkDocument);

            _videoAssignCommand = new DelegateCommand(AssignVideo, CanAssignVideo);
            _videoManageCommand = new DelegateCommand(EditVideo, CanEditVideo);
            _videoViewCommand = new DelegateCommand(ViewVideo, CanViewVideo);
            _bulkVideoCommand = new DelegateCommand(BulkVideo, CanBulkVideo);
            _printBarcodeCommand = new DelegateCommand(PrintBarcode, CanPrintBarcode);
            // The grouped variant reuses CanPrintBarcode, so the two barcode buttons are always
            // enabled or disabled together.
            _printBarcodeGroupedCommand = new DelegateCommand(PrintBarcodeGrouped, CanPrintBarcode);

            _supplierManageCommand = new DelegateCommand(ManageSupplier, CanViewSupplier);

            _bulkUpdateCommand = new DelegateCommand(BulkUpdate, CanBulkUpdate);

            // No predicate is given, so quick find and clear can run even when the filter has not
            // been created.
            _quickFindFilterCommand = new DelegateCommand(QuickFilter);
            _clearQuickFilterCommand = new DelegateCommand(ClearQuickFilter);

            _replaceDescriptionCommand = new DelegateCommand(ReplaceStockDescription, CanReplaceDescription);
            _amendStockQtyCommand = new DelegateCommand(UpdateStockQuantity, CanUpdateStockQuantity);

            // The two colour converters are shared singleton instances. They receive the settings
            // service here so they can consult settings when they convert a stock type. Because
            // they are static, each newly constructed view-model replaces the service that the
            // previous one set.
            StockTypeToBackgroundConverter.Instance.SettingsService = settingService;
            StockTypeToForegroundConverter.Instance.SettingsService = settingService;
        }

        #endregion

        #region Public Methods

        #region Binding Commands between the ViewModel & View
        /// <summary>
        /// Public command for the Add Stock.
        /// </summary>
        public ICommand AddStockCommand
        {
            get
            {
                return _addStockCommand;
            }
        }

        /// <summary>
        /// Public command for the Edit Stock.
        /// </summary>
        public ICommand EditStockCommand
        {
            get
            {
                return _editStockCommand;
            }
        }

        public ICommand BulkUpdateCommand
        {
            get
            {
                return _bulkUpdateCommand;
            }
        }

        /// <summary>
        /// Public command for the Apply Filter.
        /// </summary>
        public ICommand ApplyFilterCommand
        {
            get
            {
                return _applyFilterCommand;
            }
        }

        public ICommand CreateSingleCommand
        {
            get
            {
                return this._createSingleCommand;
            }
        }

        public ICommand ShowAssignedToCommand
        {
            get
            {
                return this._showAssignedToCommand;
            }
        }

        public ICommand ReplaceAssignedToCommand
        {
            get
            {
                return this._replaceAssignedToCommand;
            }
        }

        public ICommand ConsolidateStockCommand
        {
            get
            {
                return this._consolidateStockCommand;
            }
        }

        public ICommand ShowAssignedToHistoryCommand
        {
            get
            {
                return this._showAssignedToHistoryCommand;
            }
        }

        /// <summary>
        /// Gets the assign image command.
        /// </summary>
        /// <value>
        /// The assign image command.
        /// </value>
        public ICommand AssignImageCommand
        {
            get { return _imageAssignCommand; }
        }

        /// <summary>
        /// Gets the view image command.
        /// </summary>
        /// <value>
        /// The view image command.
        /// </value>
        public ICommand ViewImageCommand
        {
            get { return _imageViewCommand; }
        }

        /// <summary>
        /// Gets the manage image command.
        /// </summary>
        /// <value>
        /// The manage image command.
        /// </value>
        public ICommand ManageImageCommand
        {
            get { return _imageManageCommand; }
        }

        /// <summary>
        /// Gets the bulk image management command.
        /// </summary>
        /// <value>
        /// The bulk image management command.
        /// </value>
        public ICommand BulkImageManagementCommand
        {
            get { return _bulkImageCommand; }
        }

        /// <summary>
        /// Gets the assign document command.
        /// </summary>
        /// <value>
        /// The assign document command.
        /// </value>
        public ICommand AssignDocumentCommand
        {
            get { return _documentAssignCommand; }
        }

        /// <summary>
        /// Gets the view document command.
        /// </summary>
        /// <value>
        /// The view document command.
        /// </value>
        public ICommand ViewDocumentCommand
        {
            get { return _documentViewCommand; }
        }

        /// <summary>
        /// Gets the manage document command.
        /// </summary>
        /// <value>
        /// The manage document command.
        /// </value>
        public ICommand ManageDocumentCommand
        {
            get { return _documentManageCommand; }
        }

        /// <summary>
        /// Gets the bulk document management command.
        /// </summary>
        /// <value>
        /// The bulk document management command.
        /// </value>
        public ICommand BulkDocumentManagementCommand
        {
            get { return _bulkDocumentCommand; }
        }

        /// <summary>
        /// Gets the assign video command.
        /// </summary>
        /// <value>
        /// The assign video command.
        /// </value>
        public ICommand AssignVideoCommand
        {
            get { return _videoAssignCommand; }
        }

        /// <summary>
        /// Gets the view video command.
        /// </summary>
        /// <value>
        /// The view video command.
        /// </value>
        public ICommand ViewVideoCommand
        {
            get { return _videoViewCommand; }
        }

        /// <summary>
        /// Gets the manage video command.
        /// </summary>
        /// <value>
        /// The manage video command.
        /// </value>
        public ICommand ManageVideoCommand
        {
            get { return _videoManageCommand; }
        }

        /// <summary>
        /// Gets the bulk video management command.
        /// </summary>
        /// <value>
        /// The bulk video management command.
        /// </value>
        public ICommand BulkVideoManagementCommand
        {
            get { return _bulkVideoCommand; }
        }

        /// <summary>
        /// Gets the print barcode command.
        /// </summary>
        /// <value>
        /// The print barcode command.
        /// </value>
        public ICommand PrintBarcodeCommand
        {
            get { return _printBarcodeCommand; }
        }

        /// <summary>
        /// Gets the print barcode grouped command.
        /// </summary>
        /// <value>
        /// The print barcode grouped command.
        /// </value>
        public ICommand PrintBarcodeGroupedCommand
        {
            get { return _printBarcodeGroupedCommand; }
        }

        public ICommand ManageSupplierCommand
        {
            get { return _supplierManageCommand; }
        }

        /// <summary>
        /// Gets the cancel and close command.
        /// </summary>   
        public ICommand CancelAndCloseCommand
        {
            get { return _cancelAndCloseCommand; }
        }

        /// <summary>
        /// Gets the quick find filter command.
        /// </summary>
        public ICommand QuickFindFilterCommand
        {
            get { return _quickFindFilterCommand; }
        }

        /// <summary>
        /// Gets the clear quick filter command.
        /// </summary>
        public ICommand ClearQuickFilterCommand
        {
            get { return _clearQuickFilterCommand; }
        }

        public ICommand ReplaceDescriptionCommand
        {
            get { return _replaceDescriptionCommand; }
        }

        public ICommand AmendStockQtyCommand
        {
            get { return _amendStockQtyCommand; }
        }

        /// <summary>
        /// Gets the multi site warning interaction request.
        /// </summary>
        /// <value>
        /// The multi site warning interaction request.
        /// </value>
        public IInteractionRequest MultiSiteWarningConfirmationRequest
        {
            get { return _multiSiteWarningConfirmationRequest; }
        }

        public override string Title
        {
            get
            {
                // _isTheatreStockGrid is set from the FromFunction navigation value in
                // OnNavigatedToView, so the title reflects the mode only after navigation has run.
                if (_isTheatreStockGrid)
                    return "Stock Grid";
                else
                    return "Stock Management"; 
            }
        }

        #endregion

        #region Methods bound to Commands
        private void CancelAndClose()
        {

        }

        private bool CanApplyFilter()
        {
            return true;
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        private void ApplyFilter()
        {
            // Quick-find text is cleared first, so the filter handed to the popup does not carry
            // leftover quick-find text into the full filter dialog.
            ClearQuickFilter();

            // The live Filter object is passed as the popup's payload rather than through query
            // values.
            NavigateToView("PopupRegion", "FilterStockView", null, Filter);
        } 
        #region Quick Filter
        /// <summary>
        /// Gets or sets the quick find filter.
        /// </summary>
        /// <value>
        /// The quick find filter.
        /// </value>
        public string QuickFindFilter
        {
            get
            {
                return _quickFindFilter;
            }
            set
            {
                // Change notification is raised only when the text actually differs, so setting
                // the same value does not re-notify the bindings.
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        /// <summary>
        /// Quicks the filter.
        /// </summary>
        private void QuickFilter()
        {
            // Copies the typed text into the filter and resets the filter to page 1 before
            // searching. Without the reset, a user on page 5 who narrows the results to 12 rows
            // would be asking for a page that no longer exists.
            Filter.QuickFind = _quickFindFilter;
            Filter.PageNumber = 1;
            // The PageNumber property is notified so the pager shows the reset page.
            RaisePropertyChanged(() => PageNumber);
            Search();
        }

        /// <summary>
        /// Clears the quick filter.
        /// </summary>
        private void ClearQuickFilter()
        {
            // Clears both the bound text and the filter value but does not search. Callers decide
            // whether a new query follows; ApplyFilter, for example, opens the filter popup
            // instead.
            QuickFindFilter = string.Empty;
            Filter.QuickFind = string.Empty;
        } 
        #endregion

        /// <summary>
        /// Determines whether this instance [can bulk update].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can bulk update]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanBulkUpdate()
        {
            // Requires at least one non-loaned row, more than one selected row, the
            // AddEditStockDetail permission and no sub-component rows. Example: three rows with
            // one loaned pass, while two loaned rows fail. Inactive rows are allowed at this stage
            // and are filtered out later in BulkUpdateConfirmed.
            return SelectedResults.Any(s => s.LoanStock == false)
                && SelectedResults.Count() > 1
                    && AuthorizationService.HasPermission(PermissionEnum.AddEditStockDetail)
                        && !SelectedResults.Any(s => IsASubComponent(s));
        }

        /// <summary>
        /// Bulks the update.
        /// </summary>
        private void BulkUpdate()
        {
            // Re-checks the predicate, so a call made while the command state is stale throws
            // instead of acting.
            if (!CanBulkUpdate())
                throw new InvalidOperationException();

            // Sends every selected id with the user's default site id and asks whether the stock
            // is used only at that site. The reply arrives in the callback, so everything below
            // runs after the request returns.
            DataService.DispatchRequest<CheckStockIsOnlyUsedAtCurrentSiteRequest, CheckStockIsOnlyUsedAtCurrentSiteResponse>(
                new CheckStockIsOnlyUsedAtCurrentSiteRequest { CurrentSiteId = AuthorizationService.DefaultSiteLocationId, StockIds = SelectedResults.Select(s => s.Id).ToList() },
                (onlyAtThisSite) =>
                {
                    // The response is compared with true explicitly, so any other value takes the
                    // multi-site branch.
                    if (onlyAtThisSite.Response == true)
                    {
                        // When loaned or inactive rows are included, the user is told they will be
                        // skipped and must confirm. Otherwise the update proceeds at once, as if
                        // it had been confirmed.
                        if (SelectedResults.Any(s => s.LoanStock) || SelectedResults.Any(x => x.IsActive == false))
                        {
                            string msg = BuildBulkUpdateConfirmationMessage();
                            RaiseConfirmInteractionRequest("Bulk Update", msg, BulkUpdateConfirmed);
                        }
                        else 
                            BulkUpdateConfirmed(true);
                    }
                    else
                    {
                        // Stock shared with other sites needs this confirmation before the same
                        // loaned/inactive check runs, so the user can see two prompts in a row.
                        // Declining either prompt ends the flow without navigating.
                        RaiseConfirmInteractionRequest("Multi site warning", "This stock is associated with Items owned by multiple sites. Do you wish to continue",
                            (Confirmed) =>
                                {
                                    if (Confirmed)
                                    {
                                        if (SelectedResults.Any(s => s.LoanStock) || SelectedResults.Any(x => x.IsActive == false))
                                        {
                                       
                                            string msg = BuildBulkUpdateConfirmationMessage();
                                            RaiseConfirmInteractionRequest("Bulk Update", msg, BulkUpdateConfirmed);
                                        }
                                        else
                                            BulkUpdateConfirmed(true);
                                    }
                                }
                            );
                    }
                }
            );
        }

        private void BulkUpdateConfirmed(bool confirmed)
        {
            // A declined prompt reaches this method with false and does nothing.
            if (!confirmed)
                return;

            // The update view receives IsEditing plus one repeated "id" entry per eligible row.
            // For example, three eligible rows produce three id parameters.
            UriQuery query = new UriQuery();
            query.Add("IsEditing", "true");

            // Only rows that are both non-loaned and active are sent, which matches the prompt
            // text. Example: four rows, one loaned and one inactive, send two ids.
            foreach (StockHeaderDTO item in SelectedResults.Where(s => s.LoanStock == false && s.IsActive == true))
            {
                query.Add("id", item.Id.ToString());
            }
            NavigateToView("PopupRegion", "StockUpdateView", query);
        }

        /// <summary>
        /// Builds the prompt naming which excluded kinds are present. With both kinds, the first
        /// line reads "The selection includes Loaned Stock(s) and Inactive Stock(s)", followed by
        /// the note and, after a blank line, the question.
        /// </summary>
        private string BuildBulkUpdateConfirmationMessage()
        {
            StringBuilder msgBuilder = new StringBuilder();
            msgBuilder.Append("The selection includes");

            if (SelectedResults.Any(s => s.LoanStock))
                msgBuilder.Append(" Loaned Stock(s)");

            // "and" is added only when both loaned and inactive rows are present, so a single kind
            // reads without it.
            if (SelectedResults.Any(s => s.LoanStock) && SelectedResults.Any(x => x.IsActive == false))
                msgBuilder.Append(" and");

            if (SelectedResults.Any(x => x.IsActive == false))
                msgBuilder.Append(" Inactive Stock(s)");

            msgBuilder.Append(Environment.NewLine);

            msgBuilder.Append("Updates will be applied to non-loaned active stock(s) only at this time." + Environment.NewLine + Environment.NewLine);

            msgBuilder.Append("Do you want to continue?");
            
            return msgBuilder.ToString();
        }

        /// <summary>
        /// Determines whether this instance [can add stock].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can add stock]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanAddStock()
        {
            // Depends only on the AddEditNewStock permission and never on the selection, so adding
            // works with an empty grid.
            return AuthorizationService.HasPermission(PermissionEnum.AddEditNewStock);
        }
        /// <summary>
        /// Adds the stock.
        /// </summary>
        private void AddStock()
        {
            if (!CanAddStock())
                throw new InvalidOperationException();            
               
            // Opens the add/edit view without an id. EditStock opens the same view with the
            // selected id.
            NavigateToView("PopupRegion", "StockAddEditView");
        }

        /// <summary>
        /// Determines whether this instance [can edit stock].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can edit stock]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanEditStock()
        {
            // Exactly one active row must be selected. The count check rejects multi-row
            // selections even when SelectedResult is set.
            return SelectedResult != null
                && SelectedResult.IsActive
                    && SelectedResults.Count() == 1
                        && AuthorizationService.HasPermission(PermissionEnum.AddEditExistingStock);
        }

        /// <summary>
        /// Edits the stock.
        /// </summary>
        private void EditStock()
        {
            if (!CanEditStock())
                throw new InvalidOperationException();

            // The site-check request takes a list, so the single id is wrapped in one.
            List<Guid> idList = new List<Guid>();
            idList.Add(SelectedResult.Id);

            DataService.DispatchRequest<CheckStockIsOnlyUsedAtCurrentSiteRequest, CheckStockIsOnlyUsedAtCurrentSiteResponse>(
                new CheckStockIsOnlyUsedAtCurrentSiteRequest { CurrentSiteId = AuthorizationService.DefaultSiteLocationId, StockIds = idList },
                (onlyAtThisSite) =>
                {
                    // Stock used only at this site opens the editor directly. Shared stock must be
                    // confirmed first, and the editor then also receives
                    // MultiSiteWarningRequired=True.
                    if (onlyAtThisSite.Response == true)
                    {
                        UriQuery query = new UriQuery();
                        query.Add("id", SelectedResult.Id.ToString());
                        NavigateToView("PopupRegion", "StockAddEditView", query);
                    }
                    else
                    {
                        RaiseConfirmInteractionRequest("Multi site warning", "This stock is associated with Items owned by multiple sites. Do you wish to continue",
                            (Confirmed) =>
                            {
                                if (Confirmed)
                                {
                                    UriQuery query = new UriQuery();
                                    query.Add("id", SelectedResult.Id.ToString());
                                    query.Add("MultiSiteWarningRequired", true.ToString());
                                    NavigateToView("PopupRegion", "StockAddEditView", query);
                                }
                            });
                    }
                });
        }        

        /// <summary>
        /// Determines whether this instance can deactivate the specified selected stock items.
        /// </summary>
        /// <returns>
        /// True if can deactivate the specified selected stock items; otherwise, false.
        /// </returns>
        protected override bool CanDeactivate()
        {
            // Every selected row must be active, not loaned and assigned to zero items, and the
            // user needs RemoveStock. A null or empty selection returns false. Example: two rows
            // with AssignedToCount 0 and 3 fail.
            if (SelectedResults != null && SelectedResults.Any())
            {
                return SelectedResults.All(sr => sr.IsActive)
                    && SelectedResults.All(sr => !sr.LoanStock)
                        && SelectedResults.All(sr => sr.AssignedToCount == 0)
                            && AuthorizationService.HasPermission(PermissionEnum.RemoveStock);
            }

            return false;
        }

        /// <summary>
        /// Dispatch request.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // Repeats the base's eligibility check before removal, then delegates to
            // DeactivateRequest.
            if (!CanDeactivate())
                throw new InvalidOperationException();

            DeactivateRequest();            
        } 
        #region Deactivate/Recover
        private void DeactivateRequest()
        {
            // All selected ids go in a single RemoveStockListRequest. The empty response is handed
            // to OnDispatchedDeactivateRequest for the post-removal handling.
            DataService.DispatchRequest<RemoveStockListRequest, EmptyResponse>(
                new RemoveStockListRequest
                {
                    EntityIdList = SelectedResults.Select(sr => sr.Id).ToList()
                },
                (response) =>
                {
                    OnDispatchedDeactivateRequest(response);
                });
        }

        /// <summary>
        /// Determines whether this instance [can create single].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can create single]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanCreateSingle()
        {
            // Needs an active, non-loaned, non-sub-component current row and the
            // CreateSingleInventoryItemFromStock permission. Old stock is blocked only while
            // _disableOldPackStock is true; with the setting off, IsOldStock rows still pass. The
            // selection count is not checked, only SelectedResult.
            if (SelectedResult != null
                && SelectedResult.IsActive
                    && !SelectedResult.LoanStock
                        && !(_disableOldPackStock && SelectedResult.IsOldStock)
                            && AuthorizationService.HasPermission(PermissionEnum.CreateSingleInventoryItemFromStock)                                
                                && !IsASubComponent(SelectedResult))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the single.
        /// </summary>
        private void CreateSingle()
        {
            if (!CanCreateSingle())
                throw new InvalidOperationException();

            UriQuery uriQuery = new UriQuery();
            // The selected stock's id is sent to the inventory add/edit view as PackItemId.
            uriQuery.Add("PackItemId", SelectedResult.Id.ToString());

            NavigateToView("PopupRegion", "AddEditInventoryView", uriQuery);
        }

        /// <summary>
        /// Determines whether this instance [can show assigned to].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can show assigned to]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanShowAssignedTo()
        {
            // The permission depends on the grid mode: the theatre grid checks
            // CanViewTheatreStockForGrid, and the other mode checks ViewAssignedPacks.
            if (SelectedResult != null
                    && SelectedResult.IsActive
                        && AuthorizationService.HasPermission(_isTheatreStockGrid ? PermissionEnum.CanViewTheatreStockForGrid : PermissionEnum.ViewAssignedPacks)
                            && !IsASubComponent(SelectedResult))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the assigned to.
        /// </summary>
        private void ShowAssignedTo()
        {
            if (!CanShowAssignedTo())
                throw new InvalidOperationException();

            // The popup receives the stock's id, UniqueCode and Description as query values.
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            uriQuery.Add("StockCode", SelectedResult.UniqueCode);
            uriQuery.Add("StockName", SelectedResult.Description);

            NavigateToView("PopupRegion", "StockAssociatedPackView", uriQuery);
        }

        /// <summary>
        /// Determines whether this instance [can replace assigned to].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can replace assigned to]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanReplaceAssignedTo()
        {
            // Loaned stock, inactive stock and sub-components cannot have their assignments
            // replaced. The selection count is not checked.
            return SelectedResult != null
                && SelectedResult.IsActive
                    && SelectedResult.LoanStock == false
                        && AuthorizationService.HasPermission(PermissionEnum.ReplaceAssignedPacks)
                            && !IsASubComponent(SelectedResult);
        }

        /// <summary>
        /// Replaces the assigned to.
        /// </summary>
        private void ReplaceAssignedTo()
        {
            if (!CanReplaceAssignedTo())
                throw new InvalidOperationException();

            UriQuery uriQuery = new UriQuery();

            // Opens the stock finder with ActionType "ReplaceStock", carrying the current stock as
            // OldStockId.
            uriQuery.Add("OldStockId", SelectedResult.Id.ToString());
            uriQuery.Add("ActionType", "ReplaceStock");

            NavigateToView("PopupRegion", "StockFindView", uriQuery);
        }

        /// <summary>
        /// Determines whether this instance [can show assigned to history].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can show assigned to history]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanShowAssignedToHistory()
        {
            // Unlike CanShowAssignedTo, this check uses ViewAssignedPacks whatever the grid mode
            // is.
            return SelectedResult != null
                && SelectedResult.IsActive
                    && AuthorizationService.HasPermission(PermissionEnum.ViewAssignedPacks)
                        && !IsASubComponent(SelectedResult);
        }

        /// <summary>
        /// Shows the assigned to history.
        /// </summary>
        private void ShowAssignedToHistory()
        {
            if (!CanShowAssignedToHistory())
                throw new InvalidOperationException();

            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            uriQuery.Add("StockCode", SelectedResult.UniqueCode);
            uriQuery.Add("StockName", SelectedResult.Description);

            NavigateToView("PopupRegion", "StockAssociatedPackHistoryView", uriQuery);
        }

        private bool CanConsolidateStock()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                    && SelectedResult.LoanStock == false
                        && AuthorizationService.HasPermission(PermissionEnum.ReplaceAssignedPacks)
                            && !IsASubComponent(SelectedResult);
        }

        private void ConsolidateStock()
        {
            if (!CanConsolidateStock())
                throw new InvalidOperationException();

            // The whole selected StockHeaderDTO is passed as the payload instead of query values.
            NavigateToView("PopupRegion", "StockConsolidateView", null, SelectedResult);
        }

        private bool CanReplaceDescription()
        {
            if (SelectedResults != null)
            {
                // Enabled when at least one selected row is non-loaned and the user has
                // BulkReplaceStockDescription. Unlike bulk update, one row is enough and
                // sub-components are not excluded.
                if (SelectedResults.Any(s => !s.LoanStock)
                    && SelectedResults.Count() > 0)
                {
                    return AuthorizationService.HasPermission(PermissionEnum.BulkReplaceStockDescription);
                }
            }

            return false;
        }

        private void ReplaceStockDescription()
        {
            if (!CanReplaceDescription())
                throw new InvalidOperationException();

            // Uses the same site check and multi-site prompt as BulkUpdate. Loaned rows are not
            // filtered out here.
            DataService.DispatchRequest<CheckStockIsOnlyUsedAtCurrentSiteRequest, CheckStockIsOnlyUsedAtCurrentSiteResponse>(
                new CheckStockIsOnlyUsedAtCurrentSiteRequest { CurrentSiteId = AuthorizationService.DefaultSiteLocationId, StockIds = SelectedResults.Select(s => s.Id).ToList() },
                (onlyAtThisSite) =>
                {
                    if (onlyAtThisSite.Response == true)
                    {
                        // ToList copies the selection into a new list at this moment, and that
                        // list is the popup's payload.
                        NavigateToView("PopupRegion", "ReplaceStockDescriptionView", null, SelectedResults.ToList());
                    }
                    else
                    {
                        RaiseConfirmInteractionRequest("Multi site warning", "This stock is associated with Items owned by multiple sites. Do you wish to continue",
                            (Confirmed) =>
                            {
                                if (Confirmed)
                                {
                                    NavigateToView("PopupRegion", "ReplaceStockDescriptionView", null, SelectedResults.ToList());
                                }
                            });
                    }
                });
        }

        #region Image
        /// <summary>
        /// Determines whether this instance [can view image].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can view image]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanViewImage()
        {
            // Requires exactly one selected row that has an image assigned. Edit uses the same
            // rules.
            return SelectedResults != null 
                && SelectedResults.Count() == 1 
                        && SelectedResult != null
                            && SelectedResult.IsImageAssigned;
        }

        /// <summary>
        /// Views the image.
        /// </summary>
        private void ViewImage()
        {
            if (!CanViewImage())
                throw new InvalidOperationException();

            // Sends IsEditing "true" and one id per row. Given the one-row precondition, this is a
            // single id, and that row is also passed as the payload.
            UriQuery query = new UriQuery();
            query.Add("IsEditing", "true");

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            NavigateToView("PopupRegion", "StockImageViewView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can assign image].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can assign image]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanAssignImage()
        {
            // Assigning works on any non-empty selection without sub-components. It checks
            // PermissionEnum.Image, as the document and video assign checks also do.
            return AuthorizationService.HasPermission(PermissionEnum.Image)
                    && SelectedResults.Any()
                        && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Assigns the image.
        /// </summary>
        private void AssignImage()
        {
            if (!CanAssignImage())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            // IsEditing "false" opens the same add/edit view as EditImage. Every selected id is
            // listed, so one assignment can cover several rows.
            query.Add("IsEditing", "false");   
                        
            foreach(StockHeaderDTO item in SelectedResults)
            {                
                query.Add("id", item.Id.ToString());    
            }

            NavigateToView("PopupRegion", "StockImageAddEditView", query);
        }

        /// <summary>
        /// Determines whether this instance [can edit image].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can edit image]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanEditImage()
        {
            // Uses the same rules as CanViewImage: one row that already has an image.
            return SelectedResults != null
                && SelectedResults.Count() == 1
                        && SelectedResult != null
                            && SelectedResult.IsImageAssigned;
        }

        /// <summary>
        /// Edits the image.
        /// </summary>
        private void EditImage()
        {
            if (!CanEditImage())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            query.Add("IsEditing", "true");
            
            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            // Uses the same view as AssignImage, but with IsEditing "true" and the row as the
            // payload.
            NavigateToView("PopupRegion", "StockImageAddEditView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can bulk image].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can bulk image]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanBulkImage()
        {
            // Requires more than one row, at least one non-loaned row and no sub-components. No
            // permission is checked here.
            return SelectedResults.Any(s => s.LoanStock == false)
                && SelectedResults.Count() > 1
                && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Bulks the image.
        /// </summary>
        private void BulkImage()
        {
            if (!CanBulkImage())
                throw new InvalidOperationException();

            StockImageFilterDTO filter = null;

            // CanBulkImage already demands more than one row, so on this path the filter is always
            // created. It carries every selected id, including loaned rows.
            if (SelectedResults != null && SelectedResults.Count() > 0)
            {
                filter = new StockImageFilterDTO();
                filter.StockIds = new List<Guid>();
                foreach (StockHeaderDTO selectedResult in SelectedResults)
                {
                    filter.StockIds.Add(selectedResult.Id);
                }
            }

            NavigateToView("PopupRegion", "StockImageManagementView", null, filter);
        }
        #endregion

        #region Document
        /// <summary>
        /// Determines whether this instance [can view document].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can view document]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanViewDocument()
        {
            // Requires exactly one selected row with a document assigned.
            return SelectedResults != null 
                && SelectedResults.Count() == 1 
                        && SelectedResult != null
                            && SelectedResult.IsDocumentAssigned;
        }

        /// <summary>
        /// Views the document.
        /// </summary>
        private void ViewDocument()
        {
            if (!CanViewDocument())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            // Viewing differs from EditDocument only by the extra IsViewOnly flag. Both flags use
            // bool.ToString, which yields "True" and "False" with a capital letter, whereas the
            // image commands pass lowercase literals.
            query.Add("IsViewOnly", true.ToString());
            query.Add("IsEditing", true.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }
            NavigateToView("PopupRegion", "StockDocumentAddEditView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can assign document].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can assign document]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanAssignDocument()
        {
            // Uses the Image permission for documents too.
            return AuthorizationService.HasPermission(PermissionEnum.Image)
                    && SelectedResults.Any()
                        && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Assigns the document.
        /// </summary>
        private void AssignDocument()
        {
            if (!CanAssignDocument())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            // Sends "False" and every selected id to the same view that ViewDocument and
            // EditDocument open.
            query.Add("IsEditing", false.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }
            NavigateToView("PopupRegion", "StockDocumentAddEditView", query);
        }

        /// <summary>
        /// Determines whether this instance [can edit document].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can edit document]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanEditDocument()
        {
            // Uses the same rules as CanViewDocument.
            return SelectedResults != null
                && SelectedResults.Count() == 1
                        && SelectedResult != null
                            && SelectedResult.IsDocumentAssigned;
        }

        /// <summary>
        /// Edits the document.
        /// </summary>
        private void EditDocument()
        {
            if (!CanEditDocument())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            query.Add("IsEditing", true.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            NavigateToView("PopupRegion", "StockDocumentAddEditView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can bulk document].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can bulk document]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanBulkDocument()
        {
            // Uses the same shape as CanBulkImage: more than one row, at least one non-loaned row,
            // no sub-components.
            return SelectedResults.Any(s => s.LoanStock == false)
                && SelectedResults.Count() > 1
                && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Bulks the document.
        /// </summary>
        private void BulkDocument()
        {
            if (!CanBulkDocument())
                throw new InvalidOperationException();

            StockDocumentFilterDTO filter = null;

            // Always taken here, because the predicate already required more than one row. Loaned
            // rows' ids are included.
            if (SelectedResults != null && SelectedResults.Count() > 0)
            {
                filter = new StockDocumentFilterDTO();
                filter.StockIds = new List<Guid>();
                foreach (var selectedResult in SelectedResults)
                {
                    filter.StockIds.Add(selectedResult.Id);
                }
            }

            NavigateToView("PopupRegion", "StockDocumentManagementView", null, filter);
        }
        #endregion

        #region Video
        /// <summary>
        /// Determines whether this instance [can view video].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can view video]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanViewVideo()
        {
            // Requires exactly one selected row with a video assigned.
            return SelectedResults != null 
                && SelectedResults.Count() == 1 
                        && SelectedResult != null
                            && SelectedResult.IsVideoAssigned;
        }

        /// <summary>
        /// Views the video.
        /// </summary>
        private void ViewVideo()
        {
            if (!CanViewVideo())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            // As with documents, viewing adds IsViewOnly "True" to the edit flags.
            query.Add("IsViewOnly", true.ToString());
            query.Add("IsEditing", true.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            NavigateToView("PopupRegion", "StockVideoAddEditView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can assign video].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can assign video]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanAssignVideo()
        {
            // Uses the Image permission for videos as well.
            return AuthorizationService.HasPermission(PermissionEnum.Image)
                    && SelectedResults.Any()
                        && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Assigns the video.
        /// </summary>
        private void AssignVideo()
        {
            if (!CanAssignVideo())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();

            // Sends "False" with every selected id.
            query.Add("IsEditing", false.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            NavigateToView("PopupRegion", "StockVideoAddEditView", query);
        }

        /// <summary>
        /// Determines whether this instance [can edit video].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can edit video]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanEditVideo()
        {
            // Uses the same rules as CanViewVideo.
            return SelectedResults != null
                && SelectedResults.Count() == 1
                        && SelectedResult != null
                            && SelectedResult.IsVideoAssigned;
        }

        /// <summary>
        /// Edits the video.
        /// </summary>
        private void EditVideo()
        {
            if (!CanEditVideo())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            query.Add("IsEditing", true.ToString());

            foreach (StockHeaderDTO item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }

            NavigateToView("PopupRegion", "StockVideoAddEditView", query, SelectedResults.FirstOrDefault());
        }

        /// <summary>
        /// Determines whether this instance [can bulk video].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can bulk video]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanBulkVideo()
        {
            // Uses the same shape as the other bulk predicates. No permission is checked.
            return SelectedResults.Any(s => s.LoanStock == false)
                && SelectedResults.Count() > 1
                && !SelectedResults.Any(sr => IsASubComponent(sr));
        }

        /// <summary>
        /// Bulks the video.
        /// </summary>
        private void BulkVideo()
        {
            if (!CanBulkVideo())
                throw new InvalidOperationException();

            StockVideoFilterDTO filter = null;

            // Always taken after the predicate passes, and it collects every selected id.
            if (SelectedResults != null && SelectedResults.Count() > 0)
            {
                filter = new StockVideoFilterDTO();
                filter.StockIds = new List<Guid>();
                foreach (var selectedResult in SelectedResults)
                {
                    filter.StockIds.Add(selectedResult.Id);
                }
            }

            NavigateToView("PopupRegion", "StockVideoManagementView", null, filter);
        }
        #endregion

        /// <summary>
        /// Determines whether this instance [can print barcode].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can print barcode]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanPrintBarcode()
        {
            // Based on TotalNumberOfRecords from the last search, not on the selection. A search
            // with zero hits disables both barcode commands.
            return TotalNumberOfRecords > 0
                && AuthorizationService.HasPermission(PermissionEnum.PrintStockBarcodes);
        }

        /// <summary>
        /// Prints the barcode.
        /// </summary>
        private void PrintBarcode()
        {
            if (!CanPrintBarcode())
                throw new InvalidOperationException();

            // The report receives the current Filter rather than the selected ids.
            NavigateToView("PopupRegion", "StockBarcodeReportView", null, Filter);
        }

        /// <summary>
        /// Prints the barcode grouped.
        /// </summary>
        private void PrintBarcodeGrouped()
        {
            if (!CanPrintBarcode())
                throw new InvalidOperationException();

            UriQuery navigationParameters = new UriQuery();
            // GroupItems "True" is the only difference from PrintBarcode.
            navigationParameters.Add("GroupItems", true.ToString());

            NavigateToView("PopupRegion", "StockBarcodeReportView", navigationParameters, Filter);
        }

        /// <summary>
        /// Determines whether this instance [can view supplier].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can view supplier]; otherwise, <c>false</c>.
        /// </returns>        
        private bool CanViewSupplier()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ViewSuppliers);
        }

        /// <summary>
        /// Manages the supplier.
        /// </summary>
        private void ManageSupplier()
        {
            if (!CanViewSupplier())
                throw new InvalidOperationException();

            UriQuery query = new UriQuery();
            // Tells the supplier view which function opened it.
            query.Add("FromFunction", "StockManagement");

            NavigateToView("PopupRegion", "SupplierManagementView", query);
        }

        /// <summary>
        /// Checks the stock against pack.
        /// </summary>
        /// <param name="stockId">The stock id.</param>
        private void CheckStockAgainstPack(Guid stockId)
        {
            // Asks the server how many items use the stock and passes the active count on to
            // CheckResponse.
            DataService.DispatchRequest<GetPackItemCountRequest, PackItemCountResponse>(
                new GetPackItemCountRequest
                {
                    StockId = stockId
                },
                (response) =>
                {
                    CheckResponse(response.PackCountActive);
                });
        }

        /// <summary>
        /// Checks the response.
        /// </summary>
        /// <param name="count">The count.</param>
        private void CheckResponse(int count)
        {
            // A positive count blocks removal; for example, 2 gives "Stock is associated with 2
            // item(s) and can't be removed". Zero calls DeactivateRequest, which sends the ids of
            // the whole current selection rather than only the stockId checked here.
            if (count > 0)
            {
                this.RaiseNotificationRequest("Can't Remove Stock",
                    string.Format("Stock is associated with {0} item(s) and can't be removed", count));
            }
            else
            {
                DeactivateRequest();
            }
        }

        protected override bool CanActivate()
        {
            // Needs a selected inactive row and the RecoverStock permission.
            return SelectedResult != null
                && SelectedResult.IsActive == false
                    && AuthorizationService.HasPermission(PermissionEnum.RecoverStock);
        }

        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Only SelectedResult is recovered, even when several rows are selected.
            DataService.DispatchRequest<RecoverStockRequest, EmptyResponse>(
                new RecoverStockRequest
                {
                    EntityId = SelectedResult.Id
                },
                (response) =>
                {
                    // The response is handed to the base-supplied callback, which handles what
                    // happens after recovery.
                    callback(response);
                });
        }
        #endregion
        #endregion
        #endregion

        #region Image
        private bool CanUpdateStockQuantity()
        {
            // Needs one current active, non-sub-component row and UpdateStockQuantity. Loaned
            // stock is allowed.
            return SelectedResult != null
            && SelectedResult.IsActive
            && AuthorizationService.HasPermission(PermissionEnum.UpdateStockQuantity)
            && !IsASubComponent(SelectedResult);
        }

        private void UpdateStockQuantity()
        {
            if (CanUpdateStockQuantity() == false)
                throw new InvalidOperationException();

            // Sends the same three query values as the assigned-to views.
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", SelectedResult.Id.ToString());
            uriQuery.Add("StockCode", SelectedResult.UniqueCode);
            uriQuery.Add("StockName", SelectedResult.Description);

            NavigateToView("PopupRegion", "StockUpdateQuantityView", uriQuery);
        }
        #endregion

        #region Methods bound to events

        private void SetAssignedToToolTip()
        {
            // With no filter yet, the tooltip is emptied so rows do not keep stale text.
            if (Filter == null)
            {
                _assignedToToolTip = string.Empty;
                return;
            }

            // Example: ShowQuantity false, inactive packs included, multi-site with
            // ShowCountForJustMySite true gives "Count of active and archived items with this
            // stock assigned for this site only".
            string criteria = Filter.ShowCountIncludesInactivePacks ? "active and archived" : "active";
            // The nested conditional adds a site suffix only for multi-site users; single-site
            // users get an empty suffix.
            string box = AuthorizationService.IsMultiSite ? Filter.ShowCountForJustMySite ? " for this site only" : " for all sites" : "";

            StringBuilder sbtt = new StringBuilder();

            if (Filter.ShowQuantity)
            {
                sbtt.AppendFormat("Quantity of stock assigned to {0} items{1}", criteria, box);
            }
            else
            {
                sbtt.AppendFormat("Count of {0} items with this stock assigned{1}", criteria, box);
            }

            _assignedToToolTip = sbtt.ToString();
        }
        /// <summary>
        /// Occurs when [selected result changed].
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            //Call base method first, in case parent wants to query new datastore based on selected item
            base.OnSelectedResultChanged();
            // Each selection-dependent command re-queries its predicate, so the bound buttons
            // enable or disable immediately. The barcode commands are refreshed in
            // DispatchSearchRequest instead.
            _editStockCommand.RaiseCanExecuteChanged();
            _createSingleCommand.RaiseCanExecuteChanged();
            _showAssignedToCommand.RaiseCanExecuteChanged();
            _replaceAssignedToCommand.RaiseCanExecuteChanged();
            _consolidateStockCommand.RaiseCanExecuteChanged();
            _imageViewCommand.RaiseCanExecuteChanged();
            _imageAssignCommand.RaiseCanExecuteChanged();
            _imageManageCommand.RaiseCanExecuteChanged();
            _imageViewCommand.RaiseCanExecuteChanged();
            _bulkImageCommand.RaiseCanExecuteChanged();
            _bulkUpdateCommand.RaiseCanExecuteChanged();
            _replaceDescriptionCommand.RaiseCanExecuteChanged();
            _documentAssignCommand.RaiseCanExecuteChanged();
            _documentManageCommand.RaiseCanExecuteChanged();
            _documentViewCommand.RaiseCanExecuteChanged();
            _bulkDocumentCommand.RaiseCanExecuteChanged();
            _videoAssignCommand.RaiseCanExecuteChanged();
            _videoManageCommand.RaiseCanExecuteChanged();
            _videoViewCommand.RaiseCanExecuteChanged();
            _bulkVideoCommand.RaiseCanExecuteChanged();
            _amendStockQtyCommand.RaiseCanExecuteChanged();
            _showAssignedToHistoryCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creates the default filter.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void CreateDefaultFilter(Action<StockFilterDTO> callback)
        {
            // Lets the base build the filter, then fetches item types asynchronously. The caller's
            // callback runs only after that second request returns, so anything waiting on the
            // default filter waits on both.
            base.CreateDefaultFilter(
                          (filter) =>
                          {
                              _stockManagementDataService.GetItemTypes(itemtypes =>
                                {
                                    // Only the item type whose Name equals LookupNameEnum.ItemType
                                    // is used. If none matches, ItemTypeId keeps the base's value.
                                    var itemType = itemtypes.FirstOrDefault(p => p.Name == LookupNameEnum.ItemType);
                                    if (itemType != null)
                                    filter.ItemTypeId = itemType.Id;
                                    // These flags are set whether or not an item type was found,
                                    // so the default view shows active non-loan stock only.
                                    filter.IsLoanStock = false;
                                    filter.InactiveStockOnly = false;
                                    filter.AllStock = false;
                                    filter.ActiveStockOnly = true;
                                callback(filter);
                                 }); 
                          });
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                // When NewStockGridEnabled is on, returning to the view does not refresh
                // automatically. When it is off, it does.
                return !SettingService.GetBooleanSetting(SettingEnum.NewStockGridEnabled);
            }
        }

        /// <summary>
        /// Performs the search.
        /// </summary>      
        public override void OnFilterChanged(StockFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // A new search runs at once, after the base has handled the new filter.
            Search();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockHeaderDTO>> callback)
        {
            // Set on the shared Filter object itself, so it stays set for later uses of Filter,
            // such as the barcode report payload.
            Filter.IncludeAssignedPackCounts = true;
            DataService.DispatchRequest<SearchStockRequest, StockSearchResponse>(
                new SearchStockRequest
                {
                    EntityFilter = Filter
                },
                (response) =>
                {
                    if (response.Entities != null)
                    {
                        // The tooltip is rebuilt from the current Filter on each non-null response
                        // and copied onto every row's AssignedToToolTop, so all rows carry the
                        // same text.
                        SetAssignedToToolTip();

                        foreach (var item in response.Entities)
                        {
                            item.AssignedToToolTop = _assignedToToolTip;
                        }
                    }
                    callback(response);
                    // Re-evaluated after the callback, because CanPrintBarcode reads
                    // TotalNumberOfRecords rather than the selection.
                    _printBarcodeCommand.RaiseCanExecuteChanged();
                    _printBarcodeGroupedCommand.RaiseCanExecuteChanged();
                });
        }

        protected override void AfterResultsSet()
        {
            base.AfterResultsSet();
        }

        /// <summary>
        /// No search runs on first display. The grid stays empty until OnFilterChanged, QuickFilter
        /// or a refresh event triggers one.
        /// </summary>
        public override bool PerformInitialSearch { get { return false; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Read before the base navigation handling runs, so the flag is current for any checks
            // made during it.
            _disableOldPackStock = SettingService.GetSystemSettingBoolean(SystemSettingEnum.DisableOldPackStock);

            string fromFunction = GetValueFromContext("FromFunction");
            // Any other FromFunction value, including a missing one, leaves the flag false.
            _isTheatreStockGrid = fromFunction == "TheatreStockGrid";

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Subscriptions exist only while the view is active. Because the event aggregator
            // hands out one event per payload type, any string or SiteSettingsDTO published on
            // these events re-runs the search.
            EventAggregator.GetEvent<CompositePresentationEvent<StockHeaderDTO>>().Subscribe(OnStockSaved);
            EventAggregator.GetEvent<CompositePresentationEvent<string>>().Subscribe(RefreshStockGrid);
            EventAggregator.GetEvent<CompositePresentationEvent<SiteSettingsDTO>>().Subscribe(RefreshStockGrid);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Must mirror OnViewActivated with the same method groups; otherwise an inactive view
            // would keep searching whenever these events are published.
            EventAggregator.GetEvent<CompositePresentationEvent<StockHeaderDTO>>().Unsubscribe(OnStockSaved);
            EventAggregator.GetEvent<CompositePresentationEvent<string>>().Unsubscribe(RefreshStockGrid);
            EventAggregator.GetEvent<CompositePresentationEvent<SiteSettingsDTO>>().Unsubscribe(RefreshStockGrid);
        }

        protected override string DeactivateConfirmMessage
        {
            get
            {
                // Example: one selected row gives "record", three give "records".
                return "Are you sure you wish to remove the selected " + (SelectedResults.Count() == 1 ? "record" : "records") + "?";
            }
        }

        
        private void RefreshStockGrid(SiteSettingsDTO obj)
        {
            // The settings payload is not read; any published site settings simply re-run the
            // search.
            this.Search();
        }

        private void RefreshStockGrid(String refresh)
        {
            this.Search();
        }

        /// <summary>
        /// Performs the edit function.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="isEditingPackItems">if set to <c>true</c> [is editing pack items].</param>
        private void ViewDetails(Guid id, bool isEditingPackItems)
        {
            // Builds the query with the id and an IsEditingPackItems flag as lowercase "true" or
            // "false".
            UriQuery query = new UriQuery();
            query.Add("id", id.ToString());

            if (isEditingPackItems)
                query.Add("IsEditingPackItems", "true");
            else
                query.Add("IsEditingPackItems", "false");

        }

        /// <summary>
        /// Called when saving the stock.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnStockSaved(StockHeaderDTO obj)
        {
            // Every saved-stock event re-runs the search. _editDetailsOnSave acts once: it is
            // cleared before ViewDetails is called.
            Search();

            if (_editDetailsOnSave)
            {
                _editDetailsOnSave = false;
                ViewDetails(obj.Id, false);
            }
        }

        #endregion

        /// <summary>
        /// Used by many can-execute checks to block actions on sub-component stock. A null row or a
        /// null StockTypeName counts as not a sub-component; otherwise StockTypeName.Value is
        /// compared with LookupNameEnum.ItemStockSubType.
        /// </summary>
        private bool IsASubComponent(StockHeaderDTO header)
        {
            // NOTE this could be cached on open if performance issue
            if (header != null && header.StockTypeName != null)
            {
                return header.StockTypeName.Value == LookupNameEnum.ItemStockSubType;
            }

            return false;
        }

        #region Theatre Stock Grid Area        
        // flag whether to show the Theatre Stock Grid or the Central Store Stock Grid
        private bool _isTheatreStockGrid;
        #endregion
    }
}
