/*
 * Backs the filter screen of the IAP packing item history report by binding its fields to a
 * ReportIAPPackingFilterDTO held in the inherited Filter. Six multi-select lists (transfer points,
 * specialities, categories, processing sites, operators and item types) follow one pattern.
 * InitViewData fills a lookup list from ILookupsDataService callbacks. A command's Show method
 * builds checkbox items, records which list is open in _selectedItemEnum and raises the
 * Confirmation request. On OK, HandleMultiSelectResponse sends the ticked ids to the matching
 * Update method. Date and time fields go through a TimeSpan and ticks conversion around saving and
 * loading the filter settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// IAP Packing Report Filter view model
    /// </summary>
    [Export(typeof(IIAPPackingReportFilterViewModel))]
    public sealed class IAPPackingReportFilterViewModel : ReportFilterSearchViewModel<ReportIAPPackingFilterDTO>, IIAPPackingReportFilterViewModel
    {
        #region Members

        /// <summary>
        /// Source of every lookup list. Each call takes a callback that stores its result in one of
        /// the list fields.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Values shown in the time pickers, while Filter holds the TimeSpan form. During a
        /// settings load these two fields also briefly hold the filter's dates.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructor

        /// <summary>
        /// Built by MEF through the exported IIAPPackingReportFilterViewModel contract. Each
        /// command only opens the dialog for its own list.
        /// </summary>
        [ImportingConstructor]
        public IAPPackingReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // The only command with a can-execute check. It stays disabled until the operator load
            // callback in InitViewData raises CanExecuteChanged.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            // One request is shared by all six dialogs. The callback chooses the target list from
            // _selectedItemEnum, not from the request.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        // transfer point commands
        private DelegateCommand _selectTransferPointCommand;
        /// <summary>
        /// Bound by the view to open the transfer point dialog. The other Select...Command
        /// properties below do the same for their own lists.
        /// </summary>
        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }

        // speciality commands
        private DelegateCommand _selectSpecialityCommand;
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }

        //category command
        private DelegateCommand _selectCategoryCommand;
        public ICommand SelectCategoryCommand { get { return _selectCategoryCommand; } }

        // processing sites
        private DelegateCommand _selectProcessingSiteCommand;
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

        //operator command
        private DelegateCommand _selectOperatorCommand;
        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }

        // item types
        private DelegateCommand _selectItemTypeCommand;
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }

        #endregion

        #region Multi Select

        // multi select lists
        private enum MultiSelectEnum
        {
            /// <summary>
            /// Each member tags one multi-select dialog. HandleMultiSelectResponse maps it back to
            /// the Update method that writes that list's ids into Filter.
            /// </summary>
            TransferPoint,
            Speciality,
            Category,
            ProcessingSite,
            Operator,
            ItemType
        }
        /// <summary>
        /// Set by each Show method just before the dialog opens. It is read again only when the
        /// confirmation callback runs, so it always names the last dialog opened.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Lookup sources for the dialogs, null until their data service callback runs. Transfer
        /// points, processing sites and operators are stored sorted by Description, while the
        /// header lists keep the order they arrive in.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList; 
        private IList<LookupHeaderDTO> _categoryList; 
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<LookupHeaderDTO> _itemTypeList;
        //description filter
        private ObservableCollection<ReportFilterTypeEnum>  _descriptionFilterList;

        /// <summary>
        /// Multi select interaction request 
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        /// <summary>
        /// Wraps the item list in a Confirmation and raises it. The view shows the items and hands
        /// the same Confirmation back in the callback.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    // A cancelled dialog leaves the filter exactly as it was, even if boxes were
                    // ticked.
                    if( confirmation.Confirmed )
                    {
                        // Content is cast back to the list type that was passed in. The view is
                        // expected to return the same list object, with IsSelected flags changed.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Sends the confirmed items to one Update method. An enum value with no case here would be
        /// silently ignored.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.Category:
                    UpdateCategoryFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, the multi-select filters are dropped and processing sites fall back to
        /// the user's default site. With false, each empty id list is replaced by null, so the
        /// search treats "nothing ticked" the same as "not filtered".
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            // Nothing to normalise before a filter exists.
            if (this.Filter == null)
                return;

            // ignore all multi site filtering
            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.CategoryIds = null;
                // A fresh list is built rather than cleared, so no list object is shared with an
                // earlier filter.
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add( AuthorizationService.DefaultSiteLocationId );
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null; 
                return;
            }

            // set unused filters to null
            if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                Filter.TransferPointIds = null;
            if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                Filter.SpecialityIds = null;
            if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
                Filter.CategoryIds = null;
            // With reset false, an empty processing site list also becomes null. Only the reset
            // path puts the default site back.
            if (this.Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                Filter.ProcessingSiteIds = null;
            if (this.Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                Filter.OperatorIds = null;
            if (this.Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                Filter.ItemTypeIds = null;            
        }

        /// <summary>
        /// Clear the filter multi select
        /// </summary>
        /// <param name="fieldId">field id</param> 
        protected override void ClearMultiSelection(string fieldId)
        {
            // The fieldId strings must match the filter property names exactly. An unknown id
            // changes nothing and raises no notification. Each case raises its Is...Selected flag
            // so the view can update that field's indicator.
            switch (fieldId)
            {
                case("TransferPointIds"):
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;

                case("SpecialityIds"):
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;

                case("CategoryIds"):
                    Filter.CategoryIds = null;
                    RaisePropertyChanged(() => IsCategorySelected);
                    break;

                case ("ProcessingSiteIds"):
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;

                case("OperatorIds"):
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;

                case("ItemTypeIds"):
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
            }
        }

        #endregion

        #region Transfer Points

        // show the transfer point multi select dialog
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Recorded before the items are built so the confirmation callback updates the
            // transfer point list.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            // A new item list is built on every opening, so ticks from a cancelled dialog are not
            // kept.
            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the lookup lists
                foreach (ForeignKeyItem list in _transferPointList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active lookups
                foreach (ForeignKeyItem list in _transferPointList)
                {
                    // When inactive entries are hidden, an inactive one stays listed if the filter
                    // already holds its id. For example, if ids {A, B} are selected and B is now
                    // inactive, both still appear, so B can be unticked.
                    if (list.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check anyting is there or null
            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Pre-ticks the entries already in the filter. Ids in the filter that match no
                // listed item are not shown, but they stay in the filter until the dialog is
                // confirmed.
                foreach (var item in items.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            // The title string is only the dialog caption. The list choice is made by
            // _selectedItemEnum.
            ShowMultiSelect(items, "Select Transfer Point");
        }

        // updates the transfer point filter list 
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole id list with the ticked ids. If nothing is ticked, the list
                // is empty, not null, until Search normalises it.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            // True only when at least one id is chosen, so a null list and an empty list both read
            // as not selected.
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }
        #endregion

        #region Speciality
        // show the speciality multi select dialog
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            // Speciality follows the transfer point pattern, with LookupHeaderDTO items in place
            // of ForeignKeyItem.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the lookup lists
                foreach (LookupHeaderDTO list in _specialityList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active lookups
                foreach (LookupHeaderDTO list in _specialityList)
                {
                    // Keeps already chosen specialities visible even when they are inactive and
                    // inactive entries are hidden.
                    if (list.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check any thing is there or null
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in items.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Speciality");
        }

        // updates the speciality filter list 
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // An OK with no ticks leaves an empty list here. ResetMultiSiteLists turns it into
                // null on search.
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            // Null and empty both count as no speciality chosen.
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }
        #endregion

        #region Category
        // show the category multi select dialog
        private void ShowCategory()
        {
            if (_categoryList == null)
            {
                return;
            }
            // Category follows the same pattern over the LookupHeaderDTO category list.
            _selectedItemEnum = MultiSelectEnum.Category;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the lookup lists
                foreach (LookupHeaderDTO list in _categoryList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active lookups
                foreach (LookupHeaderDTO list in _categoryList)
                {
                    // Inactive categories already in the filter stay selectable when inactive
                    // entries are hidden.
                    if (list.IsActive || (Filter != null && Filter.CategoryIds != null && Filter.CategoryIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check any thing is there or null
            if (Filter != null && Filter.CategoryIds != null)
            {
                foreach (var item in items.Where(x => Filter.CategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Category");
        }

        // updates the category filter list 
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        public bool IsCategorySelected
        {
            get { return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0; }
        }
        #endregion

        #region Processing Site
        // show the processing site multi select dialog
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            // Processing site selection starts from the user's default site, which
            // CreateDefaultFilter puts into the filter.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the processing site
                foreach (ForeignKeyItem list in _processingSiteList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active processing site
                foreach (ForeignKeyItem list in _processingSiteList)
                {
                    // Keeps a selected inactive site visible so the default or saved site can
                    // still be unticked.
                    if (list.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check any thing is there or null
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in items.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Processing Site");
        }

        // updates the processing site filter list
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Confirming with every site unticked removes site filtering entirely once Search
                // turns the empty list into null.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            // Usually true after a default filter is created, because that filter starts with the
            // user's default site.
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }
        #endregion

        #region Operator
        // the operators multi select can be shown once the operators are loaded
        private bool ShowOperatorEnabled()
        {
            // The operator list is loaded asynchronously. The command stays disabled until it
            // arrives, and the load callback raises CanExecuteChanged to enable it. The other
            // lists have no such guard, but their Show methods open no dialog until loading has
            // finished.
            return _operatorList != null;
        }

        // show the operator multi select dialog
        private void ShowOperator()
        {
            // No null check on the list here, because the command's can-execute check blocks this
            // call until the operators are loaded.
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the lookup lists
                foreach (ForeignKeyItem list in _operatorList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active lookups
                foreach (ForeignKeyItem list in _operatorList)
                {
                    // Operators already chosen stay in the dialog when they are inactive and
                    // inactive entries are hidden.
                    if (list.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check any thing is there or null
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in items.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Operator");
        }

        // updates the operator filter list 
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the operator id list with the ticked ids, possibly leaving it empty.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            // Null and empty both read as no operator chosen.
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }
        #endregion

        #region Item Type

        // show the item type multi select display
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            // Item type uses the header list from GetAllCombinedPackItemTypes, stored in the order
            // it arrives.
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
            // add lookups to list
            if (this.IsShowInactive)
            {
                // add all from the lookup lists
                foreach (var list in _itemTypeList)
                {
                    items.Add(new SelectedItemViewModel(list));
                }
            }
            else
            {
                // add only the active lookups
                foreach (var list in _itemTypeList)
                {
                    if (list.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(list.Id)))
                        items.Add(new SelectedItemViewModel(list));
                }
            }

            // need to check any thing is there or null
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                // Pre-ticks item types already in the filter among the listed entries.
                foreach (var item in items.Where(x => Filter.ItemTypeIds.Contains( x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(items, "Select Item Type");
        }

        // updates the item type filter list 
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the item type ids with the ticked ones and refreshes
                // IsItemTypeSelected.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            // Null and empty both read as no item type chosen.
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion

        #region Properties

        public string Title
        {
            get
            {
                // Fixed caption, independent of the filter contents.
                return "IAP Packing Item History Report Filter";
            }
        }

        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
            set
            {
                // Writes straight through to Filter and notifies only on a real change. Setting
                // the same date again raises nothing.
                if ( Filter.DateFrom != value )
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get
            {
                return Filter.DateTo;
            }
            set
            {
                if ( Filter.DateTo != value )
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// The setter keeps the DateTime for the picker and stores ConvertDateToTimeSpan's result
        /// in Filter.TimeFrom. Setting null therefore passes null through the converter.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set 
            { 
                // The equality check also stops the converter from running again when the picker
                // sets the same value.
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // set the transfer object
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set 
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // set the transfer object
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// The free text that the search matches according to DescriptionFilterType.
        /// </summary>
        public string Description
        {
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

        /// <summary>
        /// Chosen from DescriptionFilterList, which holds And, Or and ExactPhrase.
        /// </summary>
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

        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        public string GIAI
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// Null means no lot number filter. The pass-through setter does no range check.
        /// </summary>
        public int? LotNumber
        {
            get { return Filter.LotNumber; }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        /// <summary>
        /// Three states: null means no filter, and true or false limits the results to that
        /// IsTrackable value.
        /// </summary>
        public bool? IsTrackable
        {
            get { return Filter.IsTrackable; }
            set
              {
                  if (Filter.IsTrackable != value)
                  {
                      Filter.IsTrackable = value;
                      RaisePropertyChanged(() => IsTrackable);
                  }
              }
        }

        /// <summary>
        /// Built once in InitViewData. Assigning a new collection replaces the choices and notifies
        /// the view.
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
        #endregion

        #region Overrides

        /// <summary>
        /// Runs the base set-up first so Filter exists. It then turns the filter's stored TimeSpans
        /// into picker values, builds the description choices, and starts every lookup load. The
        /// lookups are requested on each call, and their callbacks replace the lists whenever they
        /// return, so a dialog opened earlier keeps showing the older list.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // convert values
            ConvertFilterTimeSpanToDate(this.Filter.TimeFrom, value => TimeFrom = value);
            // Goes through the TimeTo property, so the filter's TimeTo is written back from the
            // converted picker value.
            ConvertFilterTimeSpanToDate(this.Filter.TimeTo, value => TimeTo = value);

            //set filter  list
            if (_descriptionFilterList == null)
            {
                // Guarded by the null check so that repeated InitViewData calls keep the same
                // collection that the view is bound to.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.And);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Or);
                _descriptionFilterList.Add(ReportFilterTypeEnum.ExactPhrase);
            }

            // get the item types
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List<LookupHeaderDTO>(list), true);

            // get processing site locations for multi select
            _dataService.GetAllProcessingSiteLocations(
                list => _processingSiteList = new List<ForeignKeyItem>(
                         from fk in list
                         orderby fk.Description
                         select fk), true);

            // get the transfer points
            _dataService.GetAllTransferPoints( list => _transferPointList = new List<ForeignKeyItem>( from fk in list orderby fk.Description select fk), true );

            // get the speciality
            _dataService.GetAllPackSpecialities(list => _specialityList = new List<LookupHeaderDTO>(list), true);

            // get the categories
            _dataService.GetAllPackCategories(list => _categoryList = new List<LookupHeaderDTO>(list), true);

            // list of operators by status
            List<TrackedEntityStatusEnum> statusList = new List<TrackedEntityStatusEnum>();
            // Operators are limited to those recorded against tracking history with one of these
            // seven statuses.
            statusList.Add(TrackedEntityStatusEnum.Opened);
            statusList.Add(TrackedEntityStatusEnum.Closed);
            statusList.Add(TrackedEntityStatusEnum.Delivered);
            statusList.Add(TrackedEntityStatusEnum.Dispatched);
            statusList.Add(TrackedEntityStatusEnum.Returned);
            statusList.Add(TrackedEntityStatusEnum.Received);
            statusList.Add(TrackedEntityStatusEnum.Recalled);
            
            // get the operators
            _dataService.GetAllTrackingHistoryOperatorsByStatus(statusList, list =>  {
                // Sorted by Description like the other ForeignKeyItem lists.
                _operatorList = new List<ForeignKeyItem>(from fk in list orderby fk.Description select fk);
                // Enables SelectOperatorCommand now that _operatorList is set. Without this, the
                // button would stay disabled after the load.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        /// <summary>
        /// Empty id lists are turned into null before the base search runs, so an OK with nothing
        /// ticked does not filter on an empty set.
        /// </summary>
        protected override void Search()
        {
            // update the multi list box filters
            ResetMultiSiteLists(false);

            // perform the search
            base.Search();
        }

        // reset the filter to its default values
        protected override void CreateDefaultFilter(Action<ReportIAPPackingFilterDTO> callback)
        {
            // The base builds the new filter and calls this lambda with it. The lambda clears the
            // time pickers and sets the start date before passing the filter on to the caller.
            base.CreateDefaultFilter(filter =>
                                         {
                                             // default settings
                                             TimeFrom = null;
                                             TimeTo = null;
                                             // A new default filter starts from the start of today,
                                             // with times cleared.
                                             filter.DateFrom = DateTime.Today;

                                             // The caller gets the filter only after these
                                             // defaults are applied.
                                             callback(filter);
                                         });

            // site is always the user logged on site
            Filter.ProcessingSiteIds = new List<Guid>();
            // Runs after the base call returns, on whatever Filter holds at that point. It starts
            // site filtering at the user's default site.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // reset saved filter
            ResetSavedFilter();
        }

        // returns the enum value used on the saved filter settings lists.
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Key that separates this report's saved filter settings from those of other reports.
            return ReportFilterNameEnum.IAPPack;
        }

        #region TimeSpan Converter Overrides

        /// <summary>
        /// needs special processing to save the filter values
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Dates are written on Filter directly, so no change notification is raised for
            // DateFrom or DateTo. Saved settings then carry times but no dates.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            // Times are kept in the TimeFromTicks and TimeToTicks fields.
            // UpdateFilterSettingsAfterLoad turns them back into TimeSpans.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            // Changes the filter first, so the base save sees the cleared dates and the tick
            // values.
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// needs special processing to retrieve the time and date values for the filter values
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Keeps the current dates before the load, because saved settings hold none. The
            // fields are written directly, so the TimeFrom and TimeTo setters, and their
            // conversion, do not run.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            // The stash must happen before this call, because the base load is what replaces the
            // filter values.
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// needs special processing to load back the loaded date and time values
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Puts back the dates kept before the load, through the properties so the view is
            // notified.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            // Rebuilds the TimeSpans from the loaded tick values. This must come before the next
            // two lines, which read them.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Sets the picker values from the rebuilt TimeSpans. This also replaces the dates that
            // were parked in _timeFrom and _timeTo.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // The base post-load step runs only after dates and times have been restored.
            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion

        #endregion
    }
}
