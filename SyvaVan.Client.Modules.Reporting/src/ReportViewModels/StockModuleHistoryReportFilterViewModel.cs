/*
 * Builds and holds the filter for a stock history report. Plain fields such as dates, codes and
 * description matching are written straight into the shared Filter object. Eight multi-select
 * criteria go through a dialog: operators, suppliers, from and to site locations, stock events and
 * three store-location levels. InitViewData loads the lookup lists asynchronously into private
 * fields. Each Show method turns one list into SelectedItemViewModel entries, ticks those already
 * in Filter, records which criterion is open in _selectedItemEnum and raises SelectedItemRequest;
 * on confirmation HandleMultiSelectResponse writes the ticked values back into the matching Filter
 * list. Before a search, emptied lists become null, and around saving and loading the date range
 * is stashed and restored and the time-of-day pickers are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// View model exported through MEF under its interface. Most bound properties read and write
    /// the base class's Filter directly, so Filter must be set before the view binds or a search
    /// runs.
    /// </summary>
    [Export(typeof(IStockModuleHistoryReportFilterViewModel))]
    public sealed class StockModuleHistoryReportFilterViewModel : ReportFilterSearchViewModel<ReportStockModuleHistoryFilterDTO>, IStockModuleHistoryReportFilterViewModel
    {
        /// <summary>
        /// Lookup service used by InitViewData for operators, suppliers, site locations and the
        /// three store-location levels; item types and location labels go through the base
        /// DataService instead.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Tells the confirmation callback which criterion the open dialog edits. Operator through
        /// StockEvent are numbered 0 to 4 explicitly, and Level1, Level2 and Level3 count on as 5,
        /// 6 and 7.
        /// </summary>
        private enum MultiSelectEnum
        {
            Operator = 0,
            Supplier = 1,
            FromSiteLocation = 2,
            ToSiteLocation = 3,
            StockEvent = 4,
            Level1,
            Level2,
            Level3
        }

        /// <summary>
        /// Bindable item with a type, name, active flag and id; ToForeignKeyItem copies Id, Name as
        /// Description and IsActive, and leaves Type behind.
        /// </summary>
        public sealed class TypeIdentifierViewModel : NotificationObject
        {
            private TrackedEntityTypeEnum _type;
            public TrackedEntityTypeEnum Type
            {
                get { return _type; }
                set
                {
                    // Each setter here raises PropertyChanged only when the value really changes,
                    // so assigning the same value causes no refresh.
                    if (_type != value)
                    {
                        _type = value;
                        RaisePropertyChanged(() => Type);
                    }
                }
            }

            private string _name;
            public string Name
            {
                get { return _name; }
                set
                {
                    if (_name != value)
                    {
                        _name = value;
                        RaisePropertyChanged(() => Name);
                    }
                }
            }

            private bool _isActive;
            public bool IsActive
            {
                get { return _isActive; }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;
                        RaisePropertyChanged(() => IsActive);
                    }
                }
            }

            private Guid _id;
            public Guid Id
            {
                get { return _id; }
                set
                {
                    if (_id != value)
                    {
                        _id = value;
                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            //--------------------------------------------------------------------------

            public ForeignKeyItem ToForeignKeyItem()
            {
                return new ForeignKeyItem
                {
                    Id = _id,
                    Description = _name,
                    IsActive = _isActive
                };
            }
        }

        /// <summary>
        /// Created once in the constructor and exposed read-only as ICommand, so the view binds to
        /// these same instances for the model's lifetime.
        /// </summary>
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectSupplierCommand;
        private DelegateCommand _selectFromSiteLocationCommand;
        private DelegateCommand _selectToSiteLocationCommand;
        private DelegateCommand _selectStockEventCommand;
        private DelegateCommand _storeLocationLevel1Command;
        private DelegateCommand _storeLocationLevel2Command;
        private DelegateCommand _storeLocationLevel3Command;

        /// <summary>
        /// One interaction request serves all eight dialogs; the view listens to it through
        /// SelectedItemRequest and shows the list passed as Content.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Written by each Show method before the request is raised and read in the confirmation
        /// callback. Because there is one field, the dialog opened last decides which Filter list
        /// the answer goes into.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Filled by the lookup callbacks in InitViewData and replaced wholesale there; null means
        /// the list has not arrived yet.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _supplierList;
        private IList<ForeignKeyItem> _fromSiteLocationList;
        private IList<ForeignKeyItem> _toSiteLocationList;

        /// <summary>
        /// The picker binds to a DateTime, kept in _timeFrom, while Filter holds the time of day as
        /// the converted TimeSpan.
        /// </summary>
        private DateTime? _timeFrom;
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;

                    // The converted value is stored on Filter before the notification, so anything
                    // reacting to TimeFrom already sees the new Filter.TimeFrom; Filter must not
                    // be null here.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        private DateTime? _timeTo;
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;

                    // Same pairing as TimeFrom: the DateTime stays in _timeTo and Filter.TimeTo
                    // receives the converted span.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// Backing fields for bound lists. The three level lists have no public property and are
        /// only read by the ShowLevel methods when a dialog opens.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<LookupHeaderDTO> _Level1List;
        private ObservableCollection<LookupHeaderDTO> _Level2List;
        private ObservableCollection<LookupHeaderDTO> _Level3List;

        [ImportingConstructor]
        public StockModuleHistoryReportFilterViewModel(ILookupsDataService dataService)
        {
            // Only this service is injected; AuthorizationService, DataService and IsShowInactive
            // come from the base class.
            _dataService = dataService;

            // Only the operator command waits for its list. The other commands open no dialog until
            // their lists have loaded.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectSupplierCommand = new DelegateCommand(ShowSupplier);
            _selectFromSiteLocationCommand  = new DelegateCommand(ShowFromSiteLocation);
            _selectToSiteLocationCommand = new DelegateCommand(ShowToSiteLocation);
            _selectStockEventCommand = new DelegateCommand(ShowStockEvents);

            _storeLocationLevel1Command = new DelegateCommand(ShowLevel1);
            _storeLocationLevel2Command = new DelegateCommand(ShowLevel2);
            _storeLocationLevel3Command = new DelegateCommand(ShowLevel3);

            // Created in the constructor so SelectedItemRequest never returns null, even before
            // InitViewData has run.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        //------------------------------------------------------------
        #region Commands

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        public ICommand SelectSupplierCommand
        {
            get { return _selectSupplierCommand; }
        }

        public ICommand SelectFromSiteLocationCommand
        {
            get { return _selectFromSiteLocationCommand; }
        }

        public ICommand SelectToSiteLocationCommand
        {
            get { return _selectToSiteLocationCommand; }
        }

        public ICommand SelectStockEventCommand
        {
            get { return _selectStockEventCommand; }
        }

        public ICommand StoreLocationLevel1Command
        {
            get { return _storeLocationLevel1Command; }
        }

        public ICommand StoreLocationLevel2Command
        {
            get { return _storeLocationLevel2Command; }
        }

        public ICommand StoreLocationLevel3Command
        {
            get { return _storeLocationLevel3Command; }
        }

        public string Title
        {
            get { return "Stock History Report Filter"; }
        }

        /// <summary>
        /// Cleared to empty in InitViewData and then set to fixed defaults or to the current
        /// location's own labels. They have no setters, so RefreshStoreLocationLabels must follow
        /// any change to these fields or the view keeps the old text.
        /// </summary>
        private string _level1Label;
        private string _level2Label;
        private string _level3Label;

        public string Level1Label
        {
            get { return _level1Label; }
        }
        public string Level2Label
        {
            get { return _level2Label; }
        }
        public string Level3Label
        {
            get { return _level3Label; }
        }

        /// <summary>
        /// Caption is "Select " plus the label; while the label is still empty, for example before
        /// the location reply arrives, it reads "Select " alone.
        /// </summary>
        public string Level1ButtonLabel
        {
            get { return "Select " + _level1Label; }
        }
        public string Level2ButtonLabel
        {
            get { return "Select " + _level2Label; }
        }
        public string Level3ButtonLabel
        {
            get { return "Select " + _level3Label; }
        }

        #endregion
        //------------------------------------------------------------

        #region DateTime Properties

        public DateTime? DateFrom
        {
            // No backing field: the value lives only on Filter, so replacing Filter changes what
            // this returns without raising a notification.
            get { return  Filter.DateFrom; }
            set
            {
                // Compares nullable dates by value, so setting the same date again leaves Filter
                // untouched and raises nothing.
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        #endregion
        //------------------------------------------------------------

        #region Description Properties

        public string Description
        {
            // The text is matched in the way DescriptionFilterType selects, one of the entries in
            // DescriptionFilterList.
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        public string Code
        {
            get { return Filter.Code; }
            set
            {
                if (Filter.Code != value)
                {
                    Filter.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public string ProductCode
        {
            get { return Filter.ProductCode; }
            set
            {
                if (Filter.ProductCode != value)
                {
                    Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get { return Filter.GS1Code; }
            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
                }
            }
        }

        public string BatchRef
        {
            get { return Filter.BatchRef; }
            set
            {
                if (Filter.BatchRef != value)
                {
                    Filter.BatchRef = value;
                    RaisePropertyChanged(() => BatchRef);
                }
            }
        }

        /// <summary>
        /// Chosen from the ItemTypeList entries; like the other plain fields it is stored only on
        /// Filter.
        /// </summary>
        public Guid? ItemTypeId
        {
            get { return Filter.ItemTypeId; }
            set
            {
                if (Filter.ItemTypeId != value)
                {
                    Filter.ItemTypeId = value;
                    RaisePropertyChanged(() => ItemTypeId);
                }
            }
        }

        /// <summary>
        /// InitViewData fills the backing field directly the first time, so that fill raises no
        /// change notification; only later assignments through this setter do.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        /// <summary>
        /// Assigned through the property in the lookup callback, so the view is notified when the
        /// item types arrive after the view has bound.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ItemTypeList
        {
            get { return _itemTypeList; }
            set
            {
                if (_itemTypeList != value)
                {
                    _itemTypeList = value;
                    RaisePropertyChanged(() => ItemTypeList);
                }
            }
        }

        #endregion
        //------------------------------------------------------------

        //-----------------------------------------------------------------------------
        #region MultiSelect

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The same entry objects handed to the dialog come back in the confirmation, so
            // IsSelected changes made in the dialog are what the callback reads.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
            confirmation =>
            {
                // A cancelled dialog skips the update, leaving the Filter list exactly as it was
                // before the dialog opened.
                if (confirmation.Confirmed)
                {
                    // The "as" cast yields null if Content was replaced with anything other than a
                    // List of SelectedItemViewModel, and every Update method ignores a null
                    // response.
                    HandleMultiSelectResponse(confirmation.Content as List<SelectedItemViewModel>);
                }
            }
            );
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes by the value the last Show method stored; there is no default branch, so an
            // unmatched value changes nothing.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.Supplier:
                    UpdateSupplierFilter(response);
                    break;
                case MultiSelectEnum.FromSiteLocation:
                    UpdateFromSiteLocationFilter(response);
                    break;
                case MultiSelectEnum.ToSiteLocation:
                    UpdateToSiteLocationFilter(response);
                    break;
                case MultiSelectEnum.StockEvent:
                    UpdateStockEventFilter(response);
                    break;
                case MultiSelectEnum.Level1:
                    UpdateFromLevel1Filter(response);
                    break;
                case MultiSelectEnum.Level2:
                    UpdateFromLevel2Filter(response);
                    break;
                case MultiSelectEnum.Level3:
                    UpdateFromLevel3Filter(response);
                    break;
            }
        }


        private void ResetMultiSiteLists(bool fullReset)
        {
            // With no filter yet there are no lists to reset.
            if (Filter == null)
                return;

            // A full reset drops every multi-select criterion; otherwise only lists that are
            // present but empty are turned into null.
            if (fullReset)
            {
                Filter.OperatorIds = null;
                Filter.SuppliersIds = null;
                Filter.FromAreaLocationIds = null;
                Filter.ToAreaLocationIds = null;
                Filter.StockEvents = null;
                Filter.StoreLocationLevel1Ids = null;
                Filter.StoreLocationLevel2Ids = null;
                Filter.StoreLocationLevel3Ids = null;
            }
            else
            {
                // Example: the user opens the operator dialog, unticks every entry and confirms,
                // leaving OperatorIds as an empty list; this turns it into null, so an emptied
                // selection is sent the same way as one never made.
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                    Filter.OperatorIds = null;
                if (Filter.SuppliersIds != null && Filter.SuppliersIds.Count == 0)
                    Filter.SuppliersIds = null;
                if (Filter.FromAreaLocationIds != null && Filter.FromAreaLocationIds.Count == 0)
                    Filter.FromAreaLocationIds = null;
                if (Filter.ToAreaLocationIds != null && Filter.ToAreaLocationIds.Count == 0)
                    Filter.ToAreaLocationIds = null;
                if (Filter.StockEvents != null && Filter.StockEvents.Count == 0)
                    Filter.StockEvents = null;
                if (Filter.StoreLocationLevel1Ids != null && Filter.StoreLocationLevel1Ids.Count == 0)
                    Filter.StoreLocationLevel1Ids = null;
                if (Filter.StoreLocationLevel2Ids != null && Filter.StoreLocationLevel2Ids.Count == 0)
                    Filter.StoreLocationLevel2Ids = null;
                if (Filter.StoreLocationLevel3Ids != null && Filter.StoreLocationLevel3Ids.Count == 0)
                    Filter.StoreLocationLevel3Ids = null;
            }
        }


        //------------------------------------------------------------------
        #region Master Data
        
        private bool ShowOperatorEnabled()
        {
            // Can-execute test for the operator command: false until the operator list arrives,
            // and re-queried by the RaiseCanExecuteChanged call in the operator callback.
            return (_operatorList != null);
        }

        private void ShowOperator()
        {
            // Recorded before the dialog opens so the confirmation callback routes the answer to
            // the operator list.
            _selectedItemEnum = MultiSelectEnum.Operator;

            var content = new List<SelectedItemViewModel>();
            // Relies on the command's can-execute check for a loaded list. Every operator is
            // offered, inactive ones included, because no IsShowInactive filtering is done here.
            foreach (var item in _operatorList)
            {
                content.Add(new SelectedItemViewModel(item));
            }

            if ((Filter != null) && (Filter.OperatorIds != null))
            {
                // Pre-ticks the operators already in the filter, so reopening the dialog shows the
                // current choice.
                foreach (var type in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Operator");
        }


        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ids still ticked. With nothing ticked the
                // result is an empty list, which stays until Search turns it into null.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                // IsOperatorSelected is computed from Filter, so it is raised by hand after every
                // write to OperatorIds.
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// True only when at least one id is chosen; an empty list counts as nothing selected.
        /// Filter must not be null when this is read.
        /// </summary>
        public bool IsOperatorSelected
        {
            get { return (Filter.OperatorIds != null) && (Filter.OperatorIds.Count > 0); }
        }

        private void ShowSupplier()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_supplierList == null)
            {
                return;
            }
            // Set only after the null check, so a click before the suppliers load leaves the
            // routing untouched.
            _selectedItemEnum = MultiSelectEnum.Supplier;

            var content = new List<SelectedItemViewModel>();
            // With IsShowInactive set, every supplier is listed; otherwise inactive ones are
            // dropped unless already chosen.
            if (IsShowInactive)
            {
                foreach (var item in _supplierList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _supplierList)
                {
                    // Example: supplier A is inactive and already in SuppliersIds, so it is listed
                    // and ticked, letting the user keep or clear it; inactive supplier B is not
                    // chosen and is hidden.
                    if (item.IsActive || ((Filter != null) && (Filter.SuppliersIds != null) && (Filter.SuppliersIds.Contains(item.Id))))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks entries that match the current filter; hidden inactive suppliers are not in
            // content, so they are never ticked.
            if ((Filter != null) && (Filter.SuppliersIds != null))
            {
                foreach (var type in content.Where(x => Filter.SuppliersIds.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Supplier");
        }


        private void UpdateSupplierFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unlike the Show method, this does not check Filter for null; a filter must exist
                // by the time a dialog is confirmed.
                Filter.SuppliersIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSupplierSelected);
            }
        }

        public bool IsSupplierSelected
        {
            get { return (Filter.SuppliersIds != null) && (Filter.SuppliersIds.Count > 0); }
        }


        //---------------------------------
        
        private void ShowFromSiteLocation()
        {
            // Follows the supplier pattern: the dialog waits for the list, then offers active
            // locations plus any inactive ones already chosen.
            if (_fromSiteLocationList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.FromSiteLocation;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _fromSiteLocationList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _fromSiteLocationList)
                {
                    // Keeps an inactive from-location in view only when it is already part of
                    // FromAreaLocationIds, so a stored choice can still be seen and removed.
                    if (item.IsActive || ((Filter != null) && (Filter.FromAreaLocationIds != null) && (Filter.FromAreaLocationIds.Contains(item.Id))))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if ((Filter != null) && (Filter.FromAreaLocationIds != null))
            {
                foreach (var type in content.Where(x => Filter.FromAreaLocationIds.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select From Site Location");
        }


        private void UpdateFromSiteLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Holds the ids still ticked; an empty list stays until Search or
                // ClearMultiSelection resets it.
                Filter.FromAreaLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsFromSiteLocationSelected);
            }
        }

        public bool IsFromSiteLocationSelected
        {
            get { return (Filter.FromAreaLocationIds != null) && (Filter.FromAreaLocationIds.Count > 0); }
        }


        //--------------------------------

        private void ShowToSiteLocation()
        {
            // Same rules as the from-location dialog, but read from and written to
            // ToAreaLocationIds.
            if (_toSiteLocationList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ToSiteLocation;

            var content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _toSiteLocationList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _toSiteLocationList)
                {
                    // Inactive to-locations stay listed only while selected, matching the supplier
                    // and from-location dialogs.
                    if (item.IsActive || ((Filter != null) && (Filter.ToAreaLocationIds != null) && (Filter.ToAreaLocationIds.Contains(item.Id))))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if ((Filter != null) && (Filter.ToAreaLocationIds != null))
            {
                foreach (var type in content.Where(x => Filter.ToAreaLocationIds.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select To Site Location");
        }


        private void UpdateToSiteLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The answer replaces ToAreaLocationIds as a whole; FromAreaLocationIds is
                // untouched even though both lists hold the same locations.
                Filter.ToAreaLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsToSiteLocationSelected);
            }
        }

        public bool IsToSiteLocationSelected
        {
            get { return (Filter.ToAreaLocationIds != null) && (Filter.ToAreaLocationIds.Count > 0); }
        }


        //--------------------------------


        private void ShowStockEvents()
        {
            // No lookup is needed: the event list is built in code on every opening, so this
            // dialog can open before InitViewData's requests finish.
            _selectedItemEnum = MultiSelectEnum.StockEvent;

            var content = new List<SelectedItemViewModel>();
            // Each entry pairs a display text with the enum member's name text. The selection code
            // parses x.Name back into StockProcessStatusEnum, so Name must hold a member name such
            // as "TransferIn", not the display text.
            content.Add(new SelectedItemViewModel("Issued", StockProcessStatusEnum.Issued.ToString(), true));
            content.Add(new SelectedItemViewModel("Issued - Expired Stock", StockProcessStatusEnum.IssuedExpiredStock.ToString(), true));
            content.Add(new SelectedItemViewModel("Quantity Changed", StockProcessStatusEnum.QuantityChange.ToString(), true));
            content.Add(new SelectedItemViewModel("Received", StockProcessStatusEnum.Received.ToString(), true));
            content.Add(new SelectedItemViewModel("Removed", StockProcessStatusEnum.Removed.ToString(), true));
            content.Add(new SelectedItemViewModel("Receive - Rejected", StockProcessStatusEnum.ReceiveRejected.ToString(), true));
            content.Add(new SelectedItemViewModel("Transferred", StockProcessStatusEnum.Transferred.ToString(), true));
            content.Add(new SelectedItemViewModel("Transfer In", StockProcessStatusEnum.TransferIn.ToString(), true));
            content.Add(new SelectedItemViewModel("Expired Stock Added To Pick List", StockProcessStatusEnum.ExpiredPickList.ToString(), true));

            if ((Filter != null) && (Filter.StockEvents != null))
            {
                // Enum.Parse throws ArgumentException if an entry's Name is not a member name, so
                // changing an entry's text here can break reopening the dialog.
                foreach (var type in content.Where(x => Filter.StockEvents.Contains((StockProcessStatusEnum)Enum.Parse(typeof(StockProcessStatusEnum), x.Name))))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Stock Events");
        }


        private void UpdateStockEventFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the enum values rather than ids, by parsing each ticked entry's Name with
                // the same rule used when ticking.
                Filter.StockEvents = response.Where(x => x.IsSelected).Select(x => (StockProcessStatusEnum)Enum.Parse(typeof(StockProcessStatusEnum), x.Name)).ToList();
                RaisePropertyChanged(() => IsStockEventSelected);
            }
        }

        /// <summary>
        /// True only when at least one stock event is chosen.
        /// </summary>
        public bool IsStockEventSelected
        {
            get { return (Filter.StockEvents != null) && (Filter.StockEvents.Count > 0); }
        }


        //--------------------------------

        private void ShowLevel1()
        {
            // The three level dialogs list every entry and ignore IsShowInactive, unlike the
            // supplier and site-location dialogs.
            if (_Level1List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level1;

            var content = new List<SelectedItemViewModel>();
            // Each LookupHeaderDTO is wrapped and matched to the filter by its Id.
            foreach (var item in _Level1List)
            {
                content.Add(new SelectedItemViewModel(item));
            }

            if ((Filter != null) && (Filter.StoreLocationLevel1Ids != null))
            {
                foreach (var type in content.Where(x => Filter.StoreLocationLevel1Ids.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 1");
        }


        private void UpdateFromLevel1Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticked level-1 ids replace the stored list; the other two levels are not
                // touched.
                Filter.StoreLocationLevel1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel1Selected);
            }
        }

        public bool IsLevel1Selected
        {
            get { return (Filter.StoreLocationLevel1Ids != null) && (Filter.StoreLocationLevel1Ids.Count > 0); }
        }

        //--------------------------------

        private void ShowLevel2()
        {
            // Waits for the level-2 list like level 1 does; until then the click does nothing.
            if (_Level2List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level2;

            var content = new List<SelectedItemViewModel>();
            foreach (var item in _Level2List)
            {
                content.Add(new SelectedItemViewModel(item));
            }

            if ((Filter != null) && (Filter.StoreLocationLevel2Ids != null))
            {
                foreach (var type in content.Where(x => Filter.StoreLocationLevel2Ids.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 2");
        }


        private void UpdateFromLevel2Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.StoreLocationLevel2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel2Selected);
            }
        }

        public bool IsLevel2Selected
        {
            get { return (Filter.StoreLocationLevel2Ids != null) && (Filter.StoreLocationLevel2Ids.Count > 0); }
        }

        //--------------------------------

        private void ShowLevel3()
        {
            // Waits for the level-3 list; until then the click does nothing.
            if (_Level3List == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Level3;

            var content = new List<SelectedItemViewModel>();
            foreach (var item in _Level3List)
            {
                content.Add(new SelectedItemViewModel(item));
            }

            if ((Filter != null) && (Filter.StoreLocationLevel3Ids != null))
            {
                foreach (var type in content.Where(x => Filter.StoreLocationLevel3Ids.Contains(x.Id)))
                {
                    type.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Level 3");
        }

        private void UpdateFromLevel3Filter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticked level-3 ids replace the stored list; the other levels keep their own
                // choices.
                Filter.StoreLocationLevel3Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLevel3Selected);
            }
        }

        public bool IsLevel3Selected
        {
            get { return (Filter.StoreLocationLevel3Ids != null) && (Filter.StoreLocationLevel3Ids.Count > 0); }
        }

        #endregion

        #endregion
        //----------------------------------------------------------------

        protected override void InitViewData()
        {
            // The base runs first; the lines after it read Filter.TimeFrom and Filter.TimeTo and
            // need that state in place.
            base.InitViewData();

            //Set
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            // The stored TimeSpan values are turned back into picker DateTimes through the
            // callbacks, so TimeFrom and TimeTo go through their setters and Filter is updated to
            // match.
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // Labels are cleared on each initialisation so labels from an earlier call don't stay
            // on screen while the new ones load.
            _level1Label = string.Empty;
            _level2Label = string.Empty;
            _level3Label = string.Empty;
            
            //master data

            if (_descriptionFilterList == null)
            {
                // Built only when still null, so later calls keep the same collection and the
                // view's binding to it.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            //get the list of operators
            _dataService.GetAllStockHistoryOperators(
                delegate (IList<ForeignKeyItem> list)
                {
                    // Sorted by Description into a new list; RaiseCanExecuteChanged then lets the
                    // operator button re-query ShowOperatorEnabled and become clickable.
                    _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    _selectOperatorCommand.RaiseCanExecuteChanged();
                },
                true);

            //get list of suppliers
            _dataService.GetAllStockSupplier(
                delegate(IList<StockSupplierHeaderDTO> list)
                {
                    // Copied into a List before CreateSupplierList turns it into ForeignKeyItem
                    // entries sorted by Description.
                    var suppliers = new List<StockSupplierHeaderDTO>(list);
                    CreateSupplierList(suppliers);
                }
            );

            //from site locations

            _dataService.GetAllStockAreaLocations(
                delegate(IList<StockAreaLocationHeaderDTO> list)
                {
                    // One reply feeds both the from-location and to-location lists through
                    // CreateStockSiteLocations.
                    var siteLocations = new List<StockAreaLocationHeaderDTO>(list);
                    CreateStockSiteLocations(siteLocations);
                }
                , true
            );


            //get item types
            DataService.DispatchRequest<GetStockModuleItemTypeLookupListRequest, LookupListResponse>(new GetStockModuleItemTypeLookupListRequest(),
                delegate (LookupListResponse response)
                {
                    // The reply's entities become the bound item-type list; the setter raises the
                    // notification the view needs.
                    ItemTypeList = new ObservableCollection<LookupHeaderDTO>(response.Entities);
                });


            _dataService.GetAllStoreLocationsLevel1(
                delegate(IList<LookupHeaderDTO> list)
                {
                    // Stored without a notification; ShowLevel1 simply reads the field the next
                    // time its command runs.
                    _Level1List = new ObservableCollection<LookupHeaderDTO>(list);
                });

            _dataService.GetAllStoreLocationsLevel2(
                delegate(IList<LookupHeaderDTO> list)
                {
                    _Level2List = new ObservableCollection<LookupHeaderDTO>(list);
                });

            _dataService.GetAllStoreLocationsLevel3(
                delegate(IList<LookupHeaderDTO> list)
                {
                    _Level3List = new ObservableCollection<LookupHeaderDTO>(list);
                });

            // Multi-site sessions, and sessions with no stock area location, get the fixed Room,
            // Rack and Shelf labels at once; a single-site session with a location asks for that
            // location and uses its own three labels.
            if (AuthorizationService.IsMultiSite || !AuthorizationService.StockAreaLocationId.HasValue)
            {
                _level1Label = "Room";
                _level2Label = "Rack";
                _level3Label = "Shelf";

                RefreshStoreLocationLabels();
            }
            else
            {
                //Set labels
                DataService.DispatchRequest<GetStockAreaLocationRequest, StockAreaLocationResponse>(new GetStockAreaLocationRequest { EntityId = AuthorizationService.StockAreaLocationId.Value },
                    delegate(StockAreaLocationResponse response)
                    {
                        // If the location is not found, the labels stay empty and the buttons read
                        // "Select " until another initialisation.
                        if (response.Entity != null)
                        {
                            _level1Label = response.Entity.Level1Label;
                            _level2Label = response.Entity.Level2Label;
                            _level3Label = response.Entity.Level3Label;

                            RefreshStoreLocationLabels();
                        }
                    });
            }
        }


        /// <summary>
        /// The label properties are read-only and derived from fields, so both the button captions
        /// and the plain labels are raised by hand.
        /// </summary>
        private void RefreshStoreLocationLabels()
        {
            RaisePropertyChanged(() => Level1ButtonLabel);
            RaisePropertyChanged(() => Level2ButtonLabel);
            RaisePropertyChanged(() => Level3ButtonLabel);

            RaisePropertyChanged(() => Level1Label);
            RaisePropertyChanged(() => Level2Label);
            RaisePropertyChanged(() => Level3Label);
        }

        /// <summary>
        /// Both lists are rebuilt from the same reply, sorted by LocationName, with a separate
        /// ForeignKeyItem object per list for each location.
        /// </summary>
        private void CreateStockSiteLocations(List<StockAreaLocationHeaderDTO> siteLocationList)
        {
            _fromSiteLocationList = new List<ForeignKeyItem>();
            _toSiteLocationList = new List<ForeignKeyItem>();

            foreach (var loc in siteLocationList.OrderBy(x => x.LocationName))
            {
                _fromSiteLocationList.Add(new ForeignKeyItem { Id = loc.Id, Description = loc.LocationName, IsActive = loc.IsActive });
                _toSiteLocationList.Add(new ForeignKeyItem { Id = loc.Id, Description = loc.LocationName, IsActive = loc.IsActive });
            }
        }

        private void CreateSupplierList(List<StockSupplierHeaderDTO> supplierList)
        {
            // Sorts suppliers by Description and keeps each one's active flag, which ShowSupplier
            // uses to hide inactive entries.
            _supplierList = supplierList.OrderBy(x => x.Description).Select(s => new ForeignKeyItem { Id = s.Id, Description = s.Description, IsActive = s.IsActive }).ToList();
        }


        protected override void Search()
        {
            // Passing false keeps every real selection and only nulls the lists the user emptied,
            // before the base class runs the search.
            ResetMultiSiteLists(false);

            base.Search();
        }


        protected override void CreateDefaultFilter(Action<ReportStockModuleHistoryFilterDTO> callback)
        {
            // The base class creates the new filter and hands it to this delegate, which clears
            // the time pickers and sets the start date before passing the filter on to the
            // caller's callback.
            base.CreateDefaultFilter(delegate(ReportStockModuleHistoryFilterDTO filter)
            {
                TimeFrom = null;
                TimeTo = null;

                // A new default filter starts its date range at the start of today. The
                // time-of-day pickers are cleared so they don't carry over values from the
                // previous filter.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Uses Filter as it stands when base.CreateDefaultFilter returns. Example: a user tied
            // to a stock area location with no from-location chosen gets that location
            // preselected, and the indicator refreshes.
            if (AuthorizationService.StockAreaLocationId.HasValue)
            {
                if (Filter.FromAreaLocationIds == null || Filter.FromAreaLocationIds.Count() == 0)
                {
                    Filter.FromAreaLocationIds = new List<Guid>();
                    Filter.FromAreaLocationIds.Add(AuthorizationService.StockAreaLocationId.Value);

                    RaisePropertyChanged(() => IsFromSiteLocationSelected);
                }
            }
            // Called after the defaults above have been applied to Filter.
            ResetSavedFilter();
        }


        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Tells the base class which report filter this is.
            return ReportFilterNameEnum.HistoryReportFilter;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            //In the case some other report uses these date fields null them
            Filter.DateFrom = null;
            // Only the Filter's own date fields are cleared here, with no property notification,
            // so the saved settings carry no date range.
            Filter.DateTo = null;

            // The base save runs after the dates are cleared, so the stored settings never include
            // them.
            base.AmendFilterSettingsBeforeSave();
        }


        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Stashes the current date range in the time backing fields, writing them directly so
            // no setter converts them into Filter.TimeFrom or Filter.TimeTo before the load
            // replaces the filter's values.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The stashed date range is restored first, because the TimeFrom and TimeTo
            // assignments below overwrite the same two fields.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            //update time of day
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            // The loaded filter keeps times of day as ticks; they are turned into TimeSpans on
            // Filter, then into DateTimes for the pickers.
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Going through the setter raises the change for the view and writes the converted
            // time back to Filter.TimeFrom.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // The base class runs only after the dates and times have been restored.
            base.UpdateFilterSettingsAfterLoad();
        }


        protected override void ClearMultiSelection(string fieldId)
        {
            // Field ids come from the view; an id that matches no case clears nothing. The
            // "SupplierIds" key clears the Filter list spelt SuppliersIds.
            switch (fieldId)
            {
                case "OperatorIds":
                    // Unlike an emptied selection, clearing sets the list straight to null and
                    // refreshes the matching indicator at once.
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                case "SupplierIds":
                    Filter.SuppliersIds = null;
                    RaisePropertyChanged(() => IsSupplierSelected);
                    break;
                case "FromSiteLocationIds":
                    Filter.FromAreaLocationIds = null;
                    RaisePropertyChanged(() => IsFromSiteLocationSelected);
                    break;
                case "ToSiteLocationIds":
                    Filter.ToAreaLocationIds = null;
                    RaisePropertyChanged(() => IsToSiteLocationSelected);
                    break;
                case "StockEvents":
                    Filter.StockEvents = null;
                    RaisePropertyChanged(() => IsStockEventSelected);
                    break;
                case "Level1":
                    Filter.StoreLocationLevel1Ids = null;
                    RaisePropertyChanged(() => IsLevel1Selected);
                    break;
                case "Level2":
                    Filter.StoreLocationLevel2Ids = null;
                    RaisePropertyChanged(() => IsLevel2Selected);
                    break;
                case "Level3":
                    Filter.StoreLocationLevel3Ids = null;
                    RaisePropertyChanged(() => IsLevel3Selected);
                    break;
            }
        }
    }
}
