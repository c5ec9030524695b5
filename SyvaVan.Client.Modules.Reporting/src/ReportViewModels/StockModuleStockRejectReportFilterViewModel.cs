/*
 * Backs the filter screen of the stock rejection report. Its properties read and write a
 * StockReportRejectionFilterDTO held by the base ReportFilterSearchViewModel, and three commands
 * open a shared multi-select dialog for suppliers, site locations and rejection reasons.
 * InitViewData fills the time pickers from the filter and asks ILookupsDataService for the three
 * lookup lists, whose callbacks store them in the fields that the Show methods read. Each Show
 * method records which list is open in _selectedItemEnum, builds pre-checked items and raises
 * SelectedItemRequest. On confirmation, HandleMultiSelectResponse writes the checked ids back to
 * the matching filter list. Times are kept twice, as DateTime for the view and as TimeSpan on the
 * filter, and the save, load and default-filter overrides keep these and the dates in step.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Stock;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;



namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports the class under its interface, so consumers resolve it through
    /// IStockModuleStockRejectReportFilterViewModel rather than the concrete type.
    /// </summary>
    [Export(typeof(IStockModuleStockRejectReportFilterViewModel))]
    public sealed class StockModuleStockRejectReportFilterViewModel : ReportFilterSearchViewModel<StockReportRejectionFilterDTO>, IStockModuleStockRejectReportFilterViewModel
    {
        /// <summary>
        /// Supplies the supplier, site location and rejection reason lookups requested in
        /// InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectSupplierCommand;
        private DelegateCommand _selectSiteLocationCommand;
        private DelegateCommand _selectRejectionReasonCommand;

        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Records which list the open dialog shows, so HandleMultiSelectResponse knows which
        /// filter list the confirmed items belong to; the Show method must set it before raising
        /// the request.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// Each list stays null until its lookup callback has run, and each Show method returns
        /// early while its list is null.
        /// </summary>
        private IList<ForeignKeyItem> _supplierList;
        private IList<ForeignKeyItem> _SiteLocationList;
        private IList<LookupHeaderDTO> _rejectionReasonList;

        /// <summary>
        /// DateTime copies of the filter's TimeSpan times, for binding to time pickers; the setters
        /// keep Filter.TimeFrom and Filter.TimeTo in step.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        /// <summary>
        /// The match modes offered for Description, built once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        private string _level1Label;
        private string _level2Label;
        private string _level3Label;

        /// <summary>
        /// MEF calls this constructor and injects the data service. The commands and the
        /// interaction request are created here so the view can bind to them before any data
        /// arrives.
        /// </summary>
        [ImportingConstructor]
        public StockModuleStockRejectReportFilterViewModel(ILookupsDataService dataService)
        {
            this._dataService = dataService;
            this._selectSupplierCommand = new DelegateCommand(() => ShowSupplier());
            this._selectSiteLocationCommand = new DelegateCommand(() => ShowSiteLocation());
            this._selectRejectionReasonCommand = new DelegateCommand(() => ShowRejectionReason());
            this._selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectSupplierCommand
        {
            get { return this._selectSupplierCommand; }
        }

        public ICommand SelectSiteLocationCommand
        {
            get { return this._selectSiteLocationCommand; }
        }

        public ICommand SelectRejectionReasonCommand
        {
            get { return this._selectRejectionReasonCommand; }
        }

        public string Title
        {
            get { return "Stock Rejection Report Filter"; }
        }

        /// <summary>
        /// Date properties pass straight through to the filter and raise PropertyChanged only when
        /// the value really changes, which avoids redundant notifications to the view.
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
        /// The picker value is stored locally, and its time-of-day, as converted by
        /// ConvertDateToTimeSpan, goes to the filter; setting null passes null to that conversion.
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
        /// The text filters below hold no state of their own: every read and write goes to the
        /// current Filter object.
        /// </summary>
        public String Description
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

        public String Code
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public String ProductCode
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

        public String GS1Code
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

        public String BatchRef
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
        /// The view listens on this request to show the multi-select dialog and returns the
        /// Confirmation when it closes.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return this._selectedItemRequest; }
        }

        /// <summary>
        /// Wraps the list in a Confirmation. The callback acts only on Confirmed, so cancelling
        /// leaves the filter unchanged. The returned Content is cast back to the list type it was
        /// sent as.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
        {

            this._selectedItemRequest.Raise(new Confirmation() { Title = title, Content = content}, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // An unmatched value falls through with no effect; each Show method sets the value
            // before raising, so the response goes to the list that was shown.
            switch(_selectedItemEnum)
            {
                case MultiSelectEnum.Supplier:
                    UpdateSupplierFilter(response);
                    break;
                case MultiSelectEnum.SiteLocation:
                    UpdateSiteLocationFilter(response);
                    break;
                case MultiSelectEnum.RejectionReason:
                    UpdateRejectionReasonFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset true all three id lists are dropped. Otherwise only empty lists become
        /// null, so an empty selection and no selection reach the search in the same form.
        /// </summary>
        private void ResetMultiSiteLists(Boolean fullReset)
        {
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.SuppliersIds = null;
                Filter.StockAreaLocationIds = null;
                Filter.RejectionReasonIds = null;
            }
            else
            {
                // For example, a supplier dialog confirmed with nothing checked leaves
                // SuppliersIds as an empty list; this branch turns it into null.
                if (Filter.SuppliersIds != null && Filter.SuppliersIds.Count == 0)
                {
                    Filter.SuppliersIds = null;
                }

                if (Filter.StockAreaLocationIds != null && Filter.StockAreaLocationIds.Count == 0)
                {
                    Filter.StockAreaLocationIds = null;
                }

                if (Filter.RejectionReasonIds != null && Filter.RejectionReasonIds.Count == 0)
                {
                    Filter.RejectionReasonIds = null;
                }
            }
        }

        private void ShowSupplier()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_supplierList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Supplier;
            List<SelectedItemViewModel> suppliers = new List<SelectedItemViewModel>();

            // With IsShowInactive every supplier is offered. Otherwise only active ones are
            // offered, plus any inactive supplier already in SuppliersIds, so an earlier choice
            // can still be seen and unchecked.
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _supplierList)
                {
                    suppliers.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem supplier in _supplierList)
                {
                    // For example, inactive supplier 5 that is already in SuppliersIds stays in
                    // the list and is checked below, while inactive supplier 6, which is not
                    // selected, is left out.
                    if (supplier.IsActive
                        || (Filter != null && Filter.SuppliersIds != null && Filter.SuppliersIds.Contains(supplier.Id)))
                    {
                        suppliers.Add(new SelectedItemViewModel(supplier));
                    }
                }
            }

            // Items whose Id is already in the filter start checked, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.SuppliersIds != null)
            {
                foreach (SelectedItemViewModel supplierExist in suppliers.Where(x => Filter.SuppliersIds.Contains(x.Id)))
                {
                    supplierExist.IsSelected = true;
                }
            }

            ShowMultiSelect(suppliers, "Select Supplier");
        }

        /// <summary>
        /// A null response leaves the filter untouched. Otherwise the list is replaced with the
        /// checked ids only; for example, items 3 and 7 checked out of 3, 5 and 7 give SuppliersIds
        /// [3, 7].
        /// </summary>
        private void UpdateSupplierFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SuppliersIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSupplierSelected);
            }
        }

        /// <summary>
        /// Null and empty both count as not selected, which matches the normalising done in
        /// ResetMultiSiteLists.
        /// </summary>
        public Boolean IsSupplierSelected
        {
            get { return (Filter.SuppliersIds != null && Filter.SuppliersIds.Count > 0); }
        }

        /// <summary>
        /// Same filtering and pre-checking as ShowSupplier, applied to site locations and
        /// StockAreaLocationIds.
        /// </summary>
        private void ShowSiteLocation()
        {
            if (_SiteLocationList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.SiteLocation;
            List<SelectedItemViewModel> locations = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _SiteLocationList)
                {
                    locations.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem location in _SiteLocationList)
                {
                    if (location.IsActive
                        || (Filter != null && Filter.StockAreaLocationIds != null && Filter.StockAreaLocationIds.Contains(location.Id)))
                    {
                        locations.Add(new SelectedItemViewModel(location));
                    }
                }
            }

            if (Filter != null && Filter.StockAreaLocationIds != null)
            {
                foreach (SelectedItemViewModel locationExist in locations.Where(x => Filter.StockAreaLocationIds.Contains(x.Id)))
                {
                    locationExist.IsSelected = true;
                }
            }

            ShowMultiSelect(locations, "Select Site Location");
        }

        private void UpdateSiteLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.StockAreaLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSiteLocationSelected);
            }
        }

        public Boolean IsSiteLocationSelected
        {
            get { return (Filter.StockAreaLocationIds != null && Filter.StockAreaLocationIds.Count > 0); }
        }

        /// <summary>
        /// Rejection reasons carry no active flag here, so every loaded reason is offered, in the
        /// Description order set when the list was stored.
        /// </summary>
        private void ShowRejectionReason()
        {
            if (_rejectionReasonList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.RejectionReason;
            List<SelectedItemViewModel> reasons = new List<SelectedItemViewModel>();
            foreach (LookupHeaderDTO reason in _rejectionReasonList)
            {
                reasons.Add(new SelectedItemViewModel(reason));
            }

            if (Filter != null && Filter.RejectionReasonIds != null)
            {
                foreach (SelectedItemViewModel reasonExist in reasons.Where(x => Filter.RejectionReasonIds.Contains(x.Id)))
                {
                    reasonExist.IsSelected = true;
                }
            }

            ShowMultiSelect(reasons, "Select Rejection Reason");
        }

        private void UpdateRejectionReasonFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.RejectionReasonIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsRejectionReasonSelected);
            }
        }

        public Boolean IsRejectionReasonSelected
        {
            get { return (Filter.RejectionReasonIds != null && Filter.RejectionReasonIds.Count > 0); }
        }

        /// <summary>
        /// Runs the base setup first, so Filter is in place before its stored times are read into
        /// the pickers.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The callbacks go through the TimeFrom and TimeTo setters, which also write the
            // converted TimeSpan back to the filter.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            _level1Label = String.Empty;
            _level2Label = String.Empty;
            _level3Label = String.Empty;

            // Guarded so that repeated InitViewData calls do not add the three modes again.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }
            
            // Each callback replaces the stored list, so running InitViewData again reloads the
            // lookups; the Show methods read whichever list is current.
            _dataService.GetAllStockRejectionReason(list =>
            {
                // Sorted by Description so the dialog shows reasons alphabetically.
                this._rejectionReasonList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            });

            _dataService.GetAllStockSupplier(list =>
            {
                List<StockSupplierHeaderDTO> suppliers = new List<StockSupplierHeaderDTO>(list);

                this.CreateSupplierList(suppliers);
            });

            this._dataService.GetAllStockAreaLocations(list =>
            {
                List<StockAreaLocationHeaderDTO> locations = new List<StockAreaLocationHeaderDTO>(list);

                this.CreateStockSiteLocations(locations);
            }, true);
        }

        /// <summary>
        /// Builds a fresh list each call. Inactive locations are dropped here, so every stored item
        /// has IsActive true.
        /// </summary>
        private void CreateStockSiteLocations(List<StockAreaLocationHeaderDTO> siteLocationList)
        {
            _SiteLocationList = new List<ForeignKeyItem>();

            foreach (StockAreaLocationHeaderDTO site in siteLocationList)
            {
                if (!site.IsActive)
                {
                    continue;
                }

                _SiteLocationList.Add(new ForeignKeyItem() { Id = site.Id, Description = site.LocationName, IsActive = site.IsActive });
            }
        }

        /// <summary>
        /// Keeps inactive suppliers with their flag, leaving ShowSupplier to decide whether to
        /// offer them.
        /// </summary>
        private void CreateSupplierList(List<StockSupplierHeaderDTO> supplierList)
        {
            this._supplierList = supplierList.Select(s => new ForeignKeyItem() { Id = s.Id, Description = s.Description, IsActive = s.IsActive }).ToList();
        }

        /// <summary>
        /// Empty id lists are turned into null just before the base search runs, so the search sees
        /// only null or non-empty lists.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        protected override void CreateDefaultFilter(Action<StockReportRejectionFilterDTO> callback)
        {
            // A new default filter clears both times and sets the start date to the start of today
            // before handing the filter to the caller.
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;

                filter.DateFrom = DateTime.Today;

                callback(filter);
            });

            // Called once the base call returns, after the callback passed to it has been handed
            // over.
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleStockRejectionReportFilterViewModel;
        }

        /// <summary>
        /// Dates are cleared before the base save, so a saved filter stores no fixed dates. Times
        /// are untouched here.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// The current dates are held in the time fields so they survive the load;
        /// UpdateFilterSettingsAfterLoad writes them back to DateFrom and DateTo before the time
        /// setters replace the fields.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters: the dates are restored first, then the TimeSpans are rebuilt from the
        /// stored ticks, and only then are they turned into picker values, because
        /// ConvertTimeSpanToDate reads the TimeSpans just set.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Going through the setters raises PropertyChanged for the pickers and writes the
            // times back to the filter again.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// The field id strings must match those sent by the view. Any other id is ignored.
        /// Clearing sets the list to null and refreshes the matching flag, so the view's selected
        /// indicator updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            if (fieldId == "SupplierIds")
            {
                Filter.SuppliersIds = null;
                RaisePropertyChanged(() => IsSupplierSelected);
            }
            else if (fieldId == "SiteLocationIds")
            {
                Filter.StockAreaLocationIds = null;
                RaisePropertyChanged(() => IsSiteLocationSelected);
            }
            else if (fieldId == "RejectionReasonIds")
            {
                Filter.RejectionReasonIds = null;
                RaisePropertyChanged(() => IsRejectionReasonSelected);
            }
        }

        /// <summary>
        /// Private tag for the three dialogs that share SelectedItemRequest.
        /// </summary>
        private enum MultiSelectEnum
        {
            Supplier,
            SiteLocation,
            RejectionReason
        }
    }
 }
