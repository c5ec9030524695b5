/*
 * Fetches production pack statistics for a date range from the data service and turns them into
 * five category totals for a chart. The constructor sets both dates to today and wires
 * GetStatisticsCommand to GetStatistics, which also runs once on each navigation to the view.
 * GetStatistics widens the range to whole days and dispatches the request. Its callback passes the
 * response to DisplayStats, which replaces Results and then calls CreateChart to rebuild KVPList
 * from those rows. Activation and deactivation publish SessionUserControlEvent with
 * ClearIdlePeriodTimer and StartIdlePeriodTimer respectively.
 */
using System;
using SyvaVan.Common.TransferObjects.IAP;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using System.Collections.Generic;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// KeepAlive = false makes Prism remove the view from its region once it is deactivated rather
    /// than keeping it for a later visit.
    /// </summary>
    [Export(typeof (IProductionStatisticsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ProductionStatisticsViewModel : NavigationAwareViewModel, IProductionStatisticsViewModel
    {
        #region Fields
        private DelegateCommand _getStatisticsCommand;
        private DateTime _fromDate;
        private DateTime _toDate;
        /// <summary>
        /// Stays null until the first response arrives, so CreateChart must not run before
        /// DisplayStats has set it.
        /// </summary>
        private Collection<ProductionStatisticsPackDTO> _results;
        /// <summary>
        /// Label and count pairs in chart order; CreateChart swaps in a new list each time, so the
        /// reference check in the setter always passes and a change is raised.
        /// </summary>
        private List<KeyValuePair<string, int>> _kvpList;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ProductionStatisticsViewModel()
        {
            // Both dates start at midnight today; GetStatistics later pushes ToDate to 23:59:59 so
            // the single day is fully covered.
            this.FromDate = DateTime.Today;
            this.ToDate = DateTime.Today;

            this._getStatisticsCommand = new DelegateCommand(GetStatistics);
        }
        #endregion

        public string Title
        {
            get
            {
                return "Production Statistics";
            }
        }

        public ICommand GetStatisticsCommand
        {
            get
            {
                return this._getStatisticsCommand;
            }
        }
        public DateTime FromDate
        {
            get
            {
                return this._fromDate;
            }
            set
            {
                if (_fromDate != value)
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                }
            }
        }

        public DateTime ToDate
        {
            get
            {
                return this._toDate;
            }
            set
            {
                if (_toDate != value)
                {
                    _toDate = value;
                    RaisePropertyChanged(() => ToDate);
                }
            }
        }

        public Collection<ProductionStatisticsPackDTO> Results
        {
            get
            {
                return _results;     
                
            }
            set
            {
                if (_results != value)
                {
                    _results = value;
                    RaisePropertyChanged(() => Results);
                }
            }
        }

        public List<KeyValuePair<string,int>> KVPList
        {
            get { return _kvpList; }
            set
            {
                if (_kvpList != value)
                {
                    _kvpList = value;
                    RaisePropertyChanged(() => KVPList);
                }
            }
        }
        /// <summary>
        /// Sums ProcessedCount into five buckets. ProductionPackSetCategory rows go to a bucket
        /// chosen by LookupName, and names outside the five cases add nothing. Rows of any other
        /// LookupType all count as Singles. For example, rows Tray 3, Tray 2, a non-category row 4
        /// and a category Single 1 give Tray Set 5 and Singles 5, with the other three buckets at
        /// 0.
        /// </summary>
        public void CreateChart()
        {
            int TrayCount = 0;
            int SoftCount = 0;
            int InstrCount = 0;
            int WardCount = 0;
            int SinglesCount = 0;

            foreach (var result in Results)
            {
                if (result.LookupType == Common.Enums.LookupTypeEnum.ProductionPackSetCategory)
                {
                    switch (result.LookupName)
                    {
                            case Common.Enums.LookupNameEnum.Tray:
                            TrayCount = TrayCount + (int)result.ProcessedCount;
                            break;
                            case Common.Enums.LookupNameEnum.Soft:
                            SoftCount = SoftCount + (int)result.ProcessedCount;
                            break;
                            case Common.Enums.LookupNameEnum.Instrument:
                            InstrCount = InstrCount + (int)result.ProcessedCount;
                            break;
                            case Common.Enums.LookupNameEnum.Ward:
                            WardCount = WardCount + (int)result.ProcessedCount;
                            break;
                        case Common.Enums.LookupNameEnum.Single:
                            SinglesCount = SinglesCount + (int)result.ProcessedCount;
                            break;
                    }
                }
                else
                    SinglesCount = SinglesCount + (int)result.ProcessedCount;
            }

            // The order of these adds is the order the chart receives the categories; a bucket
            // with a total of zero is still listed.
            List<KeyValuePair<string, int>> kvplist = new List<KeyValuePair<string,int>>();

            kvplist.Add(new KeyValuePair<string,int>("Tray Set", TrayCount));
            kvplist.Add(new KeyValuePair<string, int>("Soft Pack", SoftCount));
            kvplist.Add(new KeyValuePair<string, int>("Instrument Pack", InstrCount));
            kvplist.Add(new KeyValuePair<string, int>("Ward Pack", WardCount));
            kvplist.Add(new KeyValuePair<string, int>("Singles", SinglesCount));

            KVPList = kvplist;
        }
        /// <summary>
        /// Writes the backing fields directly, so the widened times raise no property change and
        /// the bound date pickers keep showing the plain days. A FromDate of some day at 14:30
        /// becomes that day at 00:00:00. A ToDate of that day becomes 23:59:59, giving an inclusive
        /// one-day range.
        /// </summary>
        private void GetStatistics()
        {
            TimeSpan timeFrom = new TimeSpan(00,00,00);
            _fromDate = _fromDate.Date + timeFrom;

            TimeSpan timeTo = new TimeSpan(23,59,59);
            _toDate = _toDate.Date + timeTo;

            // The response callback hands only response.ProductionStatistics to DisplayStats.
            DataService.DispatchRequest<GetProductionStatisticsRequest,ProductionStatisticsResponse>(new GetProductionStatisticsRequest() { FromDate = this._fromDate, ToDate = this._toDate, }, response => DisplayStats(response.ProductionStatistics));
        }

        /// <summary>
        /// Copies PackStatistics into a new ObservableCollection, which derives from Collection, so
        /// the property type accepts it. Results must be assigned before CreateChart, because
        /// CreateChart reads the rows from Results.
        /// </summary>
        private void DisplayStats(ProductionStatisticsDTO stats)
        {
            Results = new ObservableCollection<ProductionStatisticsPackDTO>(stats.PackStatistics);
            this.CreateChart();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Queries with whatever dates are set at this point, today to today on first arrival.
            this.GetStatistics();
        }
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Base activation runs first; the event is published after it.
            this.EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(Common.Enums.SessionUserControlEnum.ClearIdlePeriodTimer);
        }
        protected override void OnViewDeactivated()
        {
            // Publishes before base deactivation runs, the mirror of the activation order.
            this.EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(Common.Enums.SessionUserControlEnum.StartIdlePeriodTimer);
            base.OnViewDeactivated();
        }
    }
}
