/*
 * Backs the batch issue report filter screen. Most bindable properties read and write the
 * inherited Filter DTO directly. The two time properties are the exception: they keep a DateTime
 * in a field and store a converted TimeSpan in Filter. Processing sites and operators are picked
 * through one shared InteractionRequest popup; the Show method that opens it records in
 * _selectedItemEnum which list is open, and the confirmation callback uses that to route the
 * ticked items back into Filter. InitViewData loads both lookup lists asynchronously, and the save
 * and load hooks strip dates and turn times into ticks before saving, then restore the dates and
 * rebuild the times after loading.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports the class under its interface, so consumers import
    /// IBatchIssueReportFilterViewModel rather than the concrete type.
    /// </summary>
    [Export(typeof(IBatchIssueReportFilterViewModel))]
    public sealed class BatchIssueReportFilterViewModel : ReportFilterSearchViewModel<ReportBatchIssueFilterDTO>, IBatchIssueReportFilterViewModel
    {
        /// <summary>
        /// Used only in InitViewData to fetch the processing site and operator lookups.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        /// <summary>
        /// Written by ShowProcessingSite or ShowOperator just before the popup is raised, so
        /// HandleMultiSelectResponse knows which filter list the returned items belong to.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Null until the operator lookup callback runs; it then holds the operators sorted by
        /// Description and gates SelectOperatorCommand.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;
        /// <summary>
        /// Null until the processing site lookup callback runs; ShowProcessingSite returns early
        /// while it is null.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// DateTime shown by the view for the time picker, while Filter keeps the converted
        /// TimeSpan. Between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad it
        /// carries Filter.DateFrom instead.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        /// <summary>
        /// The expiry fields only carry Filter's expiry dates from CheckFilterSettingsBeforeLoad to
        /// UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _expiryDateFrom;
        private DateTime? _expiryDateTo;

        [ImportingConstructor]
        public BatchIssueReportFilterViewModel(ILookupsDataService dataService)
        {
            //retrieve services
            _dataService = dataService;

            //initialize commands
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command gets a can-execute check, tied to _operatorList being
            // loaded.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            //initialize the multiselect interaction request
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region Commands

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        #endregion

        #region View Data Binding


        public string Title
        {
            get { return "Batch Issue Report Filter"; }
        }

        /// <summary>
        /// Like the other Filter-backed properties below, the setter dereferences Filter, so Filter
        /// must be set, and it raises a change notification only when the value actually differs.
        /// </summary>
        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => this.DateFrom);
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
                    RaisePropertyChanged(() => this.DateTo);
                }
            }
        }

        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Both the field and Filter are updated, so the getter returns the DateTime
                    // the view bound to while the search uses Filter.TimeFrom.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value); //convert time to timespan
                    RaisePropertyChanged(() => this.TimeFrom);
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
                    Filter.TimeTo = ConvertDateToTimeSpan(value);  //convert time to timespan
                    RaisePropertyChanged(() => this.TimeTo);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => this.Description);
                }
            }
        }

        /// <summary>
        /// Holds one of the entries in DescriptionFilterList, which decides how Description is
        /// matched.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => this.DescriptionFilterType);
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
                    RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }

        public string BatchNumber
        {
            get { return Filter.BatchNumber; }
            set
            {
                if (Filter.BatchNumber != value)
                {
                    Filter.BatchNumber = value;
                    RaisePropertyChanged(() => this.BatchNumber);
                }
            }
        }

        public int? Quantity
        {
            get { return Filter.Quantity; }
            set
            {
                if (Filter.Quantity != value)
                {
                    Filter.Quantity = value;
                    RaisePropertyChanged(() => this.Quantity);
                }
            }
        }

        public DateTime? ExpiryDateFrom
        {
            get { return Filter.ExpiryDateFrom; }
            set
            {
                if (Filter.ExpiryDateFrom != value)
                {
                    Filter.ExpiryDateFrom = value;
                    RaisePropertyChanged(() => this.ExpiryDateFrom);
                }
            }
        }

        public DateTime? ExpiryDateTo
        {
            get { return Filter.ExpiryDateTo; }
            set
            {
                if (Filter.ExpiryDateTo != value)
                {
                    Filter.ExpiryDateTo = value;
                    RaisePropertyChanged(() => this.ExpiryDateTo);
                }
            }
        }

        #endregion

        #region Lookups For View Data Binding

        /// <summary>
        /// Built once in InitViewData with three match types; assigning a different collection
        /// raises a notification so the view rebinds.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => this.DescriptionFilterList);
                }
            }
        }

        #endregion

        #region IMultiSelect Implementation

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Both pickers go through this one request, so only one popup can be pending at a time,
        /// and _selectedItemEnum must already name the list before Raise.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            //raise the multiselect interaction request with list and heading
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    // Content is cast back to the item list; the IsSelected flags on those items
                    // decide the new selection, and a cancelled popup leaves Filter unchanged.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        //handle the popup selected items
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Any value other than the two listed falls through and the response is ignored.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, the site list becomes just the user's default site and operators are
        /// cleared. With reset false, empty lists are turned into null and non-empty ones are kept.
        /// Returns without change when Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
                return;

            if (reset)
            {
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                // Example: ProcessingSiteIds is an empty list after the user unticks every site,
                // so it becomes null before the search; a list holding two ids is left as it is.
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                    Filter.ProcessingSiteIds = null;

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                    Filter.OperatorIds = null;
            }
        }

        //called by view to clear the multiple selection
        protected override void ClearMultiSelection(string fieldId)
        {
            // The fieldId strings match the DTO property names; an unknown field id changes
            // nothing.
            switch (fieldId)
            {
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => this.IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => this.IsOperatorSelected);
                    break;
            }
        }

        #endregion

        #region ProcessingSite

        /// <summary>
        /// The processing site list is used directly here, so no dialog opens until the lookup
        /// callback has run.
        /// </summary>
        private void ShowProcessingSite()
        {
            // The list arrives asynchronously from InitViewData; until then no dialog is opened.
            if (_processingSiteList == null)
            {
                return;
            }
            // Set before the popup opens so the shared callback routes the result into
            // ProcessingSiteIds.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            //populate the list. if inactive then highlight the selected items
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                //populate the list. along with any selected inactive items
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    // Example: sites A (active), B (inactive, selected) and C (inactive, not
                    // selected) give the list A, B, so a current inactive choice stays visible and
                    // can be unticked.
                    if ((item.IsActive) || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            //Set the correct selected items
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                // Ticks every listed item whose Id is already in the filter, so the popup opens
                // showing the current selection.
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            //raise the multiselect popup
            ShowMultiSelect(itemList, "Select Processing Site");
        }

        //update the selected item list with passed selected items from the popup
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Example: the popup returns A ticked and B unticked, giving [A.Id]. If nothing is
                // ticked, the result is an empty list, so IsProcessingSiteSelected reads false and
                // Search later turns it into null.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty list. A notification is raised after a popup update,
        /// a clear, or the default filter being set.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get
            {
                return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0);
            }
        }

        #endregion

        #region Operator

        /// <summary>
        /// Keeps SelectOperatorCommand disabled until the operator lookup has arrived; InitViewData
        /// re-queries it by calling RaiseCanExecuteChanged.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Iterates _operatorList with no null check of its own, relying on ShowOperatorEnabled
        /// keeping the command disabled until the list is loaded.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            //populate the list. if inactive then highlight the selected items
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    itemList.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                //populate the list. along with any selected inactive items
                foreach (ForeignKeyItem item in _operatorList)
                {
                    // Same visibility rule as for sites: active operators, plus inactive ones
                    // already in OperatorIds.
                    if ((item.IsActive) || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                        itemList.Add(new SelectedItemViewModel(item));
                }
            }

            //Set the correct selected items
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in itemList.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            //raise the multiselect popup
            ShowMultiSelect(itemList, "Select Operator");
        }

        //update the selected item list with passed selected items from the popup
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces OperatorIds with the ticked ids only; a null response leaves the
                // previous selection in place.
                Filter.OperatorIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => this.IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get
            {
                return (Filter.OperatorIds != null && Filter.OperatorIds.Count > 0);
            }
        }

        #endregion

        #region BaseClass Override

        /// <summary>
        /// Base initialisation runs first, so Filter is read after the base has prepared it.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            //update the time fields from the filter settings
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            // The callbacks assign through the TimeFrom and TimeTo properties, so the field,
            // Filter's TimeSpan and the view notification all stay in step.
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            //Selections
            if (_descriptionFilterList == null)
            {
                // Created only when missing, so repeated InitViewData calls keep the same bound
                // collection instead of adding duplicate entries.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            //Lookups
            _dataService.GetAllProcessingSiteLocations(list =>
            {
                // Stores a sorted copy and replaces any list from an earlier call; the boolean
                // argument is passed through to the lookup service as given.
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Only the operator command has a can-execute check, so the command is refreshed here
            // once its list arrives. The processing site command has no such check, but it opens no
            // dialog until its list is loaded.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Filling, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        //Override the search, clearing empty multi-selections first
        protected override void Search()
        {
            //Clear selections that are empty
            ResetMultiSiteLists(false);

            // Runs after empty selections are nulled, so the base search receives null rather than
            // an empty list for an unused site or operator filter.
            base.Search();
        }

        #endregion

        #region ReportFilterViewModel Overrides

        /// <summary>
        /// The base callback sets the default DateFrom to the start of today and clears both times.
        /// The default site list is set after base.CreateDefaultFilter returns and works on Filter,
        /// not the callback's filter argument.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportBatchIssueFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                //set some defaults
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;                 //Date From

                // The caller's callback runs after the defaults, so it receives the filter with
                // today's date already applied.
                callback.Invoke(filter);
            });

            //Default sites
            Filter.ProcessingSiteIds = new List<Guid>();                    //New List and add the default
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            // Notifies the view so the site indicator shows the default site as selected.
            RaisePropertyChanged(() => this.IsProcessingSiteSelected);

            //reset the saved filter name so its not saved to.
            ResetSavedFilter();
        }

        /// <summary>
        /// Supplies the base class with the name this report's filter settings are kept under.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.BatchIssuePreview;
        }

        //Amend filter settings that we dont need to save (we need to extract values from the fields)
        protected override void AmendFilterSettingsBeforeSave()
        {
            // The date and expiry ranges are cleared on the live Filter without raising property
            // notifications, so the base save sees no dates.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.ExpiryDateFrom = null;
            Filter.ExpiryDateTo = null;

            //convert time to ticks
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            //call the base
            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            //set current vars from loaded filter
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            _expiryDateFrom = Filter.ExpiryDateFrom;
            _expiryDateTo = Filter.ExpiryDateTo;

            //call the base
            base.CheckFilterSettingsBeforeLoad();
        }

        //Reset certain filter field settings after we load a saved filter and it is applied to the filter
        protected override void UpdateFilterSettingsAfterLoad()
        {
            //first restore from saved field to passed datetime
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            ExpiryDateFrom = _expiryDateFrom;
            ExpiryDateTo = _expiryDateTo;

            //convert ticks back to timespan
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            //update fields for date as well
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            //call the base
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        #region Constants

        /// <summary>
        /// Marks which picker opened the shared multi-select popup so its confirmed result updates
        /// the matching Filter list.
        /// </summary>
        private enum MultiSelectEnum
        {
            ProcessingSite,
            Operator
        };

        #endregion
    }
}
