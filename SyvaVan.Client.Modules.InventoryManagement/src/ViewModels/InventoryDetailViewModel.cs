/*
 * Edits the contents of one pack. It loads the pack by id, mirrors its item list into grid rows,
 * and lets the user search stock, add item, header and blank lines, reorder, bold and delete rows,
 * then save. Two lists are kept in step: Pack.Items, which is sent to the server, and PackItems,
 * whose rows wrap the same DTO objects. Popups open in "PopupRegion" and report back through event
 * aggregator events; handlers subscribe before opening a popup and unsubscribe on their first
 * call, or stay subscribed while the view is active. Command availability follows the selection,
 * permissions, editing mode and owner site, and is re-raised whenever those change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.ValueConverters;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF as IInventoryDetailViewModel. With KeepAlive false, Prism removes the
    /// view from its region once it is deactivated. The base class supplies the stock search
    /// (Filter, Search, SelectedResult) over StockFilterDTO criteria and StockHeaderDTO results.
    /// </summary>
    [Export(typeof(IInventoryDetailViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class InventoryDetailViewModel : SearchResultsViewModel<StockFilterDTO, StockHeaderDTO>, IInventoryDetailViewModel
    {		
        /// <summary>
        /// Invokes logging objects for internal process tracking and error tracing
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Pack Item View Model for Pack-Item grid control
        /// </summary>
        public sealed class PackItemViewModel : NotificationObject
        {
            /// <summary>
            /// This is the same DTO instance held in Pack.Items, because InitPackItems and
            /// UpdatePackItemList wrap the objects they add to Pack.Items. Changes made through
            /// Model (IsBold, SortOrder, header fields) are therefore seen in both lists.
            /// </summary>
            private readonly PackItemDTO _model;
            /// <summary>
            /// Marks the most recently added or replaced row. ClearIsLastScanSetting resets every
            /// row before a new one is flagged, so at most one or two freshly added rows carry it
            /// at a time.
            /// </summary>
            private bool _isLastScan;

            public PackItemViewModel(PackItemDTO model, bool isLastScan)
            {
                _model = model;
                IsLastScan = isLastScan;
            }

            public PackItemDTO Model
            {
                get { return _model; }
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

            public bool IsImplantBatchNumberRequired
            {
                get { 
                    // A null flag on the DTO counts as not required.
                    if (_model.IsBatchNumberRequired.HasValue)
                        return _model.IsBatchNumberRequired.Value;
                    else
                        return false;
                }
            }

            /// <summary>
            /// Equality is by the wrapped DTO's Id only, so two wrappers around different DTO
            /// objects with the same Id compare equal. ObservableCollection.IndexOf and Remove on
            /// PackItems rely on this.
            /// </summary>
            public override bool Equals(object obj)
            {
                PackItemViewModel other = obj as PackItemViewModel;
                if (other != null)
                {
                    return this._model.Id.Equals(other._model.Id);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Hashes the same Id that Equals compares, so wrappers that compare equal also
                // hash alike.
                return this._model.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Set by any change to PackItems and cleared after a load or a save. It gates SaveCommand
        /// and EditPackCommand.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Set when an Item line is added, removed or changed on an already saved pack line. It is
        /// handed to VersioningViewModel, and it is reset on navigation and for packs with Lot 0.
        /// </summary>
        private bool _isForceVersionUpdate;
        /// <summary>
        /// True when the pack's OwnerSiteId equals the user's default site. In editing mode it
        /// gates every edit command through CanEditDetails, and in OnGoBack users from other sites
        /// leave without a discard prompt.
        /// </summary>
        private bool _isOwnerSite;
        private PackFullDTO _pack;
        private PackItemViewModel _selectedPackItem; 
        private ObservableCollection<PackItemViewModel> _packItems;
        /// <summary>
        /// Set to true before adding lines so the view can scroll to the new row; reset on each
        /// navigation to the view.
        /// </summary>
        private bool _canScrollToEnd;
        /// <summary>
        /// Holds the grid's multi-selection as a lazy Cast over the selection passed to
        /// SetSelectedPackItems.
        /// </summary>
        private IEnumerable<PackItemViewModel> _selectedPackItems;
        /// <summary>
        /// Set on load when any item already carries a non-blank GIAI. It decides whether
        /// AfterSaveGIAICleanup sends its request after an editing-mode save.
        /// </summary>
        private bool _anyExistingGIAICodes;
        private bool _isImplantType;

        /// <summary>
        /// Kept in a field so InitPackItems can detach it before rebuilding the collection and
        /// attach it again afterwards. A bulk load therefore does not mark the pack dirty.
        /// </summary>
        private NotifyCollectionChangedEventHandler _packItemChangeHandler;

        private readonly DelegateCommand _saveCommand;
        private readonly DelegateCommand _addItemCommand;
        private readonly DelegateCommand _quickAddItemCommand;
        private readonly DelegateCommand _addStockCommand;
        private readonly DelegateCommand _editItemQuantityCommand;
        private readonly DelegateCommand _deleteItemCommand;
        private readonly DelegateCommand _moveUpItemCommand;
        private readonly DelegateCommand _moveDownItemCommand;
        private readonly DelegateCommand _addHeaderCommand;
        private readonly DelegateCommand _addBlankCommand;
        private readonly DelegateCommand _editItemHeaderCommand;
        private readonly DelegateCommand _manageHeaderCommand;
        private readonly DelegateCommand _quickFilterCommand;
        private readonly DelegateCommand _editPackCommand;
        private readonly DelegateCommand _packItemBoldCommand;
        private readonly DelegateCommand _packItemNotBoldCommand;
        private readonly DelegateCommand _imageViewCommand;
        /// <summary>
        /// Raised by RaiseVersioningRequest; the view binds to it through ConfirmVersioningRequest
        /// to show the versioning dialog.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        /// <summary>
        /// Taken from the "IsEditingPackItems" navigation parameter. When false, CanEditDetails
        /// allows every edit and SavePack skips the versioning dialog.
        /// </summary>
        private bool _isEditingPackItems;
        private DelegateCommand _applyfilterCommand;
        private ILookupsDataService _dataService;
        private IInventoryManagementDataService _settingsManDataService;
        private string _descriptionQuickFilter;
        /// <summary>
        /// Read once at construction. It chooses whether adding or editing a header opens the
        /// header search popup or the plain item editor.
        /// </summary>
        private bool _enableHeaderSearch;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settingService"></param>
        /// <param name="dataService"></param>
        [ImportingConstructor]
        public InventoryDetailViewModel(ISettingsService settingService, ILookupsDataService dataService, IInventoryManagementDataService settingsManDataService)
        {
            // The item collection and its change handler are created before the commands, so
            // everything the commands' guards read exists from the start.
            this._dataService = dataService;
            this._packItems = new ObservableCollection<PackItemViewModel>();
            this._packItemChangeHandler = new NotifyCollectionChangedEventHandler(OnPackItems_Changed);

            // Each command pairs an action with a CanExecute guard. AddItem backs both the add and
            // quick add commands under different guards, and QuickFilter has no guard, so it is
            // always enabled.
            this._applyfilterCommand = new DelegateCommand(ApplyFilter, CanApplyFilter);
            this._saveCommand = new DelegateCommand(SaveAndClose, CanSave);
            this._addItemCommand = new DelegateCommand(AddItem, CanAddItem);
            this._quickAddItemCommand = new DelegateCommand(AddItem, CanQuickAddItem);
            this._addStockCommand = new DelegateCommand(AddStock, CanAddStock);
            this._editItemQuantityCommand = new DelegateCommand(EditItemQuantity, CanEditItemQuantity);
            this._deleteItemCommand = new DelegateCommand(DeleteItem, CanDeleteItem);
            this._moveUpItemCommand = new DelegateCommand(MoveUpItem, CanMoveUpItem);
            this._moveDownItemCommand = new DelegateCommand(MoveDownItem, CanMoveDownItem);
            this._addHeaderCommand = new DelegateCommand(AddHeader, CanAddHeader);
            this._addBlankCommand = new DelegateCommand(AddBlank, CanAddBlank);
            this._editItemHeaderCommand = new DelegateCommand(EditItemHeader, CanEditItemHeader);
            this._quickFilterCommand = new DelegateCommand(QuickFilter);
            this._editPackCommand = new DelegateCommand(EditPack, CanEditPack);
            this._packItemBoldCommand = new DelegateCommand(BoldPackItem, CanBoldItem);
            this._packItemNotBoldCommand = new DelegateCommand(NotBoldPackItem, CanNotBoldItem);
            this._imageViewCommand = new DelegateCommand(ViewImage, CanViewImage);

            this._settingsManDataService = settingsManDataService;

            this._confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();

            //User would not be able to manage Headers if authorization service does not have enough permission!
            _manageHeaderCommand = new DelegateCommand(ManageHeader, CanManageHeaders);

            // The header search setting is read once here. The shared converter Instance objects
            // are given this settings service, and each new instance of this view model assigns it
            // again.
            this._enableHeaderSearch = settingService.GetSystemSetting<bool>(SystemSettingEnum.INVMANAGEMENT_HEADERSEARCH_ENABLE);
            StockTypeToBackgroundConverter.Instance.SettingsService = settingService;
            StockTypeToForegroundConverter.Instance.SettingsService = settingService;
        }

        /// <summary>
        /// Triggers when the packItem Collection of this Pack is Changed!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPackItems_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, replace or move in PackItems marks the pack dirty. The explicit
            // refreshes also run when IsDirty was already true and its setter raises nothing.
            IsDirty = true;
            _saveCommand.RaiseCanExecuteChanged();
            _editPackCommand.RaiseCanExecuteChanged();
        }

		/// <summary>
        /// Title for the view
        /// </summary>
        public override string Title
        {
            get
            {
                return "Edit Contents";
            }
        }

        /// <summary>
        /// Set from the "IsImplantType" navigation value. CreateDefaultFilter uses it to preselect
        /// the IMPLANT rather than the INSTRUMENT item type.
        /// </summary>
        public bool IsImplantType
        {
            get { return _isImplantType; }
            set
            {
                if (_isImplantType != value)
                {
                    _isImplantType = value;
                    RaisePropertyChanged(() => IsImplantType);
                }
            }
        }

        private void OnStockSaved(StockFullDTO stock)
        {
            // Discards every earlier filter criterion and searches for the saved stock's unique
            // code alone, so only that stock is listed in the results.
            Filter = new StockFilterDTO() { UniqueCode = stock.UniqueCode };
            Search();
        }

        /// <summary>
        /// Indicates whether Pack has been modified and requires saving
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                    // CanSave and CanEditPack both read IsDirty, so their buttons are refreshed
                    // only when the flag actually flips.
                    _saveCommand.RaiseCanExecuteChanged();
                    _editPackCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Flags when the Item grid can scoll to the end 
        /// </summary>
        public bool CanScrollToEnd
        {
            get { return _canScrollToEnd; }
            set
            {
                if (_canScrollToEnd != value)
                {
                    _canScrollToEnd = value;
                    RaisePropertyChanged(() => CanScrollToEnd);
                }
            }
        }

        /// <summary>
        /// Saves pack and returns to previous view
        /// </summary>
        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        /// <summary>
        /// Adds an item with a specified quantity
        /// </summary>
        public ICommand AddItemCommand
        {
            get { return _addItemCommand; }
        }

        /// <summary>
        /// Quickly adds an item
        /// </summary>
        public ICommand QuickAddItemCommand
        {
            get { return _quickAddItemCommand; }
        }

       /// <summary>
        /// Adds a new stock
        /// </summary>
        public ICommand AddStockCommand
        {
            get { return _addStockCommand; }
        }

        /// <summary>
        /// Edits the selected item quantity
        /// </summary>
        public ICommand EditItemQuantityCommand
        {
            get { return _editItemQuantityCommand; }
        }

        /// <summary>
        /// Deletes the selected item
        /// </summary>
        public ICommand DeleteItemCommand
        {
            get { return _deleteItemCommand; }
        }

        /// <summary>
        /// Moves the selected item up in the list
        /// </summary>
        public ICommand MoveUpItemCommand
        {
            get { return _moveUpItemCommand; }
        }

        /// <summary>
        /// Moves the selected item down in the list
        /// </summary>
        public ICommand MoveDownItemCommand
        {
            get { return _moveDownItemCommand; }
        }

        /// <summary>
        /// Adds a Header
        /// </summary>
        public ICommand AddHeaderCommand
        {
            get { return _addHeaderCommand; }
        }

        /// <summary>
        /// Manage Headers
        /// </summary>
        public ICommand ManageHeaderCommand
        {
            get { return _manageHeaderCommand; }
        }

        /// <summary>
        /// Adds a Blank Line
        /// </summary>
        public ICommand AddBlankCommand
        {
            get { return _addBlankCommand; }
        }

        /// <summary>
        /// Edits the short description of a Header
        /// </summary>
        public ICommand EditItemHeaderCommand
        {
            get { return _editItemHeaderCommand; }
        }

        /// <summary>
        /// Filters results
        /// </summary>
        public ICommand ApplyFilterCommand
        {
            get { return _applyfilterCommand; }
        }

        /// <summary>
        /// Quick filters results
        /// </summary>
        public ICommand QuickFilterCommand
        {
            get { return _quickFilterCommand; }
        }

        /// <summary>
        /// Edits the details of the pack            
        /// </summary>
        public ICommand EditPackCommand
        {
            get { return _editPackCommand; }
        }

        /// <summary>
        /// Bolds the text of a Pack Item Grid
        /// </summary>
        public ICommand PackItemBoldCommand
        {
            get { return _packItemBoldCommand; }
        }

        /// <summary>
        /// Unbolds the text of a Pack Item Grid
        /// </summary>
        public ICommand PackItemNotBoldCommand
        {
            get { return _packItemNotBoldCommand; }
        }

        /// <summary>
        /// Views the image of the selected stock
        /// </summary>
        public ICommand ViewImageCommand
        {
            get { return _imageViewCommand; }
        }

        /// <summary>
        /// Save is enabled only when there are unsaved changes and CanEditDetails passes. For
        /// example, a dirty pack in editing mode at another site stays unsavable.
        /// </summary>
        private bool CanSave()
        {
            if (!this.IsDirty)
            {
                return false;
            }
            return CanEditDetails();
        }

        /// <summary>
        /// Shared base for every edit guard below. Outside pack-item editing mode it allows
        /// everything without checking a permission; in editing mode it needs both the owner site
        /// and the save permission.
        /// </summary>
        private bool CanEditDetails()
        {
            if (!this._isEditingPackItems)
            {
                return true;
            }
            return this._isOwnerSite
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_SAVE);
        }

        /// <summary>
        /// Needs a selected stock search result that is active, plus the add permission. AddItem
        /// checks this again, so QuickAddItemCommand, which runs AddItem, does nothing unless this
        /// guard also holds.
        /// </summary>
        private bool CanAddItem()
        {
            return this.SelectedResult != null
                   && this.SelectedResult.IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_ADD_ITEM)
                   && CanEditDetails();
        }

        private bool CanAddHeader()
        {
            return CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_ADD_ITEM);
        }

        private bool CanAddBlank()
        {
            return CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_BLANK_LINE);
        }

        /// <summary>
        /// The quick add guard checks only its own permission. The shared AddItem action still
        /// returns early unless CanAddItem passes.
        /// </summary>
        private bool CanQuickAddItem()
        {
            return CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_QUICK_ADD_ITEM);
        }

        private bool CanAddStock()
        {
            return CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_ADD_STOCK);
        }

        /// <summary>
        /// Quantity editing applies only to Item lines, and header editing below only to Header
        /// lines, so Blank lines can be neither.
        /// </summary>
        private bool CanEditItemQuantity()
        {
            return this.SelectedPackItem != null
                   && this.SelectedPackItem.Model.LineType == PackItemLineTypeEnum.Item
                   && CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_ADJUST_EDIT);
        }

        private bool CanEditItemHeader()
        {
            return this.SelectedPackItem != null
                   && this.SelectedPackItem.Model.LineType == PackItemLineTypeEnum.Header
                   && CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_ADJUST_EDIT);
        }

        /// <summary>
        /// Deletion needs a selected row, editing rights and the delete permission; whether one or
        /// many rows go is decided in DeleteItem.
        /// </summary>
        private bool CanDeleteItem()
        {
            return this.SelectedPackItem != null
                   && CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_DELETE)
                   && SelectedPackItems != null;
        }

        /// <summary>
        /// The move guards do not check the row's position. At the top or bottom of the list,
        /// MoveUpItem or MoveDownItem simply moves nothing.
        /// </summary>
        private bool CanMoveUpItem()
        {
            return this.SelectedPackItem != null
                   && CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_DELETE_MOVE_UP);
        }

        private bool CanMoveDownItem()
        {
            return this.SelectedPackItem != null
                   && CanEditDetails()
                   && AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_EDIT_PACK_ITEMS_DELETE_MOVE_DOWN);
        }

        /// <summary>
        /// Bold and not-bold are mutually exclusive for the selected row, depending on its IsBold
        /// flag. Neither needs a permission beyond CanEditDetails.
        /// </summary>
        private bool CanBoldItem()
        {
            return this.SelectedPackItem != null
                   && !this.SelectedPackItem.Model.IsBold
                   && CanEditDetails();
        }

        private bool CanNotBoldItem()
        {
            return this.SelectedPackItem != null
                   && this.SelectedPackItem.Model.IsBold
                   && CanEditDetails();
        }

        /// <summary>
        /// Checks only the header permission, not CanEditDetails, so header management is offered
        /// in both editing modes and for any site.
        /// </summary>
        private bool CanManageHeaders()
        {
            return AuthorizationService.HasPermission(PermissionEnum.INVENTORY_MANAGEMENT_HEADER_MANAGE);
        }

        private void SaveAndClose()
        {
            // GoBack is passed as the save callback, so in the normal case navigation waits until
            // the server returns the saved pack.
            SavePack(() => { GoBack(); });
        }

        /// <summary>
        /// Builds a new Item line from the selected stock result with quantity 1, no bold and an
        /// empty GIAI. It is not added to either list here. The AddEditPackItemView popup edits it,
        /// and when PackItemChangedEvent carries the DTO back, ValidatePackItemList adds it to both
        /// lists.
        /// </summary>
        private void AddItem()
        {
            if (!CanAddItem())
            {
                return;
            }

            this.CanScrollToEnd = true;

            PackItemDTO packItem = new PackItemDTO
                                      {
                                          StockId = this.SelectedResult.Id,
                                          StockItemTypeDescription = this.SelectedResult.ItemType,
                                          StockCharge = this.SelectedResult.Charge,
                                          StockDescription = this.SelectedResult.Description,
                                          StockCode = this.SelectedResult.UniqueCode,
                                          StockSMV = this.SelectedResult.StockSMV,
                                          StockUserCode = this.SelectedResult.UserCode,
                                          StockSerialNumber = this.SelectedResult.SerialNumber,
                                          Quantity = 1,
                                          IsBold = false,
                                          GIAI = string.Empty,
                                          LineType = PackItemLineTypeEnum.Item,
                                          HasSubComponents = this.SelectedResult.HasSubComponents,
                                          SubComponents = this.SelectedResult.SubComponents,
                                          IsBatchNumberRequired = this.SelectedResult.IsBatchNumberRequired
                                      };
            // Subscribed just before the popup opens. OnNewItemAdded unsubscribes itself on the
            // first event, so it acts once for each add.
            EventAggregator.GetEvent<PackItemChangedEvent>().Subscribe(OnNewItemAdded);
            NavigateToView("PopupRegion", "AddEditPackItemView", null, packItem); ;
        }

        /// <summary>
        /// A non-null payload means a line came back from the item popup, which forces a version
        /// update at the next save. A null payload leaves the flag unchanged.
        /// </summary>
        private void OnNewItemAdded(PackItemDTO newItem)
        {
            EventAggregator.GetEvent<PackItemChangedEvent>().Unsubscribe(OnNewItemAdded);

            if (newItem != null)
            {
                _isForceVersionUpdate = true;
            }
        }

        private void ManageHeader()
        {
            // Opens header management with no query and no payload.
            NavigateToView("PopupRegion", "PackItemHeaderManagementView", null, null);
        }

        /// <summary>
        /// Headers take one of two paths depending on the system setting. With header search
        /// enabled, the chosen header comes back through OnNewHeaderSelected. Without it, a bare
        /// Header line goes to the item editor and returns through PackItemChangedEvent.
        /// </summary>
        private void AddHeader()
        {
            if (!CanAddHeader())
            {
                return;
            }

            this.CanScrollToEnd = true;

            if (true == _enableHeaderSearch)
            {
                UriQuery uriQuery = new UriQuery();
                uriQuery.Add("FromFunction", "InventoryDetailAdd");
                // Subscribed before navigating, so the selection published by the search view is
                // not missed. "InventoryDetailAdd" tells that view it was opened to add a header.
                EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Subscribe(OnNewHeaderSelected);
                NavigateToView("PopupRegion", "PackItemHeaderSearchView", uriQuery, null);
            }
            else
            {
                PackItemDTO puppetHeaderPackItem = new PackItemDTO() { LineType = PackItemLineTypeEnum.Header };		
                NavigateToView("PopupRegion", "AddEditPackItemView", null, puppetHeaderPackItem);
            }
        }

        private void OnNewHeaderSelected(PackItemHeaderHeaderDTO newHeader)
        {         
            // Unsubscribes on the first event, so the handler runs once per AddHeader call.
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Unsubscribe(OnNewHeaderSelected);

            if (newHeader != null)
            {
                // The new header line keeps a default Id, so UpdatePackItemList treats it as new:
                // it gets a fresh Id and the next sort order. Header lines never force a version
                // update.
                PackItemDTO puppetHeaderPackItem = new PackItemDTO() 
                                                    {   LineType = PackItemLineTypeEnum.Header,
                                                        PackItemHeaderId = newHeader.Id,
                                                        StockDescription = newHeader.Description
                                                    };
                
                UpdatePackItemList(puppetHeaderPackItem);
            }
        }

        /// <summary>
        /// Blank lines need no popup. They go straight through UpdatePackItemList, which appends
        /// them after the current highest sort order.
        /// </summary>
        private void AddBlank()
        {
            if (!CanAddBlank())
            {
                return;
            }

            this.CanScrollToEnd = true;
            PackItemDTO packItem = new PackItemDTO { LineType = PackItemLineTypeEnum.Blank };
            UpdatePackItemList(packItem);                        
        }

        private void AddStock()
        {
            if(!CanAddStock())
            {
                return;
            }

            // Opens stock creation with "InventoryDetail" as its caller. The new stock can be
            // found afterwards through OnStockSaved's search.
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("FromFunction", "InventoryDetail");
            NavigateToView("PopupRegion", "StockAddEditView", uriQuery, null);
        }

        /// <summary>
        /// Unlike the add methods, which return silently, this throws when its guard fails. The
        /// existing DTO itself is passed to the popup, so the edit happens in place.
        /// UpdatePackItemList later finds the DTO by Id and replaces its row.
        /// </summary>
        private void EditItemQuantity()
        {
            if (!CanEditItemQuantity())
            {
                throw new InvalidOperationException();
            }
            LogPackItems("Edit Item Quantity");
            NavigateToView(
                "PopupRegion", "AddEditPackItemView", null, this.SelectedPackItem.Model);
        }

        private void EditItemHeader()
        {
            if (!CanEditItemHeader())
            {
                throw new InvalidOperationException();
            }
            // With header search enabled, the replacement header is applied by
            // OnEditHeaderSelected. Otherwise the item editor changes the selected header line in
            // place.
            if (true == _enableHeaderSearch)
            {
                UriQuery uriQuery = new UriQuery();
                uriQuery.Add("FromFunction", "InventoryDetailEdit");
                EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Subscribe(OnEditHeaderSelected);
                NavigateToView("PopupRegion", "PackItemHeaderSearchView", uriQuery, null);
            }
            else
            {
                LogPackItems("Edit Item Header");
                NavigateToView(
                    "PopupRegion", "AddEditPackItemView", null, this.SelectedPackItem.Model);
            }
        }

        /// <summary>
        /// Writes the chosen header's id and description into the selected line's DTO, then lets
        /// UpdatePackItemList find it by Id and replace its row so the grid shows the new text.
        /// This relies on SelectedPackItem still pointing at the edited row when the search view
        /// replies.
        /// </summary>
        private void OnEditHeaderSelected(PackItemHeaderHeaderDTO newHeader)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Unsubscribe(OnEditHeaderSelected);

            if (newHeader != null)
            {
                SelectedPackItem.Model.PackItemHeaderId = newHeader.Id;
                SelectedPackItem.Model.StockDescription = newHeader.Description;
                UpdatePackItemList(SelectedPackItem.Model);
            }
        }

        private void DeleteItem()
        {
            if (!CanDeleteItem())
            {
                throw new InvalidOperationException();
            }

            // Wording and mode are chosen from the selection count: one row gives the singular
            // prompt, two or more give the plural prompt and a multi-row removal.
            bool multiRemove = false;
            string defaultConfirmationTitle = "Remove Stock Item";
            string defaultConfirmationContent = "Are you sure you want to remove the selected item?";

            if ((this.SelectedPackItems != null) && (this.SelectedPackItems.Count() > 1))
            {
                defaultConfirmationTitle = "Remove Stock Items";
                defaultConfirmationContent = "Are you sure you want to remove all the selected items?";
                multiRemove = true;
            }


            // Nothing is removed until the user confirms. multiRemove is captured when the prompt
            // is raised, not when it is answered.
            RaiseConfirmInteractionRequest(defaultConfirmationTitle, defaultConfirmationContent,
                                                        confirmed =>
                                                        {
                                                            if (confirmed)
                                                            {
                                                                RemoveFromList(multiRemove);
                                                            }
                                                        });
        }

        /// <summary>
        /// Removing an Item line forces a version update; header and blank lines do not. Each DTO
        /// is found in Pack.Items by IndexOf, and a row whose DTO is not found there stays in the
        /// grid too. Every removal fires CollectionChanged, which marks the pack dirty.
        /// </summary>
        private void RemoveFromList(bool multiRemove)
        {
            if (multiRemove)
            {
                // SelectedPackItems is a lazy view over the grid's live selection, which shrinks
                // as rows are removed. Copying it first keeps the loop over a fixed set of rows.
                foreach (PackItemViewModel item in SelectedPackItems.ToList())//need to coverts selected packitems
                {                   
                    if (item.Model.LineType == PackItemLineTypeEnum.Item) _isForceVersionUpdate = true;
                    int index = Pack.Items.IndexOf(item.Model);

                    if (index >= 0)
                    {
                        Pack.Items.RemoveAt(index);

                        PackItems.Remove(item);
                    }

                }

                // After the removals, any GIAI still shared by two remaining rows raises the
                // notification. Because that notification clears IsDirty after the removals set
                // it, Save stays disabled until another change.
                if (CheckAllDuplicateGIAICode())
                    NotifyNonUniqueGIAICode();
            }
            else
            {
                // The single-row path uses SelectedPackItem, which the multi-selection setter also
                // fills with its first row.
                if (SelectedPackItem.Model.LineType == PackItemLineTypeEnum.Item) _isForceVersionUpdate = true;
                int index = Pack.Items.IndexOf(this.SelectedPackItem.Model);

                if (index >= 0)
                {
                    Pack.Items.RemoveAt(index);

                    //Update localDataList

                    PackItems.Remove(SelectedPackItem);
                    if (CheckAllDuplicateGIAICode())
                        NotifyNonUniqueGIAICode();
                }
            }
        }

        private void MoveUpItem()
        {
            if (!CanMoveUpItem())
            {
                throw new InvalidOperationException();
            }

            // Only PackItems is reordered here. Pack.Items keeps its list order and just receives
            // new SortOrder values through MovePackItemUpdate.
            bool changeDone = false;
            PackItemViewModel movePackItemViewModel = this.SelectedPackItem;
            //Get List of PackItem in PackItemGrid
            int currentIndex = PackItems.IndexOf(this.SelectedPackItem);
            if (currentIndex >= 0)
            {
                // For example, with rows A, B, C and B selected at index 1, B is removed and
                // reinserted at 0, giving B, A, C. The loop then renumbers them 1, 2, 3. At index
                // 0, newIndex is -1 and nothing moves.
                int newIndex = currentIndex - 1;
                if (newIndex >= 0)
                {
                    movePackItemViewModel = PackItems[currentIndex];
                    PackItems.RemoveAt(currentIndex);
                    movePackItemViewModel.Model.SortOrder = currentIndex - 1;
                    PackItems.Insert(currentIndex - 1, movePackItemViewModel);

                    // Renumbers every row 1 to n in grid order, so sort orders stay contiguous
                    // whatever they were before.
                    for (int i = 0; i < PackItems.Count; i++)
                    {
                        PackItems[i].Model.SortOrder = i + 1;
                    }
                    changeDone = true;
                }
            }
            // The moved row is selected again after being removed and reinserted, which also
            // refreshes the selection-dependent commands.
            this.SelectedPackItem = movePackItemViewModel;

            if (changeDone)
            {
                MovePackItemUpdate();
            }

        }

        private void MoveDownItem()
        {
            if (!CanMoveDownItem())
            {
                throw new InvalidOperationException();
            }

            bool changeDone = false;
            PackItemViewModel movePackItemViewModel = this.SelectedPackItem;
            //Get List of PackItem in PackItemGrid
            int currentIndex = PackItems.IndexOf(this.SelectedPackItem);

            if (currentIndex >= 0)
            {
                // For example, with the last of three rows selected at index 2, newIndex is 3,
                // which equals Count, so nothing moves and changeDone stays false.
                int newIndex = currentIndex + 1;
                if (newIndex < PackItems.Count)
                {
                    movePackItemViewModel = PackItems[currentIndex];
                    PackItems.RemoveAt(currentIndex);
                    movePackItemViewModel.Model.SortOrder = currentIndex + 1;
                    PackItems.Insert(currentIndex + 1, movePackItemViewModel);

                    for (int i = 0; i < PackItems.Count; i++)
                    {
                        PackItems[i].Model.SortOrder = i + 1;
                    }
                    changeDone = true;
                }
            }
            this.SelectedPackItem = movePackItemViewModel;

            if (changeDone)
            {
                MovePackItemUpdate();
            }
        }

        /// <summary>
        /// Copies each row's SortOrder onto the Pack.Items entry with the same Id, comparing every
        /// row against every entry. Pack.Items keeps its list order; ResetOrder and InitPackItems
        /// sort by SortOrder when they need the grid order.
        /// </summary>
        public void MovePackItemUpdate()
        {
            for (int i = 0; i < PackItems.Count; i++)
            {
                for (int j = 0; j < Pack.Items.Count; j++)
                {
                    if (Pack.Items[j].Id == PackItems[i].Model.Id)
                    {
                        Pack.Items[j].SortOrder = PackItems[i].Model.SortOrder;
                    }
                }           
            }
        }

        /// <summary>
        /// The flag is set on the shared DTO. isSkipUpdateCheck stops bolding from forcing a new
        /// version, while the row replacement still marks the pack dirty. Unbolding below works the
        /// same way.
        /// </summary>
        public void BoldPackItem()
        {
            this.SelectedPackItem.Model.IsBold = true;
            UpdatePackItemList(this.SelectedPackItem.Model, true);
        }

        public void NotBoldPackItem()
        {
            this.SelectedPackItem.Model.IsBold = false;
            UpdatePackItemList(this.SelectedPackItem.Model, true);
        }

        /// <summary>
        /// Pack details can be edited only while there are unsaved changes and CanEditDetails
        /// passes.
        /// </summary>
        private bool CanEditPack()
        {
            return CanSave() && CanEditDetails();
        }

        private void EditPack()
        {
            if (!CanEditPack())
            {
                throw new InvalidOperationException();
            }
            // The pack id travels in the query and the pack object itself as the payload.
            // "InventoryDetail" tells the editor which view opened it.
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", this.Pack.Id.ToString());
            uriQuery.Add("FromFunction", "InventoryDetail");
            this.NavigateToView("PopupRegion", "AddEditInventoryView", uriQuery, this.Pack);
        }

        /// <summary>
        /// Needs a selected stock result whose IsImageAssigned is exactly true; any other value, or
        /// no selection, disables the command.
        /// </summary>
        private bool CanViewImage()
        {
            if (this.SelectedResult == null)
                return false;
            else if (this.SelectedResult.IsImageAssigned == true)
                return true;
            else
                return false;
        }

        private void ViewImage()
        {
            if (!CanViewImage())
            {
                throw new InvalidOperationException();
            }
            UriQuery uriQuery = new UriQuery();
            uriQuery.Add("id", this.SelectedResult.Id.ToString());
            this.NavigateToView("PopupRegion", "StockImageViewView", uriQuery, this.SelectedResult);
        }
		
		/// <summary>
		/// With no pack loaded this reads "Contents of " followed by nothing. The Pack setter
		/// raises it together with Pack.
		/// </summary>
		public string PackDescription
        {
            get
            {
                return string.Format("Contents of {0}", this._pack == null ? string.Empty : this._pack.Description);
            }
        }

        /// <summary>
        /// Takes the grid's non-generic selection. Cast is lazy, so SelectedPackItems keeps
        /// following the live selection, and a non-row element would throw only when the selection
        /// is enumerated.
        /// </summary>
        public void SetSelectedPackItems(IEnumerable selection)
        {
            SelectedPackItems = selection.Cast<PackItemViewModel>();
        }

        /// <summary>
        /// The getter never returns null: an unset selection reads as empty. The setter makes the
        /// first selected row the single SelectedPackItem by writing the field directly, then runs
        /// the same refresh as the single-selection setter.
        /// </summary>
        public IEnumerable<PackItemViewModel> SelectedPackItems
        {
            get { return _selectedPackItems ?? Enumerable.Empty<PackItemViewModel>(); }
            set
            {
                if (_selectedPackItems != value)
                {
                    _selectedPackItems = value;

                    if ((_selectedPackItems != null) && _selectedPackItems.Any())
                    {
                        _selectedPackItem = _selectedPackItems.FirstOrDefault();
                    }
                    else
                    {
                        _selectedPackItem = null;
                    }

                    OnSelectedPackItemChanged();
                }
            }
        }

        /// <summary>
        /// Setting this alone leaves SelectedPackItems untouched, so after a move the
        /// multi-selection may still list the rows chosen earlier.
        /// </summary>
        public PackItemViewModel SelectedPackItem
        {
            get { return _selectedPackItem; }
            set
            {
                if (_selectedPackItem != value)
                {
                    _selectedPackItem = value;
                    OnSelectedPackItemChanged();
                }
            }
        }

        /// <summary>
        /// Re-evaluates every command that depends on the selected row, clears the last-scan
        /// highlight and logs the new selection.
        /// </summary>
        private void OnSelectedPackItemChanged()
        {
            _editItemQuantityCommand.RaiseCanExecuteChanged();
            _deleteItemCommand.RaiseCanExecuteChanged();
            _moveUpItemCommand.RaiseCanExecuteChanged();
            _moveDownItemCommand.RaiseCanExecuteChanged();
            _editItemHeaderCommand.RaiseCanExecuteChanged();
            _packItemBoldCommand.RaiseCanExecuteChanged();
            _packItemNotBoldCommand.RaiseCanExecuteChanged();
            ClearIsLastScanSetting();
			RaisePropertyChanged(() => SelectedPackItem);
            LogPackItems("Selected Pack Item Changed");
        }

        /// <summary>
        /// Assigning a pack, whether a freshly loaded one or the server's saved copy, rebuilds
        /// PackItems from its Items. InitPackItems reads _pack.Items, so a pack must be assigned
        /// here. OnViewDeactivated clears the field directly instead, so no rebuild runs there.
        /// </summary>
        public PackFullDTO Pack
        {
            get { return _pack; }
            set
            {
                if (_pack != value)
                {
                    _pack = value;
                    RaisePropertyChanged(() => this.Pack);
                    RaisePropertyChanged(() => this.PackDescription);
                    InitPackItems();
                }
            }
        }

        /// <summary>
        /// Rows are built in SortOrder order around the pack's own DTOs, with no last-scan flag.
        /// The selection is cleared first so no row outside the new list stays selected.
        /// </summary>
        private void InitPackItems()
        {
            LogPackItems("Init Pack Items Start");
            // Detached while clearing and refilling, so a load does not mark the pack dirty. It is
            // reattached afterwards.
            _packItems.CollectionChanged -= _packItemChangeHandler;
            _packItems.Clear();
            SelectedPackItems = null;
            SelectedPackItem = null;

            foreach (PackItemDTO item in this._pack.Items.OrderBy(pi => pi.SortOrder).ToList())
            {
                _packItems.Add(new PackItemViewModel(item, false));
            }
            _packItems.CollectionChanged += _packItemChangeHandler;
            RaisePropertyChanged(()=> PackItems);
            LogPackItems("Init Pack Items End", true);
        }
		
		public ObservableCollection<PackItemViewModel> PackItems
        {
            get
            {
                return _packItems;
            }
            set
            {
                if (_packItems != value)
                {
                    _packItems = value;
                    RaisePropertyChanged(() => this.PackItems);
                }
            }
        }

        /// <summary>
        /// Central add-or-replace for a line coming back from a popup or a direct add. An existing
        /// line, found by Id in Pack.Items, replaces its entry and its row at the same position. A
        /// new line gets a fresh Id and the next sort order and is appended to both lists. The
        /// touched row is flagged as the last scan.
        /// </summary>
        private void UpdatePackItemList(PackItemDTO packItem, bool isSkipUpdateCheck = false)
        {
            LogPackItems("Update Pack Item List Start");
            ClearIsLastScanSetting();

            // A line with quantity above 1 and a GIAI is split. For example, quantity 3 becomes a
            // cloned line of quantity 2 with no GIAI and a fresh Id, appended to both lists, plus
            // the original line with quantity 1 that keeps its GIAI and gets a new CorrelationId.
            if (packItem.Quantity > 1 && !string.IsNullOrEmpty(packItem.GIAI))
            {
                //Add non-GIAI pack item.
                PackItemDTO newPack = packItem.Clone() as PackItemDTO;
                newPack.Id = Guid.NewGuid();
                newPack.Quantity -= 1;
                newPack.GIAI = string.Empty;
                Pack.Items.Add(newPack);
                PackItems.Add(new PackItemViewModel(newPack, true));

                //Work with the GIAI pack item
                packItem.Quantity = 1;
                packItem.CorrelationId = Guid.NewGuid();
            }

            // An unset Id means a line that has never been added. Any other Id is looked up in
            // Pack.Items, which finds the same object when a popup edited it in place.
            int index = (packItem.Id == Guid.Empty) ? -1
                            : Pack.Items.IndexOf(packItem);

            if (index >= 0)
            {
                // Changing an Item line that already has a PackDetailId forces a new version
                // unless the caller asked to skip the check, as the bold toggles do.
                if (packItem.LineType == PackItemLineTypeEnum.Item && packItem.PackDetailId != Guid.Empty 
                    && isSkipUpdateCheck == false)
                {
                    _isForceVersionUpdate = true;
                }

                Pack.Items[index] = packItem;

                // The row is located by DTO Id and replaced at the same index, so the grid shows
                // the new values. If no row matches, only Pack.Items is updated.
                int? plistItemIndex = null;
                foreach (PackItemViewModel item in PackItems)
                {
                    if (item.Model.Id == packItem.Id)
                    {
                        plistItemIndex = PackItems.IndexOf(item);
                        break;
                    }
                }

                if (plistItemIndex.HasValue)
                {
                    PackItems.RemoveAt(plistItemIndex.Value);
                    PackItems.Insert(plistItemIndex.Value, new PackItemViewModel(packItem, true));
                }
            }
            else
            {
                // For example, with existing sort orders 1, 2 and 7, the new line gets 8. In an
                // empty pack the line keeps whatever SortOrder it arrived with.
                if (Pack.Items.Count() > 0)
                {
                    packItem.SortOrder = Pack.Items.Max(pi => pi.SortOrder) + 1;
                }

                packItem.Id = Guid.NewGuid();
                Pack.Items.Add(packItem);
                PackItems.Add(new PackItemViewModel(packItem, true));
            }

            RaisePropertyChanged(() => PackItems);
            LogPackItems("Update Pack Item List End", true);
        }

        /// <summary>
        /// Handles PackItemChangedEvent while the view is active; a null payload is ignored. After
        /// merging the line, only its own GIAI is checked against all rows.
        /// </summary>
        private void ValidatePackItemList(PackItemDTO packItem)
        {
            if (packItem != null)
            { 
                UpdatePackItemList(packItem);
                if (CheckDuplicateGIAICode(packItem.GIAI))                                
                    NotifyNonUniqueGIAICode();
            }
        }

        /// <summary>
        /// Counts the rows whose GIAI equals the given code with ordinal string comparison. For
        /// example, two rows holding the same code give a count of 2 and return true. Null or empty
        /// codes never count as duplicates, and only the grid rows in PackItems are searched.
        /// </summary>
        private bool CheckDuplicateGIAICode(string GIAI)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(GIAI))
            {                
                foreach (PackItemViewModel item in PackItems)
                {
                    if (item.Model.GIAI == GIAI)                    
                        count += 1;                    
                }
                if (count > 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stops at the first row whose code appears on more than one row. Each row triggers a full
        /// scan, so the cost grows with the square of the row count.
        /// </summary>
        private bool CheckAllDuplicateGIAICode()
        {
            bool bFlag = false;
            foreach (PackItemViewModel item in PackItems)
            {
                bFlag = CheckDuplicateGIAICode(item.Model.GIAI);
                if (bFlag)
                    break;
            }
            return bFlag;  
        }

        /// <summary>
        /// Besides showing the message, this clears IsDirty, which disables Save and Edit Pack
        /// until a later change to PackItems sets it again.
        /// </summary>
        private void NotifyNonUniqueGIAICode()
        {
            RaiseNotificationRequest("Duplicated GIAI Codes detected", "There are duplicated GIAI Codes in this item, please correct before saving");
            IsDirty = false;
        }

        private void ClearIsLastScanSetting()
        {
            // The PackItems setter accepts any collection, so a null value is tolerated here.
            if (PackItems == null) return;

            foreach (var packItemViewModel in PackItems)
            {
                packItemViewModel.IsLastScan = false;
            }
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        /// <summary>
        /// Sort orders are compacted to 1..n and the change-tracking fields are blanked before
        /// every save. In editing mode the versioning dialog decides IsNewVersionRequired and the
        /// save waits for it. Otherwise the save goes out directly.
        /// </summary>
        private void SavePack(Action callback)
        {            
            if (!IsDirty)
            {
                callback();
            }

            ResetOrder();
            this.Pack.ChangeRequestedBy = string.Empty;
            this.Pack.ChangeImplementedBy = string.Empty;
            this.Pack.ChangeReason = string.Empty;

            if (this._isEditingPackItems)
            {
                // If the dialog is cancelled, its callback never runs, so nothing is saved and
                // SaveAndClose stays on the view.
                RaiseVersioningRequest(newVersionRequired =>
                {
                    this.Pack.IsEditingPackItems = true;
                    this.Pack.IsNewVersionRequired = newVersionRequired;
                    PerformSaveRequest(entity =>
                    {
                        // Replacing Pack rebuilds the grid from the server's copy with the change
                        // handler detached. Clearing IsDirty afterwards leaves the view clean.
                        this.Pack = entity;
                        this.IsDirty = false;
                        //GUID is transferred as part of save routine to server, thus the final insert does need this checking and cleanup.
                        AfterSaveGIAICleanup(Pack.PackId);
                        callback();
                    });
                });                
            }
            else
            {
                this.Pack.IsEditingPackItems = false;
                // Clears every item's Id on pool threads before the save. Only a property of each
                // item changes; the list itself is not modified.
                Parallel.ForEach(this.Pack.Items, i => i.Id = Guid.Empty);
                PerformSaveRequest(entity =>
                {
                    this.Pack = entity;
                    this.IsDirty = false;
                    callback();
                });
            }
        }

        /// <summary>
        /// Sends the whole pack. The saved copy is published on
        /// CompositePresentationEvent&lt;PackFullDTO&gt; for other listeners before onSaved
        /// receives it, and onSaved runs only from the response callback.
        /// </summary>
        private void PerformSaveRequest(Action<PackFullDTO> onSaved)
        {
            DataService.DispatchRequest<SavePackRequest, PackResponse>(
                new SavePackRequest { Entity = this.Pack },
                response =>
                {
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(response.Entity);
                    onSaved(response.Entity);
                });
        }

        private void AfterSaveGIAICleanup(Guid Id)
        {
            // Sent only when the loaded pack already had GIAI codes. No response callback is
            // given, so the save path does not wait for it.
            if (true == _anyExistingGIAICodes)
            {
                DataService.DispatchRequest<SavePackGIAICleanupRequest, EmptyResponse>(new SavePackGIAICleanupRequest()
                {
                    PackId = Id
                });
            }
        }
		
		 /// <summary>
        /// Raises an interaction request to confirm that pack version should be updated
        /// </summary>
        /// <param name="callback"></param>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            //Do not force version update for new packs, Lot = 0
            if (this.Pack.Lot == 0)
            {
                this._isForceVersionUpdate = false;
            }
            //Raise request to ascertain whether new version is required
            _confirmVersioningRequest.Raise(
                new VersionConfirmation()
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(Pack, SettingService, AuthorizationService, _isForceVersionUpdate)
                },
                confirmation =>
                {
                    //Discard confirmation when region is closed due to auto-close feature
                    if (confirmation.IsCancelProcess)
                    {
                        return;
                    }
                    // Confirmed is passed on as whether a new version is required.
                    callback(confirmation.Confirmed);
                });
        }

        private void ResetOrder()
        {
            // Renumbers the DTOs 1 to n in their current SortOrder without reordering Pack.Items.
            // For example, orders 2, 5 and 9 become 1, 2 and 3. OrderBy is stable, so equal orders
            // keep their list order.
            List<PackItemDTO> piInLocalList = new List<PackItemDTO>(Pack.Items.OrderBy(x => x.SortOrder).ToList());
            int current = 1;
            foreach (var pi in piInLocalList)
            {
                pi.SortOrder = current;
                current += 1;
            }
        }

        /// <summary>
        /// Holds the typed quick-find text, which applies only when QuickFilter runs. ApplyFilter
        /// clears it.
        /// </summary>
        public string DescriptionQuickFilter
        {
            get { return _descriptionQuickFilter; }
            set
            {
                if (_descriptionQuickFilter != value)
                {
                    _descriptionQuickFilter = value;
                    RaisePropertyChanged(() => DescriptionQuickFilter);
                }
            }
        }
        
        private void QuickFilter()
        {
            //NOTE: Quick Filter logic, only Lot 0 do not have STOCK data. Lot 1, 2 and above should be able to have and search. 
            // As Pack.LoanStatus will be used to indicate if the Pack is Lot 1 (except new Pack Lot 0)

            Filter.QuickFind = _descriptionQuickFilter;
            // Restarts at the first page so the new criteria are not applied to a page number
            // beyond the new results.
            Filter.PageNumber = 1;
            
            // Non-loan packs limit the search to non-loan stock. For other packs IsLoanStock keeps
            // whatever value the filter already had.
            if (Pack.LoanStatus == PackLoanStatusEnum.NON_LOAN)
            {
                Filter.IsLoanStock = false;
            }
            Filter.ActiveStockOnly = true;
            // Raised so the view rereads PageNumber after the filter's page was reset directly on
            // Filter.
            RaisePropertyChanged(() => PageNumber);
            Search();
        }

        /// <summary>
        /// Asks the server for a checklist extract of the pack. When the reply arrives, whatever
        /// Pack holds at that moment is republished on the pack event.
        /// </summary>
        private void RequestChecklistExtract(Guid packId)
        {
            DataService.DispatchRequest<SavePackChecklistExtractRequest, EmptyResponse>(
                new SavePackChecklistExtractRequest { PackId = packId },
                response =>
                {
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(this.Pack);
                });
        }
        #region INavigationAwareViewModel Members
        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                // Tells the base class not to refresh this view when it is navigated back to.
                return false;
            }
        }
        
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // All per-visit state is reset before the navigation parameters are read, so nothing
            // carries over from an earlier visit.
            this._isEditingPackItems = false;
            _descriptionQuickFilter = null;
            _canScrollToEnd = false;
            _isForceVersionUpdate = false;
            _anyExistingGIAICodes = false;
            // Editing mode is switched on only by the exact string "true"; any other value, or a
            // missing parameter, leaves it off.
            if ((navigationContext.Parameters["IsEditingPackItems"] != null) &&
                (navigationContext.Parameters["IsEditingPackItems"] == "true"))
            {
                this._isEditingPackItems = true;
            }

            // A missing IsImplantType value counts as false.
            bool? isImplantType = this.GetValueFromContextBool("IsImplantType");
            if (isImplantType.HasValue)
            {
                IsImplantType = isImplantType.Value; 
            }
            else
            {
                IsImplantType = false;
            }
            // The pack loads inside the base class's completion callback, so the base navigation
            // work finishes first, and the caller's callback runs only after the pack has arrived.
            // GetIdFromContext must yield an id, because Value is read without a check.
            base.OnNavigatedToView(navigationContext, () => {
                this.GetPackItems(
                    this.GetIdFromContext(navigationContext).Value,
                    response =>
                    {
                        callback();
                    }
                );
            });
        }

        /// <summary>
        /// These subscriptions last only while the view is active and are paired with the
        /// unsubscriptions in OnViewDeactivated.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            this.EventAggregator.GetEvent<StockSavedEvent>().Subscribe(OnStockSaved);
            this.EventAggregator.GetEvent<PackItemChangedEvent>().Subscribe(ValidatePackItemList);
        }

        /// <summary>
        /// Clears when no longer active
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Clears the grid, the selection and the pack field directly rather than through the
            // Pack setter, which would try to rebuild from a missing pack.
            base.OnViewDeactivated();
            this.EventAggregator.GetEvent<StockSavedEvent>().Unsubscribe(OnStockSaved);
            this.EventAggregator.GetEvent<PackItemChangedEvent>().Unsubscribe(ValidatePackItemList);

            this._packItems.Clear();
            this._selectedPackItem = null;
            this._selectedPackItems = null;
            this._pack = null;
            this.RaisePropertyChanged(() => this.PackItems);
            LogPackItems("View Deactivated");
        }
		
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockHeaderDTO>> callback)
        {
            // Every stock search excludes sub-components, and this is written onto the shared
            // Filter before each request.
            Filter.ExcludeSubComponents = true;
            DataService.DispatchRequest<SearchStockRequest, StockSearchResponse>(
                new SearchStockRequest { EntityFilter = this.Filter },
                response => callback(response));
        }
		
        /// <summary>
        /// Assigning Pack rebuilds the grid. The owner-site and existing-GIAI flags must then be
        /// set before CheckButtonPermissions re-evaluates the guards that read them. IsDirty is
        /// cleared last, because the loaded data matches the server.
        /// </summary>
        private void GetPackItems(Guid packId, Action<PackResponse> callback)
        {
            LogPackItems("Get Pack Items Start");
            DataService.DispatchRequest<GetPackRequest, PackResponse>(
                new GetPackRequest { EntityId = packId },
                response =>
                {
                    this.Pack = response.Entity;

                    //Set user permissions to edit contents
                    if (Pack.OwnerSiteId == AuthorizationService.DefaultSiteLocationId)
                        _isOwnerSite = true;
                    else
                        _isOwnerSite = false;

                    // This flag is only ever set to true here; OnNavigatedToView resets it for
                    // each visit.
                    if (Pack.Items != null)
                        if (Pack.Items.Any(x => !string.IsNullOrWhiteSpace(x.GIAI)))                           
                            _anyExistingGIAICodes = true;

                    LogPackItems("Get Pack Items End", true);

                    CheckButtonPermissions();

                    //Initialise dirty flag as data has DB Authority
                    IsDirty = false;
                    callback(response);
                });
        }

        /// <summary>
        /// Logs Pack Items Information
        /// </summary>
        /// <param name="process"></param>
        private void LogPackItems(string process, bool showContents = false)
        {
            // All work is skipped unless Info logging is enabled. A count of -1 means that list
            // was missing. Logging both counts shows whether Pack.Items and the grid rows have
            // drifted apart.
            if (log.IsInfoEnabled)
            {
                string packCode = "none";
                int packItemCount = -1;
                int packItemsCount = -1;
                string selectedItem = "none";

                if (this.Pack != null)
                {
                    packCode = this.Pack.UniqueCode;
                    if (Pack.Items != null)
                        packItemCount = Pack.Items.Count();
                }
                if (this._packItems != null)
                {
                    packItemsCount = this._packItems.Count();
                }
                if (this._selectedPackItem != null)
                {
                    if (this._selectedPackItem.Model != null)
                        selectedItem = this._selectedPackItem.Model.SortOrder.ToString() + " - " + this._selectedPackItem.Model.StockCode +
                             " - " + this._selectedPackItem.Model.StockDescription;
                    else
                        selectedItem = "no Model";
                }
                string logString = "Inventory Detail - " + process + " - Pack Code: " + packCode + " - Pack.Item Count: " + packItemCount.ToString() + " - Pack Items Count: " +
                                   packItemsCount.ToString() + " - Selected Item: " + selectedItem;
                log.Info(logString);
                // The full dump lists Pack.Items in SortOrder order and the grid rows in display
                // order, and is logged only if either list has entries.
                if (showContents)
                {
                    StringBuilder sb = new StringBuilder();
                    bool bShow = false;
                    sb.AppendLine("Pack Contents");

                    if (this.Pack != null && this.Pack.Items != null && this.Pack.Items.Any())
                    {
                        bShow = true;
                        foreach (PackItemDTO item in this.Pack.Items.OrderBy(x => x.SortOrder))
                        {
                            if (item.LineType == PackItemLineTypeEnum.Item)
                                sb.AppendLine("PACK  ITEM: " + item.SortOrder.ToString() + " Code: " + item.StockCode + " Desc: " +                               item.StockDescription);
                            else
                                sb.AppendLine("PACK  ITEM: " + item.SortOrder.ToString() + " " +                               item.LineTypeDescription);
                        }
                    }
                    if (this._packItems != null && this._packItems.Any())
                    {
                        bShow = true;
                        foreach (PackItemViewModel item in this._packItems)
                        {
                            if (item.Model != null)
                            {
                                if (item.Model.LineType == PackItemLineTypeEnum.Item)
                                    sb.AppendLine("MODEL ITEM: " + item.Model.SortOrder.ToString() + " Code: " +                                item.Model.StockCode + " Desc: " + item.Model.StockDescription);
                                else
                                    sb.AppendLine("MODEL ITEM: " + item.Model.SortOrder.ToString() + " " +                                    item.Model.LineTypeDescription);
                            }
                            else
                                sb.AppendLine("MODEL ITEM is null");
                        }
                    }

                    if (bShow)
                        log.Info(sb);
                }
            }
        }

        /// <summary>
        /// Re-evaluates the edit commands once permissions and owner site are known. Save and Edit
        /// Pack follow IsDirty, which GetPackItems sets right after this call.
        /// </summary>
        private void CheckButtonPermissions()
        {
            _addStockCommand.RaiseCanExecuteChanged();
            _addItemCommand.RaiseCanExecuteChanged();
            _quickAddItemCommand.RaiseCanExecuteChanged();
            _editItemQuantityCommand.RaiseCanExecuteChanged();
            _deleteItemCommand.RaiseCanExecuteChanged();
            _moveUpItemCommand.RaiseCanExecuteChanged();
            _moveDownItemCommand.RaiseCanExecuteChanged();
            _addHeaderCommand.RaiseCanExecuteChanged();
            _addBlankCommand.RaiseCanExecuteChanged();
            _editItemHeaderCommand.RaiseCanExecuteChanged();
            _editPackCommand.RaiseCanExecuteChanged();
            _packItemBoldCommand.RaiseCanExecuteChanged();
            _packItemNotBoldCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region SearchViewModel
        /// <summary>
        /// Only the add and image commands read SelectedResult, so only they are refreshed when the
        /// search selection changes.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _addItemCommand.RaiseCanExecuteChanged();
            _imageViewCommand.RaiseCanExecuteChanged();
        }

        protected override void OnGoBack(bool canContinue)
        {
            // Users leave without a prompt when nothing changed or when the pack belongs to
            // another site. Otherwise they must confirm discarding. For packs with CSSD status a
            // checklist extract is requested before leaving, without waiting for its reply.
            if (!IsDirty || !_isOwnerSite)
            {
                if (this.Pack.Status == TrackedEntityStatusEnum.CSSD)
                {
                    this.RequestChecklistExtract(this.Pack.PackId);
                }

                base.OnGoBack(true);
            }
            else
            {
                // Declining the prompt keeps the user on the view with changes intact.
                // base.OnGoBack is always called with true, whatever canContinue was.
                this.RaiseConfirmInteractionRequest("Discard Changes", "Do you want to discard all changes?",
                                                    confirmed =>
                                                    {
                                                        if (confirmed)
                                                        {
                                                            if (this.Pack.Status == TrackedEntityStatusEnum.CSSD)
                                                            {
                                                                this.RequestChecklistExtract(this.Pack.PackId);
                                                            }
                                                            
                                                            base.OnGoBack(true);
                                                        }
                                                    });
            }
        }
        protected override void CreateDefaultFilter(Action<StockFilterDTO> callback)
        {
            // After the base class builds the filter, item types are fetched and the default type
            // is picked by case-insensitive description: IMPLANT for implant packs, otherwise
            // INSTRUMENT. If neither matches, ItemTypeId is left as built. The callback runs only
            // after the item types arrive.
            base.CreateDefaultFilter(
                filter =>
                {                   
                    _settingsManDataService.GetItemTypes(
                    itemtypes =>
                    {
                        string defaultDesc = "INSTRUMENT";
                        if (this._isImplantType)
                        {
                            defaultDesc = "IMPLANT";
                        }
                        LookupHeaderDTO itemType = itemtypes.FirstOrDefault(p => p.Description.Equals(defaultDesc, StringComparison.OrdinalIgnoreCase));
                        if (itemType != null)
                        {
                            filter.ItemTypeId = itemType.Id;
                        }

                        // Pack may still be null here if the filter is created before the pack has
                        // loaded, in which case loan stock is not excluded.
                        if (Pack != null && Pack.LoanStatus == PackLoanStatusEnum.NON_LOAN)
                        {
                            filter.IsLoanStock = false;
                        }
                        filter.ActiveStockOnly = true;
                        filter.ExcludeOldStock = true;

                        callback(filter);

                    });                                   
                });
        }


        /// <summary>
        /// Every filter change, such as one coming back from FilterStockView, runs a new search.
        /// </summary>
        public override void OnFilterChanged(StockFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            this.Search();
        }

        /// <summary>
        /// No search runs when the view opens; results appear only after a filter is applied.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        #region Filtering

        private bool CanApplyFilter()
        {
            return true;
        }

        /// <summary>
        /// Clears quick-find text from both the filter and the text box, forces active stock only,
        /// and opens the filter popup on the current Filter object.
        /// </summary>
        private void ApplyFilter()
        {
            Filter.QuickFind = null;
            Filter.ActiveStockOnly = true;
            DescriptionQuickFilter = null;
            NavigateToView("PopupRegion", "FilterStockView", null, Filter);
        }

        private void RefreshStockGrid(SiteSettingsDTO obj)
        {            
            this.Search();
        }

        private void RefreshStockGrid(string obj)
        {
            this.Search();
        }

        private void OnStockSaved(StockHeaderDTO obj)
        {
            this.Search();
        }

        #endregion
        #endregion

        /// <summary>
        /// Shows the given title and text through the base class's notification request.
        /// </summary>
        public void PackReOrderError(string title, string content)
        {
            RaiseNotificationRequest(title, content);
        }
    }
}
