/*
 * Backs the filter popup of the Received by Stock summary report. Its bindable properties write
 * straight through to the fields of the shared StockReportReceiveSummaryFilterDTO and raise change
 * notifications only when a value actually differs. Times are the exception: the view's time
 * pickers work with DateTime? values kept in local fields, while Filter holds TimeSpan values and,
 * for saving, tick counts. Saving strips the dates and converts the times to ticks. Loading first
 * holds on to the current dates, then restores them and rebuilds both the TimeSpan and DateTime
 * forms of the times from the saved ticks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Stock Module Receive Summary Report Filter View model
    /// </summary>
    [Export(typeof(IStockModuleReceiveSummaryReportFilterViewModel))]
    public sealed class StockModuleReceiveSummaryReportFilterViewModel : ReportFilterSearchViewModel<StockReportReceiveSummaryFilterDTO>, IStockModuleReceiveSummaryReportFilterViewModel
    {
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Options offered for DescriptionFilterType; built lazily in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Picker-facing time values; between CheckFilterSettingsBeforeLoad and
        /// UpdateFilterSettingsAfterLoad these two fields temporarily carry the filter's dates
        /// instead.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #region Constructor
        /// <summary>
        /// Created by MEF, which supplies the lookup service.
        /// </summary>
        [ImportingConstructor]
        public StockModuleReceiveSummaryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        
        }
        #endregion

        /// <summary>
        /// The title for the view
        /// </summary>
        public string Title { get { return "Received by Stock filter"; } }
        /// <summary>
        /// Reads and writes Filter directly, so the DTO is the single store; the inequality check
        /// stops repeated notifications when the picker sets the same value again.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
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
            get
            {
                return Filter.DateTo;
            }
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
        /// The DateTime here only carries a time of day for the picker; each change is also pushed
        /// into Filter.TimeFrom as a TimeSpan, and a null value is passed to the conversion as it
        /// is.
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

        public string Description
        {
            get
            {
                return Filter.Description;
            }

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
        /// How Description is compared; the values offered come from DescriptionFilterList.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                return Filter.DescriptionFilterType;
            }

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
            get
            {
                return Filter.UniqueCode;
            }

            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string ProductCode
        {
            get
            {
                return Filter.ProductCode;
            }

            set
            {
                if (Filter.ProductCode != value)
                {
                    Filter.ProductCode = value;
                    RaisePropertyChanged(() => ProductCode);
                }
            }
        }

        public string GS1Code
        {
            get
            {
                return Filter.GS1Code;
            }

            set
            {
                if (Filter.GS1Code != value)
                {
                    Filter.GS1Code = value;
                    RaisePropertyChanged(() => GS1Code);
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
        /// Rebuilds the picker values from the TimeSpans already on Filter once the base has set up
        /// the view; going through the property setters means the TimeSpans are converted back
        /// again and notifications fire.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);

            // Filled only on the first call, with three match modes: starts with, ends with and
            // contains.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
            }
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.StockModuleReceiveSummaryReport;
        }

        /// <summary>
        /// Clears the view-side date and time values and gives the default filter a start date of
        /// today before handing it to the caller; the saved filter is reset once the base request
        /// has been made.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockReportReceiveSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(StockReportReceiveSummaryFilterDTO filter)
            {
                TimeFrom = null;
                TimeTo = null;
                DateFrom = null;
                DateTo = null;
                filter.DateFrom = DateTime.Today;
                
                callback.Invoke(filter);
            });

            base.ResetSavedFilter();
        }

        /// <summary>
        /// Dates are not kept with a saved filter, so a reloaded filter is not tied to the day it
        /// was saved; the times are stored as tick counts before the base saves.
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
        /// Holds on to the dates currently on Filter, borrowing the time fields, before the base
        /// loads saved settings, which carry no dates.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Puts the held dates back through the properties, then turns the saved ticks into
        /// TimeSpans on Filter and into DateTime values for the pickers; setting TimeFrom and
        /// TimeTo also rewrites Filter's TimeSpans from those DateTimes.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            //Check Time From and Time To and convert TimeSpan to DateTime to facilitate Wpf Toolkit TimePickers
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
