/*
 * Backs the filter form of the item version history report: its properties read and write the
 * date, time, code, GIAI and stock-comparison fields of a ReportPackVersionHistoryFilterDTO held
 * in Filter, and raise change notifications. Three lookup lists (transfer points, site locations
 * and washer operators) are fetched in InitViewData and feed one shared multi-select dialog. Each
 * Show method records in _selectedItemEnum which list it opened and raises _selectedItemRequest;
 * on OK, HandleMultiSelectResponse writes the ticked ids back into the matching Filter id list.
 * Before a search, empty id lists become null, and the save and load overrides move the times to
 * ticks and back. The two load overrides share _timeFrom and _timeTo, so
 * CheckFilterSettingsBeforeLoad must run before UpdateFilterSettingsAfterLoad.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under IPackVersionHistoryReportFilterViewModel, so consumers get it by
    /// that interface; the lookups service arrives through the importing constructor.
    /// </summary>
    [Export(typeof(IPackVersionHistoryReportFilterViewModel))]
    public sealed class PackVersionHistoryReportFilterViewModel : ReportFilterSearchViewModel<ReportPackVersionHistoryFilterDTO>, IPackVersionHistoryReportFilterViewModel
    {
        #region Constructor

        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        /// <summary>
        /// Records which lookup the open dialog belongs to. Each Show method sets it just before
        /// raising the dialog, and HandleMultiSelectResponse reads it when the user confirms.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
     

        [ImportingConstructor]
        public PackVersionHistoryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            // Only the operator command has a can-execute check: it stays disabled until the
            // operator lookup returns and RaiseCanExecuteChanged is called. The other two commands
            // are always enabled, and their handlers return early while their list is null.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            // One interaction request serves all three dialogs; the view binds to it through
            // SelectedItemRequest.
            _selectedItemRequest = new Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation>();
        }

        #endregion

        #region Multi Select

        private Microsoft.Practices.Prism.Interactivity.InteractionRequest.InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation> _selectedItemRequest;

        #endregion

        #region Lookup Lists

        /// <summary>
        /// Filled by the lookup callbacks in InitViewData with copies sorted by Description. Each
        /// stays null until its call returns, which the Show methods, ShowOperatorEnabled and
        /// IsDisplayOwnerSite test for.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _ownerSiteList;

        #endregion

        #region Properties



        #region Commands


        public System.Windows.Input.ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public System.Windows.Input.ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }

        public System.Windows.Input.ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }

        #endregion

        #region IPackVersionHistoryReportFilterViewModel Members

        public string Title
        {
            get { return "Item Version Report Filter"; }
        }

        public bool IsDisplayOwnerSite
        {
            // The owner site picker is shown only when there is a choice. With one site, or before
            // the site lookup returns, this is false. The change is raised from the site lookup
            // callback.
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        public DateTime? DateFrom
        {
            get { return Filter.DateFrom; }
            set
            {
                // Notifies only on a real change, so rebinding the same value raises nothing.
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
        /// The time pickers bind to DateTime values. The setter passes each value through
        /// ConvertDateToTimeSpan and stores the result in Filter.TimeFrom, so the filter keeps a
        /// TimeSpan. During a filter load, this field also holds DateFrom for a while.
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

        public bool CompareStock
        {
            get { return Filter.CompareStock; }
            set
            {
                if (Filter.CompareStock != value)
                {
                    Filter.CompareStock = value;
                    RaisePropertyChanged(() => CompareStock);
                }
            }
        }

        public Microsoft.Practices.Prism.Interactivity.InteractionRequest.IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #region Helpers

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The list goes to the dialog as Content, and the callback casts Content back to the
            // same list type. The IsSelected flags changed in the dialog therefore carry the
            // user's choice.
            _selectedItemRequest.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation() { Title = title, Content = content }, confirmation =>
            {
                // only update the Filter if the user clicked OK
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routes the confirmed list by the lookup last opened; all three cases replace their
            // Filter id list in the same way.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

       
        /// <summary>
        /// With fullReset, the id lists go back to their default state: no transfer point or
        /// operator filter, and only the default site. Otherwise only empty lists are replaced with
        /// null. For example, an owner site list with zero ids becomes null, while one holding two
        /// ids is left alone.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
                return;
            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                        Filter.TransferPointIds = null;
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                        Filter.OwnerSiteIds = null;
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                        Filter.OperatorIds = null;
            }
        }

        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId carries the filter property name, and any other value changes nothing. Each
            // case raises the matching selected flag so the view's indicator updates.
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;

                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;

                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
            }
        }

        #endregion

        #endregion



        #region Transfer Point

        enum MultiSelectEnum { TransferPoint, OwnerSite, Operator };

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> dest = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // No dialog opens until the transfer point lookup has returned. Unlike the operator
                // command, this command has no can-execute check on the list.
                foreach (ForeignKeyItem item in _transferPointList)
                    dest.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // Inactive entries are dropped unless they are already in the filter, so an
                    // earlier pick of a now-inactive transfer point still shows and can be
                    // unticked. Example: A (active), B (inactive, selected) and C (inactive) give
                    // A and B.
                    if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
                        dest.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null)
            {
                if (Filter.TransferPointIds != null)
                {
                    // Pre-ticks the items already in the filter, so the dialog opens showing the
                    // current selection.
                    foreach (SelectedItemViewModel vm in dest.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                        vm.IsSelected = true;
                }
            }
           
            ShowMultiSelect(dest, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole id list with the ticked ids. Ticking none leaves an empty
                // list, which Search later turns into null.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion

        #region Site Locations

        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> dest = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                // No dialog opens until the site lookup has returned. There is no can-execute check
                // guarding this command.
                foreach (ForeignKeyItem item in _ownerSiteList)
                    dest.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (ForeignKeyItem item in _ownerSiteList)
                {
                    // Same rule as for transfer points: inactive sites appear only while they are
                    // already selected.
                    if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
                        dest.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null)
            {
                if (Filter.OwnerSiteIds != null)
                {
                    foreach (SelectedItemViewModel vm in dest.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                        vm.IsSelected = true;
                }
            }

            ShowMultiSelect(dest, "Select Owner Site");
        }

        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // An empty result is kept as an empty list here; ResetMultiSiteLists(false) in
                // Search turns it into null.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        public bool IsOwnerSiteSelected
        {
            get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
        }

        #endregion

        #region Operator

        /// <summary>
        /// Can-execute for the operator command; it becomes true once the washer operator lookup
        /// has returned.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        private void ShowOperator()
        {
            // There is no null check of _operatorList here: this method relies on
            // ShowOperatorEnabled keeping the command disabled until the list is set.
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> dest = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                    dest.Add(new SelectedItemViewModel(item));
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    // Inactive operators are offered only while they are already in the filter, as
                    // with the other two lookups.
                    if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
                        dest.Add(new SelectedItemViewModel(item));
                }
            }

            if (Filter != null)
            {
                if (Filter.OperatorIds != null)
                {
                    foreach (SelectedItemViewModel vm in dest.Where(x => Filter.OperatorIds.Contains(x.Id)))
                        vm.IsSelected = true;
                }
            }
            
            ShowMultiSelect(dest, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Ticking none stores an empty list, which Search later turns into null.
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion

        #endregion

        #region Services Calls

        protected override void InitViewData()
        {
            // Filter is read right after the base call, so the time pickers are seeded from the
            // TimeFrom and TimeTo it holds at that point. Setting them through the setters
            // converts them back into Filter.
            base.InitViewData();

            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // Each lookup callback replaces its list with a copy sorted by Description. Until a
            // callback runs, the matching Show method does nothing or its command stays disabled.
            _dataService.GetAllTransferPoints(list =>
            {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _dataService.GetAllSiteLocations(list =>
            {
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

            // Only washer operators are offered. The callback re-evaluates the command so the
            // operator button becomes enabled.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.WASHER, list =>
            {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        protected override void Search()
        {
            // Empty id lists are turned into null before the base search runs.
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<ReportPackVersionHistoryFilterDTO> callback)
        {
            // The delegate clears the time pickers and sets the start date before handing the
            // filter on to callback.
            base.CreateDefaultFilter(delegate(ReportPackVersionHistoryFilterDTO filter)
            {
                TimeFrom = null;
                TimeTo = null;

                // A new default filter starts from the start of today.
                filter.DateFrom = DateTime.Today;

                callback(filter);
                
            });
            // After the base call, the owner site list is replaced by just the default site, so a
            // fresh filter is limited to that site. IsOwnerSiteSelected becomes true and is raised
            // so the view updates.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
           
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Identifies which saved filters belong to this report.
            return ReportFilterNameEnum.PackVersionHistory;
        }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // The saved filter keeps no dates: DateFrom and DateTo are cleared on the live Filter.
            // The times are stored as ticks in TimeFromTicks and TimeToTicks for the base save.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // _timeFrom and _timeTo briefly hold the current dates so that
            // UpdateFilterSettingsAfterLoad can put them back. The fields are written directly,
            // which skips the setters and their conversion into Filter.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The dates must be restored from _timeFrom and _timeTo before the TimeFrom and TimeTo
            // setters below overwrite those fields.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Times are rebuilt from the stored ticks and then fed back through the setters, which
            // convert them into Filter again and notify the view.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
