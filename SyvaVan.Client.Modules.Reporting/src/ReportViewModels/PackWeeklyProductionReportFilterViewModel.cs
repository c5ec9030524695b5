/*
 * Holds the filter for the weekly production report: a start date that defaults to the most recent
 * Sunday, and optional owner-site and processing-site lists. Both site lookups are loaded
 * asynchronously in InitViewData, and until they return the two select commands do nothing. Each
 * select command builds a checkbox list, records which list it serves in _selectedItemEnum, and
 * raises SelectedItemRequest; a confirmed reply is routed back through that field into the
 * matching filter list. Before a search, empty site lists are turned into null, and across a
 * saved-filter load the start date in force before the load is kept.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackWeeklyProductionReportFilterViewModel))]
    public sealed class PackWeeklyProductionReportFilterViewModel : ReportFilterSearchViewModel<ReportPackWeeklyProductionFilterDTO>, IPackWeeklyProductionReportFilterViewModel
    {
        /// <summary>
        /// Tags which site dialog is open, so the shared confirmation callback knows which filter
        /// list to update.
        /// </summary>
        private enum MultiSelectEnum
        {
            OwnerSite,
            ProcessingSite
        }

        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;

        /// <summary>
        /// Set by ShowOwnerSite or ShowProcessingSite just before the dialog is raised and read in
        /// HandleMultiSelectResponse; one field serves both dialogs, so it holds whichever dialog
        /// was opened last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        // Used for Select Multi Site
        private InteractionRequest<Confirmation> _selectedItemRequest;

        #region list
        /// <summary>
        /// Sorted by Description, and null until the matching lookup in InitViewData calls back.
        /// </summary>
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _processingSiteList;
        #endregion

        /// <summary>
        /// Carries the start date across a saved-filter load; written in
        /// CheckFilterSettingsBeforeLoad and read in UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _dateFrom;

        #region Constructor

        [ImportingConstructor]
        public PackWeeklyProductionReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands
        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }
        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }
        #endregion Commands

        #region Properties

        public string Title
        {
            get { return "Item Weekly Production Report Filter"; }
        }

        /// <summary>
        /// Reads and writes straight through to Filter.DateFrom, raising change notification only
        /// when the value actually differs.
        /// </summary>
        public DateTime DateFrom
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

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// show MultiSelect region
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The item list goes out as Content and comes back, possibly edited, in the same
            // property; a cancelled dialog leaves the filter untouched.
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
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
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
            }
        }

        /// <summary>
        /// clear the selected multi site lists
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // With fullReset each list becomes a one-item list holding the user's default site;
            // otherwise an empty list is turned into null and null or non-empty lists stay as they
            // are, e.g. OwnerSiteIds = [] becomes null while [A] stays [A].
            if (Filter == null) return;
            if (fullReset)
            {
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            }
            else
            {
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                    Filter.OwnerSiteIds = null;
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                    Filter.ProcessingSiteIds = null;
            }
        }

        /// <summary>
        /// fieldId is matched against the filter property names and any other id is ignored;
        /// setting a list to null turns the matching Is...Selected flag false.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
            }
        }

        private void ShowOwnerSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> response = new List<SelectedItemViewModel>();
            // With inactive sites hidden, an inactive site still appears if it is already in the
            // filter, so an existing choice stays visible in the dialog.
            if (IsShowInactive)
            {
                // _ownerSiteList is filled by an asynchronous lookup in InitViewData. Until that
                // lookup returns it is null, and no dialog opens.
                foreach (var item in _ownerSiteList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _ownerSiteList)
                {
                    if (item.IsActive || 
                        (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // set the selected item
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                // Pre-ticks each listed site already in the filter, e.g. OwnerSiteIds = [A, C]
                // checks A and C and leaves B unchecked.
                foreach (var item in response.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(response, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ticked ids; ticking nothing yields an empty
                // list, which IsOwnerSiteSelected reports as false and Search later turns into
                // null.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get
            {
                // True only for a non-null, non-empty list, so both null and empty read as no
                // owner-site selection.
                return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0;
            }
        }

        private void ShowProcessingSite()
        {
            // Same flow as ShowOwnerSite, over the processing-site lookup and the
            // ProcessingSiteIds filter list.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> response = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    response.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        response.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // set the selected item
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in response.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(response, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Mirrors UpdateOwnerSiteFilter: a null reply changes nothing, and an empty
                // selection stores an empty list.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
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

        private DateTime GetLastSunday()
        {
            // Steps back one day at a time from today's midnight until it lands on a Sunday; on a
            // Wednesday it moves back three days, and on a Sunday it returns today.
            DateTime todayDate = DateTime.Now.Date;
            while (todayDate.DayOfWeek != DayOfWeek.Sunday)
            {
                todayDate = todayDate.AddDays(-1);
            }
            return todayDate;
        }

        #endregion Properties

        #region Implementation

        protected override void InitViewData()
        {
            base.InitViewData();

            #region ProcessingSite
            // Both lookups are asynchronous and independent, so either list may arrive first; each
            // result is copied into a new list sorted by Description.
            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

            }, true /*always loads for multi modules*/);
            #endregion

            #region SiteLocation
            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

            }, true /*always loads for multi modules*/);
            #endregion


        }

        protected override void Search()
        {
            // Empty site lists become null before the base search runs, so the search receives
            // null rather than an empty list.
            ResetMultiSiteLists(false);

            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportPackWeeklyProductionFilterDTO> callback)
        {
            // The caller's callback receives the base default filter with DateFrom already set to
            // the last Sunday.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = GetLastSunday();
                callback(filter);
            });

            // For multi-site users both site lists start as just the default site, and the
            // Is...Selected notifications let bound views refresh.
            if (AuthorizationService.IsMultiSite)
            {
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                RaisePropertyChanged(() => IsOwnerSiteSelected);

                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.PackWeeklyProduction;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // Don't save the DateFrom, as it needs to get current weeks Sunday date 
            Filter.DateFrom = DateTime.Now;

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Captures the date in force before the saved settings are applied, so that this date
            // survives the load.
            _dateFrom = Filter.DateFrom;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Restores the captured date through the property so change notification fires;
            // _dateFrom.Value needs CheckFilterSettingsBeforeLoad to have run first, otherwise it
            // throws InvalidOperationException.
            DateFrom = _dateFrom.Value;

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion

    }
}
