/*
 * Backs the despatch stock summary report's filter popup and keeps every edit in the shared Filter
 * DTO, so the base class's search and saved-filter logic see the same values. Dates, flags and
 * stock text fields write straight through to Filter. The two times keep a DateTime copy for the
 * view and pass a converted value to Filter. InitViewData loads the processing-site and
 * transfer-point lookups, and the two select commands turn these into a checkbox list raised
 * through one shared interaction request; the reply is routed by _selectedItemEnum back into the
 * matching id list. Saving strips the dates and stores times as ticks, and loading reverses that.
 */
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel.Composition;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IDespatchStockSummaryReportFilterViewModel))]
    public sealed class DespatchStockSummaryReportFilterViewModel : ReportFilterSearchViewModel<ReportDespatchStockSummaryFilterDTO>, IDespatchStockSummaryReportFilterViewModel
    {
        /// <summary>
        /// Source of the processing-site and transfer-point lookups requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        /// <summary>
        /// Records which dialog was opened last, because both select commands share
        /// _selectedItemRequest and HandleMultiSelectResponse needs it to know which id list a
        /// reply belongs to.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// Single request used for both dialogs; the callback in ShowMultiSelect casts the
        /// confirmed Content back to a List of SelectedItemViewModel.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Null until the lookup callbacks in InitViewData assign them, each then ordered by
        /// Description.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<ForeignKeyItem> _processingSiteList;
        /// <summary>
        /// View-side copies of the times, kept apart from Filter.TimeFrom and Filter.TimeTo because
        /// those hold the converted value; during a filter load they also carry the dates (see
        /// CheckFilterSettingsBeforeLoad).
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        private enum MultiSelectEnum
        {
            TransferPoint,
            ProcessingSite
        }

        [ImportingConstructor]
        public DespatchStockSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region internal requestrs

        public ICommand SelectTransferPointCommand
        {
            get
            {
                return _selectTransferPointCommand;
            }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get
            {
                return _selectProcessingSiteCommand;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return "Despatch Component Issue Summary Report Filter";
            }
        }

        /// <summary>
        /// Dates write straight through to Filter and notify only when the value really changes, so
        /// setting the same date twice raises no PropertyChanged.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return this.Filter.DateFrom;
            }
            set
            {
                if (this.Filter.DateFrom != value)
                {
                    this.Filter.DateFrom = value;
                    this.RaisePropertyChanged(() => this.DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get
            {
                return this.Filter.DateTo;
            }
            set
            {
                if (this.Filter.DateTo != value)
                {
                    this.Filter.DateTo = value;
                    this.RaisePropertyChanged(() => this.DateTo);
                }
            }
        }

        /// <summary>
        /// Stores the picker value locally and the ConvertDateToTimeSpan result in Filter.TimeFrom;
        /// Filter never holds the DateTime itself, so the getter reads _timeFrom.
        /// </summary>
        public DateTime? TimeFrom
        {
            get
            {
                return this._timeFrom;
            }
            set
            {
                if (this._timeFrom != value)
                {
                    this._timeFrom = value;
                    this.Filter.TimeFrom = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeFrom);
                }
            }
        }

        /// <summary>
        /// Same split as TimeFrom, for the upper bound.
        /// </summary>
        public DateTime? TimeTo
        {
            get
            {
                return this._timeTo;
            }
            set
            {
                if (this._timeTo != value)
                {
                    this._timeTo = value;
                    this.Filter.TimeTo = this.ConvertDateToTimeSpan(value);
                    this.RaisePropertyChanged(() => this.TimeTo);
                }
            }
        }

        /// <summary>
        /// Linked and independent form a pair: a change to either raises PropertyChanged for both,
        /// so both bound controls refresh together, though each setter writes only its own flag.
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get
            {
                return this.Filter.IsTimeLinkedToDate;
            }
            set
            {
                if (this.Filter.IsTimeLinkedToDate != value)
                {
                    this.Filter.IsTimeLinkedToDate = value;
                    this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);
                    this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
                }
            }
        }

        public bool IsTimeIndependentFromDate
        {
            get
            {
                return this.Filter.IsTimeIndependentFromDate;
            }
            set
            {
                if (this.Filter.IsTimeIndependentFromDate != value)
                {
                    this.Filter.IsTimeIndependentFromDate = value;
                    this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
                    this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);
                }
            }
        }

        /// <summary>
        /// Handed to the report as the CombineTP parameter by the results view model.
        /// </summary>
        public bool CombineTP
        {
            get
            {
                return this.Filter.CombineTP;
            }
            set
            {
                if (this.Filter.CombineTP != value)
                {
                    this.Filter.CombineTP = value;
                    this.RaisePropertyChanged(() => this.CombineTP);
                }
            }
        }

        public string StockUniqueCode
        {
            get
            {
                return this.Filter.StockUniqueCode;
            }
            set
            {
                if (this.Filter.StockUniqueCode != value)
                {
                    this.Filter.StockUniqueCode = value;
                    this.RaisePropertyChanged(() => this.StockUniqueCode);
                }
            }
        }

        public string StockDescription
        {
            get
            {
                return this.Filter.StockDescription;
            }
            set
            {
                if (this.Filter.StockDescription != value)
                {
                    this.Filter.StockDescription = value;
                    this.RaisePropertyChanged(() => this.StockDescription);
                }
            }
        }

        public string StockUserCode
        {
            get
            {
                return this.Filter.StockUserCode;
            }
            set
            {
                if (this.Filter.StockUserCode != value)
                {
                    this.Filter.StockUserCode = value;
                    this.RaisePropertyChanged(() => this.StockUserCode);
                }
            }
        }

        #region multi-select

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the filter as it was; only a confirmed reply reaches
        /// HandleMultiSelectResponse.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    this.HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Routes by the value that ShowTransferPoint or ShowProcessingSite set just before raising
        /// the dialog.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (this._selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With reset true, clears the transfer points and restores only the user's default site.
        /// With reset false, turns any empty id list into null, so the filter that Search sends
        /// holds either null or a populated list, never an empty one.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (this.Filter == null)
            {
                return;
            }

            if (reset)
            {
                this.Filter.TransferPointIds = null;

                this.Filter.ProcessingSiteIds = new List<Guid>();
                this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            }
            else
            {
                if (this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Count == 0)
                {
                    this.Filter.TransferPointIds = null;
                }

                if (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count == 0)
                {
                    this.Filter.ProcessingSiteIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId matches the filter property name, and any other id is ignored; raising the
        /// matching Is...Selected property keeps the view's indicator in step with the cleared
        /// list.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    this.Filter.TransferPointIds = null;
                    this.RaisePropertyChanged(() => this.IsTransferPointSelected);
                    break;
                case "ProcessingSiteIds":
                    this.Filter.ProcessingSiteIds = null;
                    this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
                    break;
                default:
                    break;
            }
        }

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.TransferPoint;
            // Example with IsShowInactive off: A is active, B is inactive but already chosen, and
            // C is inactive. The dialog lists A and B, and the loop below ticks B, so an old
            // choice can still be seen and removed.
            var selectedItems = new List<SelectedItemViewModel>();

            if (this.IsShowInactive)
            {
                // Both lookup lists are filled asynchronously in InitViewData, so no dialog opens
                // until that callback has run.
                foreach (var item in _transferPointList)
                {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _transferPointList)
                {
                    if (item.IsActive || (this.Filter != null && this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Contains(item.Id)))
                    {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            // Ticks the items already in the filter so the dialog opens showing the current
            // selection.
            if (this.Filter != null && this.Filter.TransferPointIds != null)
            {
                foreach (var item in selectedItems.Where(x => this.Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(selectedItems, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // A reply with nothing ticked stores an empty list, making IsTransferPointSelected
                // false; Search later turns that empty list into null.
                this.Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                this.RaisePropertyChanged(() => this.IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Derived from Filter, so every change to TransferPointIds must be followed by a
        /// PropertyChanged for this property, as the methods above do.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get
            {
                return this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, applied to processing sites, including keeping inactive
        /// sites that are already selected.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            this._selectedItemEnum = MultiSelectEnum.ProcessingSite;
            var selectedItems = new List<SelectedItemViewModel>();

            if (this.IsShowInactive)
            {
                foreach (var item in _processingSiteList)
                {
                    selectedItems.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (var item in _processingSiteList)
                {
                    if (item.IsActive || (this.Filter != null && this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        selectedItems.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
            {
                foreach (var item in selectedItems.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            this.ShowMultiSelect(selectedItems, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                this.Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

                this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                return this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count > 0;
            }
        }

        #endregion

        #endregion

        #region overrides

        /// <summary>
        /// Times held in the current filter are pushed through the TimeFrom and TimeTo setters so
        /// the pickers and _timeFrom match Filter; the lookup callbacks then store copies sorted by
        /// Description.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            base.ConvertFilterTimeSpanToDate(
                this.Filter.TimeFrom,
                value => this.TimeFrom = value);

            base.ConvertFilterTimeSpanToDate(
                this.Filter.TimeTo,
                value => this.TimeTo = value);

            _dataService.GetAllProcessingSiteLocations(
                list =>
                {
                    this._processingSiteList =
                        new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true);

            _dataService.GetAllTransferPoints(
                list =>
                {
                    this._transferPointList =
                        new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true);
        }

        /// <summary>
        /// Empty id lists become null before the base search runs.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            base.Search();
        }

        #endregion

        /// <summary>
        /// The callback clears both times and sets the date defaults (today, time independent of
        /// date) before passing the filter on. After the base call, processing sites are set to the
        /// user's default site only. The flag notifications are raised because the lambda wrote the
        /// DTO directly rather than through the setters.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchStockSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                filter =>
                {
                    this.TimeFrom = null;
                    this.TimeTo = null;

                    //follow timeline filter default settings
                    filter.DateFrom = DateTime.Today;
                    filter.IsTimeIndependentFromDate = true;
                    filter.IsTimeLinkedToDate = false;

                    callback(filter);
                });

            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

            this.RaisePropertyChanged(() => this.IsProcessingSiteSelected);
            this.RaisePropertyChanged(() => this.IsTimeIndependentFromDate);
            this.RaisePropertyChanged(() => this.IsTimeLinkedToDate);

            this.ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.DespatchStockSummary;
        }

        /// <summary>
        /// Afterwards the filter, both live and saved, holds no dates, and the times are also kept
        /// as tick counts that UpdateFilterSettingsAfterLoad turns back into TimeSpan values.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            this.Filter.DateFrom = null;
            this.Filter.DateTo = null;
            this.Filter.TimeFromTicks = base.ConvertTimeSpanToTicks(this.Filter.TimeFrom);
            this.Filter.TimeToTicks = base.ConvertTimeSpanToTicks(this.Filter.TimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Parks the current dates in _timeFrom and _timeTo before the base loads the saved
        /// settings, so the dates survive the load.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = this.Filter.DateFrom;
            _timeTo = this.Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Order matters: the dates must be read back from _timeFrom and _timeTo before the
        /// TimeFrom and TimeTo setters overwrite those fields with the loaded times.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            this.DateFrom = _timeFrom;
            this.DateTo = _timeTo;
            this.Filter.TimeFrom = base.ConvertTicksToTimeSpan(this.Filter.TimeFromTicks);
            this.Filter.TimeTo = base.ConvertTicksToTimeSpan(this.Filter.TimeToTicks);
            this.TimeFrom = base.ConvertTimeSpanToDate(this.Filter.TimeFrom);
            this.TimeTo = base.ConvertTimeSpanToDate(this.Filter.TimeTo);
            // If the loaded flags agree, as in both false or both true, the pair falls back to the
            // default of independent true and linked false.
            if (this.Filter.IsTimeIndependentFromDate == this.Filter.IsTimeLinkedToDate)
            {
                this.IsTimeIndependentFromDate = true;
                this.IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
