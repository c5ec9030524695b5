/*
 * Edits an OffsiteReceivedFilterDTO search filter through bindable properties and three
 * multi-select pickers, for specialities, item types and priorities. The scalar properties read
 * and write Filter fields directly. Each picker command records which picker is open in
 * _selectedItemEnum, builds SelectedItemViewModel entries with the current filter values
 * preselected, and raises SelectedItemRequest. A confirmed response goes back through that field
 * to the matching Update method, which replaces the filter list. InitViewData must run before the
 * pickers are used, because it fills the priority, sort-order and lookup lists. Search turns empty
 * selection lists into null before it hands off to the base search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Exported through MEF under ITransferFilterViewModel, so the container builds it with the
    /// importing constructor below.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Export(typeof(ITransferFilterViewModel))]
    public class TransferFilterViewModel : EditFilterSearchViewModel<OffsiteReceivedFilterDTO>, ITransferFilterViewModel
    {
        /// <summary>
        /// Source of the speciality and item type lookups; it is used only in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectSpecialityCommand;
        private readonly DelegateCommand _suppressScanAutoEnter;
        private DelegateCommand _selectPriorityCommand;
        private DelegateCommand _selectItemTypeCommand;
        /// <summary>
        /// Remembers which picker was opened last. HandleMultiSelectResponse reads it to choose
        /// which filter list a confirmed response replaces, so only one picker may be outstanding
        /// at a time.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// The speciality and item type sources stay null until the data service callbacks in
        /// InitViewData assign them; the priority list is also built there.
        /// </summary>
        private IEnumerable<LookupHeaderDTO> _specialityList;
        private IList<PackPriorityEnum> _priorityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private ObservableCollection<GridDisplayOrderOption> _gridDisplaySortOrderList;

        [ImportingConstructor]
        public TransferFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectPriorityCommand = new DelegateCommand(ShowPriority);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            // SuppressScanAutoEnter executes DoNothing, so invoking it has no effect.
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public string Title => "Transfer Filter";

        public ICommand SelectSpecialityCommand => _selectSpecialityCommand;

        public ICommand SelectItemTypeCommand => _selectItemTypeCommand;

        public ICommand SuppressScanAutoEnter => _suppressScanAutoEnter;

        public ICommand SelectPriorityCommand => _selectPriorityCommand;

        /// <summary>
        /// The filter-backed properties below share one pattern. The getter reads the Filter field,
        /// and the setter writes it and raises PropertyChanged only when the value differs, so
        /// assigning the same value again sends no notification.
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

        public DateTime? LastScannedDateFrom
        {
            get { return Filter.LastScannedDateFrom; }
            set
            {
                if (Filter.LastScannedDateFrom != value)
                {
                    Filter.LastScannedDateFrom = value;
                    RaisePropertyChanged(() => LastScannedDateFrom);
                }
            }
        }

        public DateTime? LastScannedDateTo
        {
            get { return Filter.LastScannedDateTo; }
            set
            {
                if (Filter.LastScannedDateTo != value)
                {
                    Filter.LastScannedDateTo = value;
                    RaisePropertyChanged(() => LastScannedDateTo);
                }
            }
        }

        public DisplayOrderEnum GridDisplaySortOrder
        {
            get { return Filter.GridDisplaySortOrder; }
            set
            {
                if (Filter.GridDisplaySortOrder != value)
                {
                    Filter.GridDisplaySortOrder = value;
                    RaisePropertyChanged(() => GridDisplaySortOrder);
                }
            }
        }

        /// <summary>
        /// Exposed as MaximumRecordsPerPage but stored in Filter.PageSize; CreateDefaultFilter
        /// seeds it with the MinimumRecordsPerPage system setting.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        /// <summary>
        /// Options for the sort-order dropdown. InitViewData fills the backing field directly,
        /// which skips this setter's notification.
        /// </summary>
        public ObservableCollection<GridDisplayOrderOption> GridDisplaySortOrderList
        {
            get { return _gridDisplaySortOrderList; }
            set
            {
                if (_gridDisplaySortOrderList != value)
                {
                    _gridDisplaySortOrderList = value;
                    RaisePropertyChanged(() => GridDisplaySortOrderList);
                }
            }
        }

        private void DoNothing()
        {
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// Passes the entry list as the Content of a Confirmation. The callback acts only when
        /// Confirmed is true, and it casts Content back to List&lt;SelectedItemViewModel&gt;, so
        /// the handler of the request must leave a list of that type there. A cancelled dialog
        /// leaves the filter unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed) HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                });
        }

        /// <summary>
        /// Routes by _selectedItemEnum, which the Show method set before it raised the request.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;

                case MultiSelectEnum.Priority:
                    UpdatePriorityFilter(response);
                    break;

                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset, all three multi-select lists are set to null. Otherwise only lists that
        /// exist but are empty become null, so an empty selection is sent the same way as no
        /// selection. For example, SpecialityIds of [] becomes null, while [4, 7] is kept. Returns
        /// at once if Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.SpecialityIds = null;
                Filter.PriorityList = null;
                Filter.PackItemTypeIds = null;
            }
            else
            {
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                if (Filter.PriorityList != null && Filter.PriorityList.Count == 0)
                {
                    Filter.PriorityList = null;
                }

                if (Filter.PackItemTypeIds != null && !Filter.PackItemTypeIds.Any())
                {
                    Filter.PackItemTypeIds = null;
                }
            }
        }

        #region SpecialityIds

        private enum MultiSelectEnum
        {
            Speciality,
            Priority,
            ItemType
        }

        /// <summary>
        /// The enum is set before the null check. If the specialities have not loaded yet, the
        /// method returns without showing anything.
        /// </summary>
        private void ShowSpeciality()
        {
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> contentList = new List<SelectedItemViewModel>();
            if (_specialityList == null)
            {
                return;
            }

            foreach (LookupHeaderDTO item in _specialityList)
            {
                contentList.Add(new SelectedItemViewModel(item));
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                // Preselects the entries whose Id appears in the current filter; stored ids that
                // are missing from the lookup list match no entry.
                foreach (SelectedItemViewModel itemSelected in contentList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    itemSelected.IsSelected = true;
                }
            }

            ShowMultiSelect(contentList, "Select Speciality");
        }

        /// <summary>
        /// A non-null response replaces the list with the Ids of the selected entries, even when
        /// none are selected; Search later turns that empty list into null. IsSpecialitySelected is
        /// notified here because it is computed from the list and has no setter.
        /// </summary>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion SpecialityIds

        #region PackItemTypeIds

        /// <summary>
        /// Follows the same steps as ShowSpeciality over the combined item type lookup and feeds
        /// Filter.PackItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> contentList = new List<SelectedItemViewModel>();
            if (_itemTypeList == null)
            {
                return;
            }

            foreach (LookupHeaderDTO item in _itemTypeList)
            {
                contentList.Add(new SelectedItemViewModel(item));
            }

            if (Filter != null && Filter.PackItemTypeIds != null)
            {
                foreach (SelectedItemViewModel itemSelected in contentList.Where(x => Filter.PackItemTypeIds.Contains(x.Id)))
                {
                    itemSelected.IsSelected = true;
                }
            }

            ShowMultiSelect(contentList, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.PackItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Any(); }
        }

        #endregion PackItemTypeIds

        #region Priority

        /// <summary>
        /// This picker has no null check: _priorityList must already have been built by
        /// InitViewData. Each enum value becomes an entry whose name is its ToString text; for
        /// example, Urgent gives "Urgent".
        /// </summary>
        private void ShowPriority()
        {
            _selectedItemEnum = MultiSelectEnum.Priority;
            List<SelectedItemViewModel> contentList = new List<SelectedItemViewModel>();
            foreach (PackPriorityEnum item in _priorityList)
            {
                contentList.Add(new SelectedItemViewModel(item.ToString(), item.ToString(), true));
            }

            if (Filter != null && Filter.PriorityList != null)
            {
                foreach (PackPriorityEnum itemSelected in Filter.PriorityList)
                {
                    // Stored priorities are matched to entries by that same name text.
                    contentList.FirstOrDefault(x => x.Name == itemSelected.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(contentList, "Select Priority");
        }

        private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Builds a fresh list instead of editing the old one. Each selected entry's Name
                // is parsed back to the enum, so "Emergency" becomes PackPriorityEnum.Emergency.
                // This round trip depends on Name holding the ToString text set in ShowPriority.
                Filter.PriorityList = new List<PackPriorityEnum>();
                foreach (var item in response.Where(x => x.IsSelected))
                {
                    Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
                }

                RaisePropertyChanged(() => IsPrioritySelected);
            }
        }

        public bool IsPrioritySelected
        {
            get { return Filter.PriorityList != null && Filter.PriorityList.Count > 0; }
        }

        #endregion Priority

        /// <summary>
        /// Calls the base first, then builds the fixed priority and sort-order lists only while
        /// they are still null, so repeated calls keep the existing instances. Both lookups are
        /// requested on every call, and each callback replaces its field with a new collection
        /// built from the returned items.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            if (_priorityList == null)
            {
                _priorityList = new List<PackPriorityEnum>
                {
                    PackPriorityEnum.Regular,
                    PackPriorityEnum.Urgent,
                    PackPriorityEnum.Emergency
                };
            }

            if (_gridDisplaySortOrderList == null)
            {
                _gridDisplaySortOrderList = new ObservableCollection<GridDisplayOrderOption>
                {
                    new GridDisplayOrderOption{ Description = "Description (default)", DisplayOrder = DisplayOrderEnum.Description },
                    new GridDisplayOrderOption{ Description = "Code", DisplayOrder = DisplayOrderEnum.Code },
                    new GridDisplayOrderOption{ Description = "User Code", DisplayOrder = DisplayOrderEnum.UserCode },
                    new GridDisplayOrderOption{ Description = "Last Scan Date - Newest First", DisplayOrder = DisplayOrderEnum.LastScannedNewestFirst },
                    new GridDisplayOrderOption{ Description = "Last Scan Date - Oldest First", DisplayOrder = DisplayOrderEnum.LastScannedOldestFirst },
                    new GridDisplayOrderOption{ Description = "Expiry Date - Newest First", DisplayOrder = DisplayOrderEnum.ExpiryDateNewestFirst },
                    new GridDisplayOrderOption{ Description = "Expiry Date - Oldest First", DisplayOrder = DisplayOrderEnum.ExpiryDateOldestFirst },
                };
            }

            _dataService.GetAllPackSpecialities(list =>
                {
                    _specialityList = new ObservableCollection<LookupHeaderDTO>(list);
                }, false);

            _dataService.GetAllCombinedPackItemTypes(list =>
                    {
                        _itemTypeList = new List<LookupHeaderDTO>(list);
                    }, true);
        }

        protected override void Search()
        {
            // Empty multi-select lists are set to null before the base search runs, so the filter
            // never carries an empty list for these three.
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override int MinimumRecordsPerPage
        {
            // Read from the system settings on every access and not cached here.
            get { return SettingService.GetSystemSetting<int>(SystemSettingEnum.MinimumRecordsPerPage); }
        }

        /// <summary>
        /// Wraps the caller's callback, so each default filter gets its page size set to the
        /// minimum records setting and its sort order set to Description before the caller sees it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<OffsiteReceivedFilterDTO> callback)
        {
             base.CreateDefaultFilter(filter =>
             {
                 filter.PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.MinimumRecordsPerPage);
                 filter.GridDisplaySortOrder = DisplayOrderEnum.Description;
                 callback(filter);
             });

            // Runs after base.CreateDefaultFilter returns, and stores a Clone of whatever Filter
            // holds at that point as OriginalFilter.
            OriginalFilter = (OffsiteReceivedFilterDTO)Filter.Clone();
        }

        protected override bool IsSkipFilterChangeCheck(string filterPropertyName)
        {
            // Sort order changes are left out of the base filter change check, and the name must
            // match the property name exactly. All other names fall through to the base rule.
            if (filterPropertyName == "GridDisplaySortOrder")
            {
                return true;
            }

            return base.IsSkipFilterChangeCheck(filterPropertyName);
        }
    }
}
