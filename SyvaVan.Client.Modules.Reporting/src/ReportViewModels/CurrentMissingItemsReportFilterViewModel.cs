/*
 * Backs the filter form of the current missing items report, mostly by reading and writing
 * straight through to the inherited Filter object and raising change notifications for binding.
 * Four multi-select fields (transfer points, specialities, owner sites and processing sites) share
 * one interaction request. Each Show method builds a checklist from a lookup list that
 * InitViewData loads asynchronously, and records in _selectedItemEnum which field is open. The
 * confirmation callback then writes the checked ids back into the matching Filter list. The time
 * pickers hold DateTime values that are kept on the filter as TimeSpan, and as tick counts when a
 * filter is saved.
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
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it through
    /// ICurrentMissingItemsReportFilterViewModel; the importing constructor supplies the lookup
    /// service.
    /// </summary>
    [Export(typeof(ICurrentMissingItemsReportFilterViewModel))]
    public sealed class CurrentMissingItemsReportFilterViewModel : ReportFilterSearchViewModel<ReportCurrentMissingFilterDTO>, ICurrentMissingItemsReportFilterViewModel
    {
        /// <summary>
        /// Source of the four multi-select lookup lists. It is used only in InitViewData, and its
        /// results arrive through callbacks.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One command per multi-select field. Each opens the shared dialog through its Show
        /// method.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;

        /// <summary>
        /// Records which multi-select dialog was opened last. HandleMultiSelectResponse reads it
        /// when the user confirms, so it routes correctly only while one dialog is open at a time.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Single request shared by all four dialogs. The view listens to it through
        /// SelectedItemRequest and shows the checklist.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup results from InitViewData. Each stays null until its service callback has run,
        /// and every Show method returns early while its list is null.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _processingSiteList;

        /// <summary>
        /// Bound lists for the combo boxes. Only the three filter-type lists and the concession
        /// status list are filled in this class.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _siteLocationList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _stockDescriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _reasonFilterList;
        private ObservableCollection<ConcessionStatusEnum> _concessionStatusList;

        /// <summary>
        /// Picker values for the time-of-day fields. CheckFilterSettingsBeforeLoad also uses them
        /// to hold the filter dates until the load has finished.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        [ImportingConstructor]
        public CurrentMissingItemsReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region ICommand Properties

        // Multi site selection
        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }
        public ICommand SelectOwnerSiteCommand { get { return _selectOwnerSiteCommand; } }
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

        #endregion

        #region Public Properties

        public string Title { get { return "Current Missing Items Report Filter"; } }

        /// <summary>
        /// True only once site locations have loaded and there are at least two. For example, a
        /// single site gives Count 1 and the field stays hidden. The owner site callback in
        /// InitViewData raises the change.
        /// </summary>
        public bool IsDisplayOwnerSite { get { return _ownerSiteList != null && _ownerSiteList.Count > 1; } }

        /// <summary>
        /// Has no backing field of its own: the value lives on Filter, so replacing Filter changes
        /// what this returns without raising a notification.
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
        /// Keeps the DateTime that the picker binds to, and stores only its conversion through
        /// ConvertDateToTimeSpan on Filter.TimeFrom. Setting null passes null to that converter.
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

        /// <summary>
        /// Same as TimeFrom, but for the upper end of the time range, stored in Filter.TimeTo.
        /// </summary>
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
        /// Chooses how Description is matched. The options shown are the three values that
        /// InitViewData puts into DescriptionFilterList.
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
        /// Nullable, so the filter can carry no concession status at all, apart from the Yes, No
        /// and All options in ConcessionStatusList.
        /// </summary>
        public ConcessionStatusEnum? ConcessionStatus
        {
            get { return Filter.ConcessionStatus; }
            set
            {
                if (Filter.ConcessionStatus != value)
                {
                    Filter.ConcessionStatus = value;
                    RaisePropertyChanged(() => ConcessionStatus);
                }
            }
        }

        public bool IncludeInactivePack
        {
            get { return Filter.IncludeInactivePack; }
            set
            {
                if (Filter.IncludeInactivePack != value)
                {
                    Filter.IncludeInactivePack = value;
                    RaisePropertyChanged(() => IncludeInactivePack);
                }
            }
        }

        public string StockDescription
        {
            get { return Filter.StockDescription; }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => StockDescription);
                }
            }
        }

        public ReportFilterTypeEnum StockDescriptionFilterType
        {
            get { return Filter.StockDescriptionFilterType; }
            set
            {
                if (Filter.StockDescriptionFilterType != value)
                {
                    Filter.StockDescriptionFilterType = value;
                    RaisePropertyChanged(() => StockDescriptionFilterType);
                }
            }
        }

        public string Reason
        {
            get { return Filter.Reason; }
            set
            {
                if (Filter.Reason != value)
                {
                    Filter.Reason = value;
                    RaisePropertyChanged(() => Reason);
                }
            }
        }

        public ReportFilterTypeEnum ReasonFilterType
        {
            get { return Filter.ReasonFilterType; }
            set
            {
                if (Filter.ReasonFilterType != value)
                {
                    Filter.ReasonFilterType = value;
                    RaisePropertyChanged(() => ReasonFilterType);
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole collection and raises a change. InitViewData fills the
        /// field directly instead, and does so only when the field is null.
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

        public ObservableCollection<ReportFilterTypeEnum> StockDescriptionFilterList
        {
            get { return _stockDescriptionFilterList; }
            set
            {
                if (_stockDescriptionFilterList != value)
                {
                    _stockDescriptionFilterList = value;
                    RaisePropertyChanged(() => StockDescriptionFilterList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get { return _siteLocationList; }
            set
            {
                if (_siteLocationList != value)
                {
                    _siteLocationList = value;
                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> ReasonFilterList
        {
            get { return _reasonFilterList; }
            set
            {
                if (_reasonFilterList != value)
                {
                    _reasonFilterList = value;
                    RaisePropertyChanged(() => ReasonFilterList);
                }
            }
        }

        public ObservableCollection<ConcessionStatusEnum> ConcessionStatusList
        {
            get { return _concessionStatusList; }
            set
            {
                if (_concessionStatusList != value)
                {
                    _concessionStatusList = value;
                    RaisePropertyChanged(() => ConcessionStatusList);
                }
            }
        }

        /// <summary>
        /// Exposed as the interface type, so the view can subscribe to Raised but cannot raise the
        /// request itself.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        #endregion

        #region Multi-Select Methods

        /// <summary>
        /// Opens the checklist dialog. The response Content is cast back to
        /// List&lt;SelectedItemViewModel&gt;, so whoever handles the request must return the same
        /// list type. A cancelled dialog (Confirmed false) leaves the filter unchanged.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            }, (response) =>
            {
                if (response.Confirmed)
                {
                    List<SelectedItemViewModel> data = (List<SelectedItemViewModel>)response.Content;
                    HandleMultiSelectResponse(data);
                }
            });
        }

        /// <summary>
        /// Sends the confirmed checklist to the update method of whichever field the last Show call
        /// recorded. A value with no case here is ignored.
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
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, transfer points and specialities go back to no selection, and both site
        /// filters go back to a single entry: the user's default site location. With reset false,
        /// each list that exists but is empty becomes null. For example, a user who unticks every
        /// transfer point leaves an empty list, and the search sees null instead.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null)
            {
                return;
            }

            // Both site lists are rebuilt from scratch here instead of being cleared, so any
            // existing list object is not shared with the new value.
            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;

                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            }
            else
            {
                // Must reset lists that have 0 count
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
                }
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId must match one of the four Filter property names exactly. Any other string does
        /// nothing. Each case raises its Is*Selected flag so the view updates the indicator.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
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

        #endregion

        #region Transfer Point

        /// <summary>
        /// Builds the checklist for transfer points. All items are shown if IsShowInactive is set.
        /// Otherwise only active items are shown, plus inactive ones that are already selected, so
        /// a saved inactive choice stays visible and can be unticked. Example: A is active, B is
        /// inactive and selected, and C is inactive. The dialog then lists A and B, with B ticked.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Must be set before the dialog is raised, because the confirmation callback reads it
            // to pick UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks the rows whose ids are already in the filter. Ids from the filter that are
            // missing from the content list are simply not shown.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the filter ids with the ticked rows. Rows hidden from the dialog are not in the
        /// response, so they drop out of the selection. Ticking nothing stores an empty list, which
        /// reads as not selected and becomes null at the next Search.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Null and empty both count as no selection. Filter is read without a null check.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion

        #region Speciality

        /// <summary>
        /// Same checklist rules as transfer points, applied to the speciality lookup. That lookup
        /// keeps the order in which the service returned it, rather than being sorted by
        /// description.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Marks the specialities already held in Filter.SpecialityIds as ticked.
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// Stores the ticked speciality ids. An empty result is kept until Search turns it into
        /// null.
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

        #endregion

        #region Owner Site

        /// <summary>
        /// Checklist for owner sites, using the same active, selected and IsShowInactive rules as
        /// the other fields. Unless it has been cleared, the default filter starts with the user's
        /// default site already ticked.
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Marks the owner sites already held in Filter.OwnerSiteIds as ticked.
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Owner Site");
        }

        /// <summary>
        /// Stores the ticked owner site ids and raises IsOwnerSiteSelected so the indicator
        /// refreshes.
        /// </summary>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
        }

        #endregion

        #region Processing Site

        /// <summary>
        /// Checklist for processing sites, built from the processing site lookup with the same
        /// rules as the other fields.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive ||
                        (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Marks the processing sites already held in Filter.ProcessingSiteIds as ticked.
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        /// <summary>
        /// Stores the ticked processing site ids and raises IsProcessingSiteSelected.
        /// </summary>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs the base setup first. It then fills the pickers from Filter.TimeFrom and
        /// Filter.TimeTo through callbacks, and starts the four lookups.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The callbacks go through the TimeFrom and TimeTo setters, so each one also writes
            // the converted TimeSpan back to Filter and notifies the view.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            # region Init Combo Values

            // The null checks stop repeated InitViewData calls from appending duplicate options.
            // The fields are set directly, so no PropertyChanged is raised for these lists.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
            }

            if (_stockDescriptionFilterList == null)
            {
                _stockDescriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _stockDescriptionFilterList.Add(ReportFilterTypeEnum.Equals);
            }

            if (_reasonFilterList == null)
            {
                _reasonFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _reasonFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _reasonFilterList.Add(ReportFilterTypeEnum.Contains);
                _reasonFilterList.Add(ReportFilterTypeEnum.Equals);
            }

            if (_concessionStatusList == null)
            {
                _concessionStatusList = new ObservableCollection<ConcessionStatusEnum>();
                _concessionStatusList.Add(ConcessionStatusEnum.Yes);
                _concessionStatusList.Add(ConcessionStatusEnum.No);
                _concessionStatusList.Add(ConcessionStatusEnum.All);
            }

            #endregion

            #region Get Multi Select Selections

            // Every lookup includes inactive records. The Show methods open no dialog until their
            // list has arrived.
            _dataService.GetAllTransferPoints((list) =>
            {
                // Sorted by Description for display. The copy into a new List means later changes
                // to the service's collection do not affect this one.
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllPackSpecialities((list) =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllProcessingSiteLocations((list) =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllSiteLocations((list) =>
            {
                // Only this callback raises a change, because IsDisplayOwnerSite is the only
                // binding that depends on a lookup having arrived.
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            #endregion
        }

        /// <summary>
        /// Turns empty id lists into null before the base search reads the filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// The base callback clears the time pickers and sets DateFrom to the start of today on the
        /// new filter before handing it on.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportCurrentMissingFilterDTO> callback)
        {
            // The wrapped callback runs whenever the base hands over the new filter. Setting
            // TimeFrom and TimeTo to null also clears Filter.TimeFrom and Filter.TimeTo through
            // the setters, on whatever Filter holds when the callback runs.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                filter.DateFrom = DateTime.Today;

                callback(filter);
            });

            // Default owner site
            Filter.OwnerSiteIds = new List<Guid>();
            // This runs after base.CreateDefaultFilter returns and acts on the current Filter. The
            // owner site therefore starts with exactly one id: the user's default site location.
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            // do this last, so that we may set filter defaults
            ResetSavedFilter();
        }

        /// <summary>
        /// Key under which this report's saved filters are stored and loaded.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.CurrentMissingReport;
        }

        /// <summary>
        /// Holds the filter dates in the time fields so that UpdateFilterSettingsAfterLoad can put
        /// them back once loading is done. The fields are written directly, so no setter runs and
        /// no TimeSpan conversion happens here.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Saved filters keep no dates: DateFrom and DateTo are cleared on the live Filter. The
        /// times are stored as tick counts in TimeFromTicks and TimeToTicks.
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
        /// The order matters. DateFrom and DateTo must take the held values from _timeFrom and
        /// _timeTo before the TimeFrom and TimeTo setters overwrite those fields with picker
        /// values. Ticks are first turned back into TimeSpan, then into DateTime, and the setters
        /// convert those back onto Filter.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        /// <summary>
        /// Identifies the open multi-select dialog. The four values match one-to-one the cases in
        /// HandleMultiSelectResponse.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint = 0,
            Speciality = 1,
            OwnerSite = 2,
            ProcessingSite = 3,
        }
    }
}
