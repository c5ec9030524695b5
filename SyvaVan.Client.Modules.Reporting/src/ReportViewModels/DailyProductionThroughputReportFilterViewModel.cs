/*
 * Backs the filter popup of the daily production throughput report and keeps its settings in the
 * inherited Filter object. Date, processing area and the two display flags pass straight through
 * to Filter, and each raises a change notification only when the value really changes. Processing
 * sites and positions are picked in one shared multi-select dialog, raised through a single
 * interaction request. A field records which list is open, so the one confirmation callback can
 * send the ticked items to the right filter list. Both lists come from lookup calls started in
 * InitViewData, and the saved-filter hooks keep the date out of stored settings while keeping the
 * user's current date across a load.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; the importing constructor receives the lookup
    /// service that fills both pick lists.
    /// </summary>
    [Export(typeof(IDailyProductionThroughputReportFilterViewModel))]
    public sealed class DailyProductionThroughputReportFilterViewModel : ReportFilterSearchViewModel<ReportPackPoductionThroughputFilterDTO>, IDailyProductionThroughputReportFilterViewModel
    {
        /// <summary>
        /// Says which multi-select dialog is open, because both dialogs share one interaction
        /// request and one response handler.
        /// </summary>
        enum MultiSelectEnum
        {
            ProcessingSite,
            Position,
        }

        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Holds the current report date from CheckFilterSettingsBeforeLoad until
        /// UpdateFilterSettingsAfterLoad, so loading a saved filter does not replace it.
        /// </summary>
        private DateTime? _date;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectPositionCommand;
        /// <summary>
        /// Set just before a dialog is raised and read only when the user confirms it; opening the
        /// other dialog overwrites it.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Sorted by description when it is loaded; it stays null until the lookup callback runs.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;
        /// <summary>
        /// Each entry belongs to one processing area and holds the status groups offered as
        /// positions; a group has a description and a list of tracked statuses.
        /// </summary>
        private IList<ReportProcessingAreaTrackingStatusDTO> _positionList;

        [ImportingConstructor]
        public DailyProductionThroughputReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            this._selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            this._selectPositionCommand = new DelegateCommand(ShowPosition);
            this._selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectProcessingSiteCommand
        {
            get
            {
                return _selectProcessingSiteCommand;
            }
        }

        public ICommand SelectPositionCommand
        {
            get
            {
                return _selectPositionCommand;
            }
        }

        public string Title
        {
            get
            {
                return "Daily Production Throughput Report Filter";
            }
        }

        public DateTime? Date
        {
            get
            {
                return Filter.Date;
            }
            set
            {
                if (Filter.Date != value)
                {
                    Filter.Date = value;
                    RaisePropertyChanged(() => Date);
                }
            }
        }

        public ReportProcessingAreaEnum ProcessingArea
        {
            get
            {
                return Filter.ProcessingArea;
            }
            set 
            {
                if (Filter.ProcessingArea != value)
                {
                    Filter.ProcessingArea = value;
                    // Positions are statuses of a single processing area, so a change of area
                    // drops the selection; IsPositionSelected is raised as well because it reads
                    // Positions.
                    Filter.Positions = null;

                    RaisePropertyChanged(() => ProcessingArea);
                    RaisePropertyChanged(() => IsPositionSelected);
                }
            }
        }

        public bool DisplayContentTotal
        {
            get
            {
                return Filter.DisplayContentTotal;
            }
            set
            {
                if (Filter.DisplayContentTotal != value)
                {
                    Filter.DisplayContentTotal = value;

                    RaisePropertyChanged(() => DisplayContentTotal);
                }
            }
        }

        public bool HideChartTotal
        {
            get
            {
                return Filter.HideChartTotal;
            }
            set
            {
                if (Filter.HideChartTotal != value)
                {
                    Filter.HideChartTotal = value;

                    RaisePropertyChanged(() => HideChartTotal);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return this._selectedItemRequest; }
        }

        /// <summary>
        /// Only a confirmed dialog reaches HandleMultiSelectResponse, so cancelling leaves the
        /// filter unchanged; the callback casts the returned content back to a
        /// List&lt;SelectedItemViewModel&gt; and throws if it is anything else.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            this._selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
              (confirmation) =>
              {
                  if (confirmation.Confirmed)
                  {
                      HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                  }
              });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Position:
                    UpdatePositionFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, the site selection becomes just the user's default site and positions
        /// become an empty list; otherwise empty lists collapse to null, so both forms mean no
        /// selection. Nothing happens while Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            if (reset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.Positions = new List<TrackedEntityStatusEnum>();

            }
            else
            {
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.Positions != null && Filter.Positions.Count == 0)
                {
                    Filter.Positions = null;
                }
            }
        }

        /// <summary>
        /// The field id matches the Filter property name, and any other id is ignored; setting the
        /// list to null makes the matching IsSelected property false.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
            
                case "Positions":
                    Filter.Positions = null;
                    RaisePropertyChanged(() => IsPositionSelected);
                    break;
            }
        }

        private void ShowProcessingSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> result = new List<SelectedItemViewModel>();

            // Inactive sites are offered only when inactive items are shown or when the site is
            // already in the filter, so a saved inactive site stays visible and can be unticked.
            // Example: active A and inactive B with B selected gives A and B; with nothing
            // selected it gives only A.
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    result.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        result.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks the items already in the filter; the (Guid) cast unboxes the item Id, which
            // must hold a Guid.
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in result.Where(x => Filter.ProcessingSiteIds.Contains((Guid)x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(result, "Select Processing Site");
        }

        /// <summary>
        /// Replaces the site list with the ticked ids; ticking none leaves an empty list, which
        /// IsProcessingSiteSelected treats as no selection.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected)
                 .Select(x => (Guid)x.Id).ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }
    
        public bool IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        private void ShowPosition()
        {
            if (_positionList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.Position;

            List<SelectedItemViewModel> result = new List<SelectedItemViewModel>();

            // First throws if the position list has no entry for the current area.
            foreach (var item in _positionList.First(x => x.Area == Filter.ProcessingArea).Statuses)
            {
                // Each status group becomes one item, showing its description and storing the name
                // of its first status as Name; an empty StatusList yields the enum's default
                // value.
                result.Add(new SelectedItemViewModel(item.Description, item.StatusList.FirstOrDefault().ToString(), true));

                // Sorting after each add keeps the dialog list in description order.
                result = result.OrderBy(a => a.Description).ToList();
            }

            if (Filter != null && Filter.Positions != null)
            {
                // Name is parsed back to a TrackedEntityStatusEnum, so a group shows as ticked
                // when its first status is in Filter.Positions.
                foreach (var item in result.Where(x => Filter.Positions.Contains((TrackedEntityStatusEnum)Enum.Parse(typeof(TrackedEntityStatusEnum), (string)x.Name))))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(result, "Select Position");
        }

         private void UpdatePositionFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Descriptions are the only link back to the status groups. This query is lazy and
                // is enumerated again for every status tested by the Contains below.
                var selectedDescription = response.Where(x => x.IsSelected).Select(x => (string)x.Description);

                var statuses = _positionList.Where(x => x.Area == Filter.ProcessingArea)
                    .SelectMany(x => x.Statuses)
                    .Where(x => selectedDescription.Contains(x.Description));

                // Each ticked group contributes all of its statuses. Example: a ticked group with
                // statuses X and Y and another with Z give Positions X, Y, Z.
                Filter.Positions = statuses.SelectMany(x => x.StatusList).ToList();

                RaisePropertyChanged(() => IsPositionSelected);
            }
        }

        public bool IsPositionSelected
        {
            get
            {
                return Filter.Positions != null && Filter.Positions.Count > 0;
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Both lookups load asynchronously; the popups read these lists, so they open only once
            // the callbacks have run.
            _dataService.GetAllProcessingSiteLocations(list => 
            {
                this._processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetDailyProductionThroughputAreaStatuses(list =>
            {
                _positionList = new List<ReportProcessingAreaTrackingStatusDTO>(list);
            }, true);
        }

        protected override void Search()
        {
            base.Search();
        }   

        protected override void CreateDefaultFilter(Action<ReportPackPoductionThroughputFilterDTO> callback)
        {
            // The defaults set yesterday as the report date and Packing as the processing area.
            base.CreateDefaultFilter(filter =>
            {
                filter.Date = DateTime.Today.AddDays(-1);
                filter.ProcessingArea = ReportProcessingAreaEnum.Packing;
                
                callback(filter);
            });

            // Runs on Filter after the base call, outside the callback, so the default selection
            // is the user's default site; IsProcessingSiteSelected is raised because it reads this
            // list.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportPackProductionThroughputDetailsFilter;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Clearing the date before the save keeps stored filter settings free of a report
            // date.
            Filter.Date = null;

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Captures the current date so that a load cannot change it.
            _date = Filter.Date;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restored through the Date property, so a change notification is raised whenever the
            // value differs.
            Date = _date;

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
