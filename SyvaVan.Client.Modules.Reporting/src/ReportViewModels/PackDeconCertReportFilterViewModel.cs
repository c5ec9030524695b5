/*
 * Backs the filter screen for the decontamination certificate report and keeps its state in the
 * inherited Filter object, exposing each field as a change-notifying property. Three multi-select
 * pickers (owner site, processing site, operator) share one interaction request. Each Show method
 * records in _selectedItemEnum which picker is open and builds its item list from lookups loaded
 * in InitViewData. The confirmed response is then routed by that field to the matching Update
 * method, which writes the chosen ids into Filter. Times of day are held here as DateTime, stored
 * on Filter as TimeSpan and saved as ticks, while the overrides adjust Filter around the base
 * class's search, save and load steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it through
    /// IPackDeconCertReportFilterViewModel; its single constructor takes the lookup service by
    /// import.
    /// </summary>
    [Export(typeof(IPackDeconCertReportFilterViewModel))]
    public sealed class PackDeconCertReportFilterViewModel : ReportFilterSearchViewModel<ReportPackDeconCertFilterDTO>,
        IPackDeconCertReportFilterViewModel
    {
        /// <summary>
        /// Lookup service, used only in InitViewData to start the three asynchronous list loads.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// Which picker was opened most recently. Each Show method sets it before raising the
        /// dialog, and HandleMultiSelectResponse reads it when the dialog closes, so a response is
        /// always attributed to the last picker opened.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// One request shared by all three pickers; the view listens to it through
        /// SelectedItemRequest and shows the dialog.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Lookup lists, null until their InitViewData callbacks run; each is sorted by Description
        /// on arrival, so the dialogs list items alphabetically.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList,
            _ownerSiteList,
            _processingSiteList;

        /// <summary>
        /// Choices for how Description is matched; InitViewData fills it once.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// View-side time values; during a filter load they briefly hold the dates instead (see
        /// CheckFilterSettingsBeforeLoad).
        /// </summary>
        private DateTime? _timeFrom,
                          _timeTo;

        [ImportingConstructor]
        public PackDeconCertReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a CanExecute check; the two site commands stay enabled
            // and their Show methods return early instead while the list is null.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectOwnerSiteCommand
        {
            get
            {
                return _selectOwnerSiteCommand;
            }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get
            {
                return _selectProcessingSiteCommand;
            }
        }

        public ICommand SelectOperatorCommand
        {
            get
            {
                return _selectOperatorCommand;
            }
        }

        public string Title
        {
            get
            {
                return "Decontamination Certificate Report Filter";
            }
        }

        public bool IsDisplayOwnerSite
        {
            get
            {
                // The owner site picker is shown only when more than one site exists. With a
                // single site, or before the list arrives, this is false.
                return _ownerSiteList != null && _ownerSiteList.Count > 1;
            }
        }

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

        public DateTime? TimeFrom
        {
            get
            {
                return _timeFrom;
            }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;

                    // The filter keeps the time as a TimeSpan, so every change to the DateTime
                    // here is converted and pushed into Filter at once.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get
            {
                return _timeTo;
            }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;

                    // Same conversion as TimeFrom; the filter never sees the DateTime itself.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => TimeTo);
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

        public bool? IsAdHoc
        {
            get { return Filter.IsAdHoc; }
            set
            {
                if (Filter.IsAdHoc != value)
                {
                    Filter.IsAdHoc = value;
                    RaisePropertyChanged(() => IsAdHoc);
                }
            }
        }

        /// <summary>
        /// Bound list of match types for Description; the setter only notifies when a different
        /// collection instance is assigned.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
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

        /// <summary>
        /// Raises the shared dialog with the item list as Content. The callback casts Content back
        /// to List&lt;SelectedItemViewModel&gt;, so the dialog must return that same type. A
        /// cancelled dialog leaves the filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // There is no default branch, so a value outside the three cases changes nothing.
            switch (_selectedItemEnum)
            {
                // Owner Site
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                // Processing Site
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                //Operator
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, both site lists are set back to just the user's default site and
        /// operators are cleared. With reset false, empty lists become null; for example,
        /// deselecting every owner site leaves an empty list, which becomes null here. The shown
        /// code calls it only with false, from Search.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null) return;

            if (reset)
            {
                Filter.OwnerSiteIds = new List<Guid>();

                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.ProcessingSiteIds = new List<Guid>();

                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

                Filter.OperatorIds = null;
                return;
            }

            if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                Filter.OwnerSiteIds = null;

            if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                Filter.ProcessingSiteIds = null;

            if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                Filter.OperatorIds = null;
        }

        /// <summary>
        /// The fieldId strings must match these exact names; any other id is ignored. Each case
        /// also refreshes the matching Is...Selected flag so the view updates.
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
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
            }
        }

        #region Ownder Site

        private void ShowOwnerSite()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // With inactive items shown, every site is offered. Otherwise only active sites are
            // offered, plus inactive ones that are already selected, so an existing choice stays
            // visible and can still be removed.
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
                    if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null &&
                            Filter.OwnerSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Pre-ticks the items already in the filter so the dialog opens with the current
            // selection.
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (var item in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole list with the ticked ids. This may be an empty list, which
                // IsOwnerSiteSelected treats as nothing selected and Search later turns into null.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            // Reads Filter without a null check, unlike the Show methods, so it assumes Filter has
            // been created.
            get { return (Filter.OwnerSiteIds != null) && (Filter.OwnerSiteIds.Count > 0); }
        }

        #endregion Ownder Site

        #region Processing Site

        private void ShowProcessingSite()
        {
            // Same guard as ShowOwnerSite: nothing opens until the processing site lookup has
            // arrived.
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
                    if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null &&
                            Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Same replace-with-ticked-ids rule as UpdateOwnerSiteFilter; an empty result
                // counts as no selection.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return (Filter.ProcessingSiteIds != null) && (Filter.ProcessingSiteIds.Count > 0); }
        }

        #endregion Processing Site

        #region Operator

        /// <summary>
        /// CanExecute for the operator picker. It becomes true once the operator lookup callback
        /// has stored the list and called RaiseCanExecuteChanged.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return (_operatorList != null);
        }

        /// <summary>
        /// Has no null check on _operatorList; it relies on the command staying disabled until the
        /// list is loaded.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    // Same rule as for sites: active operators, plus inactive ones that are
                    // already selected.
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null &&
                            Filter.OperatorIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(content, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticked operator ids replace the filter's list; an empty list counts as no
                // selection.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return (Filter.OperatorIds != null) && (Filter.OperatorIds.Count > 0); }
        }

        #endregion Operator

        #region Method Override(s)

        /// <summary>
        /// Runs the base setup first, so Filter is available before the times are rebuilt. It then
        /// starts three lookups whose callbacks fill the lists later. Only the operator and owner
        /// site callbacks notify the view; the processing site list needs no notification because
        /// ShowProcessingSite checks it when invoked.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The value is delivered through a callback into the property setter, which also
            // writes the converted TimeSpan back into Filter.TimeFrom.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });

            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // Built only once, so a repeated InitViewData does not add the three match types
            // again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            _dataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            // Operator lookup for process events. Refreshing the command's CanExecute here enables
            // the operator picker as soon as the list exists.
            _dataService.GetAllOperatorsFromTable(
                    OperatorLookupTypeEnum.ProcessEvent,
                    operatorList => { _operatorList = new List<ForeignKeyItem>(operatorList.OrderBy(x => x.Description)); _selectOperatorCommand.RaiseCanExecuteChanged(); },
                    true);

            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

                // The owner site picker's visibility depends on the list size, so the view is told
                // to re-check it once the list arrives.
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);
        }

        /// <summary>
        /// Empty selections are turned into null before the base search runs, so an emptied picker
        /// is sent as null rather than as an empty list.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }

        /// <summary>
        /// The base method creates the filter and calls the lambda, which clears both times and
        /// sets the start date before passing the filter on. The lines after the base call work on
        /// the Filter property, not on the lambda's argument, and default the processing sites to
        /// the user's default site.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackDeconCertFilterDTO> callback)
        {
            base.CreateDefaultFilter((Action<ReportPackDeconCertFilterDTO>)(filter =>
            {
                TimeFrom = null;
                TimeTo = null;

                // A new default filter starts from the start of today, with no end date.
                filter.DateFrom = DateTime.Today as DateTime?;

                callback(filter);
            }));

            Filter.ProcessingSiteIds = new List<Guid>();

            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            // Refreshes the processing site indicator, because the default selection was set
            // directly on Filter rather than through a notifying property.
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.REPORT_PACK_DECON_CERT;
        }

        /// <summary>
        /// Dates are cleared before saving, so a saved filter keeps no fixed dates. Times are
        /// copied into the tick fields before the base save runs.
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
        /// Stashes the current dates in the time fields before the base load replaces Filter.
        /// UpdateFilterSettingsAfterLoad then puts them back, so loading a saved filter keeps the
        /// dates shown on screen.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The dates must be restored before TimeFrom and TimeTo are set below, because those
            // setters overwrite the same two fields.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Rebuilds the TimeSpan values from the saved ticks, the reverse of
            // AmendFilterSettingsBeforeSave.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            // Going through the setters updates the view and also writes the converted TimeSpan
            // back into Filter, even though the line above already set it.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion Method Override(s)

        /// <summary>
        /// Identifies which picker the shared dialog is serving; see _selectedItemEnum.
        /// </summary>
        private enum MultiSelectEnum { OwnerSite, ProcessingSite, Operator };
    }
}
