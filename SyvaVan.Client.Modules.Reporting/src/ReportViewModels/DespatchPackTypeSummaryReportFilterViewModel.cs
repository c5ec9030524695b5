/*
 * Builds the filter screen for the despatch pack-type summary report. It binds date, time and
 * time-mode fields onto the Filter object from the base class and offers three multi-select
 * dialogs, for item types, processing sites and transfer points. InitViewData loads the lookup
 * lists through callbacks. Each Show method builds a pre-ticked list, records which dialog is open
 * and raises one shared interaction request, whose callback writes the confirmed ids back into the
 * matching filter list. When a filter is saved its dates are dropped and its times are stored as
 * ticks; loading reverses this and keeps the dates already on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IDespatchPackTypeSummaryReportFilterViewModel))]
    public sealed class DespatchPackTypeSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchPackTypeSummaryFilterDTO>, IDespatchPackTypeSummaryReportFilterViewModel
    {
        /// <summary>
        /// Used only in InitViewData to fetch the three lookup lists.
        /// </summary>
        private  readonly ILookupsDataService _dataService;
      
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectProcessingSiteCommand;
		private DelegateCommand _selectTransferPointCommand;

        /// <summary>
        /// Records which dialog the shared request is serving. It is set just before each Raise and
        /// read when the response comes back, so only one dialog can be in progress at a time.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// One request serves all three dialogs; the view shows the Confirmation's Content as the
        /// selectable list.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// These three lists stay null until their data-service callbacks run, and each Show method
        /// returns early while its list is null.
        /// </summary>
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// Built once, on the first InitViewData, with the three wash-summary options.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Backing values for the time pickers. The filter itself receives a TimeSpan made by
        /// ConvertDateToTimeSpan. During a saved-filter load these two fields briefly hold the
        /// current DateFrom and DateTo instead.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        private enum MultiSelectEnum
        {
            ItemType,
            ProcessingSite,
            TransferPoint
        }

        /// <summary>
        /// MEF supplies the lookups service; each command is bound to the Show method of its
        /// dialog.
        /// </summary>
        [ImportingConstructor]
        public DespatchPackTypeSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
			_selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public System.Windows.Input.ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public System.Windows.Input.ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

	    public System.Windows.Input.ICommand SelectTransferPointCommand
	    {
	        get { return _selectTransferPointCommand; }
	    }
        #endregion Commands

        public String Title
        {
            get { return "Despatch Item Type Summary Report Filter"; }
        }

        /// <summary>
        /// Passes straight through to the filter and raises a notification only when the value
        /// really changes.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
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

        /// <summary>
        /// Keeps the DateTime the picker bound to but writes the converted TimeSpan into the
        /// filter, so the two always change together.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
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
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }


        /// <summary>
        /// Only this flag is written. Both notifications are raised so that a view bound to the
        /// pair re-reads them together; UpdateFilterSettingsAfterLoad restores a consistent pair if
        /// both flags end up equal.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return  Filter.IsTimeLinkedToDate; }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate =  value; 
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {
            // HandleMultiSelectResponse receives this same Confirmation back, with Confirmed set
            // by the dialog.
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, HandleMultiSelectResponse);
        }

        private void HandleMultiSelectResponse(Confirmation confirmation)
        {
            // A cancelled dialog leaves the filter unchanged.
            if (confirmation.Confirmed)
            {
                // The cast relies on Content still being the list passed to ShowMultiSelect; its
                // items carry the user's ticks.
                var selections = (List <SelectedItemViewModel>)confirmation.Content;
                HandleMultiSelectResponse(selections);
            }
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes the response by the dialog recorded in _selectedItemEnum; any other value is
            // ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
            }
        }


        /// <summary>
        /// With reset true, it restores the defaults: item types and transfer points become null
        /// and processing sites hold only the user's default site. With reset false, it turns empty
        /// lists into null. For example, confirming the item-type dialog with nothing ticked stores
        /// an empty list, and this step makes it null before a search. Nothing happens if Filter is
        /// null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.ItemTypeIds = null;

                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.TransferPointIds = null;
                return;
            }

            if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
            {
                Filter.ItemTypeIds = null;
            }

            if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
            {
                Filter.ProcessingSiteIds = null;
            }

            if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
            {
                Filter.TransferPointIds = null;
            }
        }


        /// <summary>
        /// fieldId must match the filter property name exactly; other ids are ignored. Clearing
        /// sets the list to null, so the matching Is...Selected property becomes false.
        /// </summary>
        protected override void ClearMultiSelection(String fieldId)
        {
            switch (fieldId)
            {
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
            }
		}

        /// <summary>
        /// Inactive item types are hidden unless IsShowInactive is set, but an inactive type that
        /// is already selected is still listed so it can be seen and deselected. Entries already in
        /// the filter are pre-ticked. No dialog opens until InitViewData has loaded _itemTypeList.
        /// </summary>
        private void ShowItemType()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_itemTypeList == null)
            {
                return;
            }
            // Set before the dialog is raised so the response is routed to UpdateItemTypeFilter.
            _selectedItemEnum = MultiSelectEnum.ItemType;
            var selectList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _itemTypeList)
                {
                    selectList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _itemTypeList)
                {
                    if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        selectList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var selectedItem in selectList.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectList, "Select Item Type");
        }

        /// <summary>
        /// Replaces the list with the ticked ids in dialog order. Ticking none stores an empty
        /// list, which Search later turns into null. A null response leaves the filter as it was.
        /// </summary>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Null and empty lists both count as not selected.
        /// </summary>
        public Boolean IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }

        /// <summary>
        /// Works like ShowItemType over processing sites. For example, if the default site from the
        /// filter is inactive and IsShowInactive is off, it is still listed and pre-ticked, so it
        /// can be removed.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var selectList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    selectList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        selectList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var selectedItem in selectList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectList, "Select Processing Site");
        }

        /// <summary>
        /// Same rules as UpdateItemTypeFilter, applied to processing sites.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public Boolean IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// Works like ShowItemType over transfer points, keeping inactive points that are already
        /// selected visible and pre-ticked.
        /// </summary>
        private void ShowTransferPoint()
        {
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var selectList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var item in _transferPointList)
                {
                    selectList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        selectList.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var selectedItem in selectList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    selectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(selectList, "Select Transfer Point");
        }

        /// <summary>
        /// Same rules as UpdateItemTypeFilter, applied to transfer points.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public Boolean IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// The base call comes first because the steps after it read Filter. The saved TimeSpans
        /// are converted back through the TimeFrom and TimeTo setters, so the pickers are notified
        /// and the filter's TimeSpan is written again from the converted value.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // The null check keeps repeated InitViewData calls from replacing a collection the
            // view may already be bound to.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList =
                    new System.Collections.ObjectModel.ObservableCollection<ReportFilterTypeEnum>
                        {
                            ReportFilterTypeEnum.ShowPartialWashSummary,
                            ReportFilterTypeEnum.ShowFullWashSummary,
                            ReportFilterTypeEnum.ShowAllWashSummary
                        };
            }

            
            // The lookup lists are filled through callbacks, so no selection dialog opens before
            // its callback runs. Processing sites and transfer points are sorted by description for
            // display, and item types keep the service order.
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List<LookupHeaderDTO>(list), true);

            _dataService.GetAllProcessingSiteLocations(list => _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);

            _dataService.GetAllTransferPoints(list => _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
        }

        /// <summary>
        /// Empty selections are turned into null before the base search runs, so a list with
        /// nothing ticked is not sent as an empty filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The default filter is finished inside the callback before being handed on. The lines
        /// after the base call write to Filter directly, so they assume Filter is already assigned
        /// when base.CreateDefaultFilter returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchPackTypeSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
               {
                   // These go through the properties so the pickers update as well.
                   TimeFrom = null;
                   TimeTo = null;
                   // Defaults to today's date with time independent of date; DateTo keeps whatever
                   // the base default set.
                   filter.DateFrom = DateTime.Today;
                   filter.IsTimeIndependentFromDate = true;
                   filter.IsTimeLinkedToDate = false;

                   callback(filter);
               });

            #region Default settings for ProcessingSites

            // Starts the processing-site filter with only the user's default site ticked.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Both flags are announced because the callback set them on the DTO directly,
            // bypassing the notifying setters.
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged(() => IsTimeLinkedToDate);

            #endregion Default settings for ProcessingSites        

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchPackTypeSummaryRptFilter;
        }

        /// <summary>
        /// A saved filter keeps no fixed dates. The TimeSpans are stored as tick counts, which
        /// UpdateFilterSettingsAfterLoad turns back into TimeSpans. This clears the dates on the
        /// live Filter object itself.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }


        /// <summary>
        /// The base load replaces the filter, so the current dates are stashed in the time backing
        /// fields first; saved filters carry no dates of their own.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters here. The stashed dates must be restored before the TimeFrom and TimeTo
        /// setters overwrite those same fields with the loaded times.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // When both flags are equal, whether both true or both false, the filter falls back to
            // time independent of date, so exactly one mode is set.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
