/*
 * Drives the SLA Process report: it opens a filter popup, sends the filter to the data service as
 * a search request, and turns the returned SLA records into data sources for a ReportViewer. The
 * base search-results class supplies Filter, Results, DataService and the binding helpers, and
 * this class fills in the filter defaults, the request and the binding. BindDataSources flattens
 * each SLA record into one row per process point through the nested row class. It also fills the
 * shared ReportCommonDataViewModel with totals, a legend and a title line. That summary object is
 * created in OnNavigatedToView, and BindDataSources relies on it existing by then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Utils;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Responses.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(ISLAProcessReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class SLAProcessReportViewModel : ReportSearchResultsViewModel<ReportSLAProcessFilterDTO, ReportSLAProcessDTO>, ISLAProcessReportViewModel
	{
		#region Constructor
		[ImportingConstructor]
		public SLAProcessReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }
		#endregion

		#region Lifecycle Management
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);

			// A fresh summary object is made on each navigation, so totals and legend text from an
			// earlier visit are not reused.
			this.ReportCommonDataViewModel = new ReportCommonDataViewModel("SLA Process");
		}
		
		protected override void SetFilter()
		{
			// Cleared before the popup opens, because while it is true DispatchSearchRequest sends
			// nothing.
			this.Filter.IsCancelSearch = false;


            // Opens the filter view in the popup region, handing it the current Filter as its
            // parameter.
            NavigateToView("PopupRegion", "SLAProcessReportFilterView", null, Filter);

		}
		
		protected override void CreateDefaultFilter(Action<ReportSLAProcessFilterDTO> callback)
		{
            // The base builds the default filter, and the wrapped callback sets the end-date lower
            // bound to today before passing the filter on to the caller's callback.
            base.CreateDefaultFilter((filter) =>
            {
                filter.EndDateFrom = DateTime.Today;
                callback(filter);
            });
			
			// Runs after the base call returns and replaces any site list on Filter with one
			// holding only the user's default site location.
			this.Filter.ProcessingSiteIds = new List<Guid>();
			this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

		}
		
		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportSLAProcessDTO>> callback)
		{
			// When the search is cancelled, no request is sent and callback is never invoked.
			if (!this.Filter.IsCancelSearch)
			{
				this.DataService.DispatchRequest<SearchReportSLAProcessRequest, ReportSLAProcessResponse>(new SearchReportSLAProcessRequest { EntityFilter = this.Filter }, callback);
			}
		}
		
        public override void BindDataSources(ReportViewer reportViewer)
        {
            #region Generate data for the report

            // With no results the "Records" source is never bound and the summary is cleared,
            // but the title and the ReportData source below are still set.
            if (this.Results.Any())
            {
                // IsCompliant is a plain bool, so these two counts always add up to the number of
                // results.
                this.ReportCommonDataViewModel.QuantityOne = this.Results.Where(x => x.IsCompliant == true).Count();
                this.ReportCommonDataViewModel.QuantityTwo = this.Results.Where(x => x.IsCompliant == false).Count();
                
                // The mean SLADuration, which the next line reads as minutes.
                double seconds = this.Results.Average(x => x.SLADuration);
                TimeSpan time = TimeSpan.FromMinutes(seconds);
                // Rounds to the nearest minute, with exactly 30 seconds rounding down: an average
                // of 90.75 minutes is 1 h 30 m 45 s, becomes 1 h 31 m 15 s, and shows as 1 h 31 m.
                if (time.Seconds > 30) time = time.Add(new TimeSpan(0, 0, 30));

                // Days are folded into hours, so 1 day 2 h 5 m shows as 26 h 5 m.
                this.ReportCommonDataViewModel.StringOne = string.Format("{0} h {1} m", ((time.Days * 24) + time.Hours).ToString(), time.Minutes.ToString());

                StringBuilder sbLineOne = new StringBuilder();
                sbLineOne.AppendLine("Start and End Point Key");
                sbLineOne.AppendLine("Rt\t-\tSSD Returns");
                sbLineOne.AppendLine("TRt\t-\tTransfer Return To SSD");
                sbLineOne.AppendLine("MRt\t-\tMobile Route Transfer Point Pick Up");
                
                // The cancelled code is added to the legend only when the filter asked for
                // cancelled records.
                if(this.Filter.IncludeCancelledRecords)
                {
                    sbLineOne.AppendLine("C\t-\tCancelled");
                }

                this.ReportCommonDataViewModel.StringTwo = sbLineOne.ToString();

                StringBuilder sbLineTwo = new StringBuilder();
                sbLineTwo.AppendLine();
                sbLineTwo.AppendLine("DRe\t-\tReceived into Despatch");
                sbLineTwo.AppendLine("Dt\t-\tDespatch Trolley Load");
                sbLineTwo.AppendLine("D\t-\tDespatched");
                sbLineTwo.AppendLine("TRe\t-\tTransfer Received");
                sbLineTwo.AppendLine("MDe\t-\tMobile Route Transfer Point Delivered");

                this.ReportCommonDataViewModel.StringThree = sbLineTwo.ToString();


                List<SLAPRocessLocalViewModel> dataSource = new List<SLAPRocessLocalViewModel>();

                // Rows are ordered by SLA start date, then by unique code, and within one SLA by
                // process date.
                foreach (ReportSLAProcessDTO sla in this.Results.OrderBy(r => r.StartDate).ThenBy(r => r.UniqueCode))
                {
                    if (sla.ProcessPointList.Count > 0)
                    {
                        foreach (ReportSLAProcessPointDTO process in sla.ProcessPointList.OrderBy(x => x.ProcessDate))
                        {
                            dataSource.Add(new SLAPRocessLocalViewModel(sla, process));
                        }

                    }
                    else
                    {
                        // An SLA with no process points still gets one row, built from a
                        // placeholder point whose Process is None, so the record still shows in
                        // the report.
                        dataSource.Add(new SLAPRocessLocalViewModel(sla, new ReportSLAProcessPointDTO { Process = PackProcessAreaEnum.None }));
                    }
                }

                // The row source is bound only here, when there are results.
                BindDataSource(reportViewer, "Records", dataSource);
            }
            else
            {
                this.ReportCommonDataViewModel.QuantityOne = 0;
                this.ReportCommonDataViewModel.QuantityTwo = 0;
                this.ReportCommonDataViewModel.StringOne = string.Empty;
                this.ReportCommonDataViewModel.StringTwo = string.Empty;
                this.ReportCommonDataViewModel.StringThree = string.Empty;
            }

            #endregion

            #region Generate data for report title

            string title1 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.StartDateFrom, Filter.StartDateTo, Filter.StartTimeFrom, Filter.StartTimeTo, false);
            string title2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.EndDateFrom, Filter.EndDateTo, Filter.EndTimeFrom, Filter.EndTimeTo, false);

            // Reset first, because the += steps below would otherwise add to the title left by an
            // earlier binding.
            this.ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;

            if (!string.IsNullOrEmpty(title1))
            {
                this.ReportCommonDataViewModel.ReportTitleLine2 += "Start " + title1;
            }

            if (!string.IsNullOrEmpty(title2))
            {
                // The line break goes in only when both the start range and the end range produced
                // text.
                if (!string.IsNullOrEmpty(title1))
                {
                    this.ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
                }
                this.ReportCommonDataViewModel.ReportTitleLine2 += "End " + title2;
            }

            #endregion

            #region Create list of ReportData singleton

            // The data source takes a list, so the single summary object is wrapped in a one-item
            // list.
            List<ReportCommonDataViewModel> reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);

            // Assign the data source to the report
            BindDataSource(reportViewer, "ReportData", reportData);

            #endregion
        }
		#endregion
		
		#region INavigationAware
		public override string Title
		{
			get { return "Report Viewer - SLA Process Report"; }
		}
		#endregion
		
		#region Interface methods
		public override string ReportName
		{
			get { return "SLAProcessReport"; }
		}

		#endregion

		#region Event handlers
		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}
		
		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();
			
			// Visibility is turned on after the base focus handling, and in the lost-focus handler
			// it is turned off before the base runs.
			this.SetVisibility(true);
		}
		
		protected override void OnViewLostFocus()
		{
			this.SetVisibility(false);
			base.OnViewLostFocus();
		}
		#endregion
		
		#region Local Classes
		/// <summary>
		/// One report row, pairing an SLA record with one of its process points. It exposes fields
		/// of both, plus the time elapsed from the SLA start to that point.
		/// </summary>
		public sealed class SLAPRocessLocalViewModel : NotificationObject
		{
			private ReportSLAProcessDTO _sla;
			private ReportSLAProcessPointDTO _process;

			private TimeSpan _timeSinceSLAStart;
			private string _timeSinceSLAStartFormatted;

            // Constructor
			public SLAPRocessLocalViewModel(ReportSLAProcessDTO sla, ReportSLAProcessPointDTO process)
            {
                _sla = sla;
                _process = process;
                
                // TimeSinceSLAStart stays zero when the point has no date or is not after the SLA
                // start. The formatted text stays null unless the gap is at least one minute. With
                // a start at 10:00, a point at 10:45 gives 45 minutes and a formatted value, while
                // 10:00:40 keeps the 40-second span but gives no text.
                if (process.ProcessDate.HasValue)
                {
					if (process.ProcessDate.Value > sla.StartDate)
					{
						_timeSinceSLAStart = process.ProcessDate.Value - sla.StartDate;

						if (_timeSinceSLAStart.TotalMinutes >= 1)
						{
							_timeSinceSLAStartFormatted = DateTimeUtil.FormatTimeSpanShortFormat(_timeSinceSLAStart, false);
						}
					}
				}
            }

            //Properties
			public Guid Id{ get { return _sla.Id; }}
			public string UniqueCode { get { return _sla.UniqueCode; } }
			public string UserCode { get { return _sla.UserCode; } }
			public string GIAI { get { return _sla.GIAI; } }
			public string Description { get { return _sla.Description; } }
			public int LotNumber { get { return _sla.LotNumber; } }
			public DateTime StartDate { get { return _sla.StartDate; } }
			public DateTime EndDate { get { return _sla.EndDate; } }
			public int SLADuration { get { return _sla.SLADuration; } }
			public string SLADurationDisplay { get { return _sla.SLADurationDisplay; } }
			public int NonSLADuration { get { return _sla.NonSLADuration; } }
			public string NonSLADurationDisplay { get { return _sla.NonSLADurationDisplay; } }
			public bool IsCompliant { get { return _sla.IsCompliant; } }
			public string PriorityIndicator { get { return _sla.PriorityIndicator; } }			
			public DateTime? PriorityDate { get { return _sla.PriorityDate; } }
			public SLATriggerPointEnum StartPoint { get { return _sla.StartPoint; } }
			public string StartPointDesc { get { return _sla.StartPointDesc; } }
			public SLATriggerPointEnum EndPoint { get { return _sla.EndPoint; } }
			public string EndPointDesc { get { return _sla.EndPointDesc; } }
			public DateTime? ProcessDate { get { return _process.ProcessDate; } }
			public PackProcessAreaEnum Process { get { return _process.Process; } }
			public string ProcessName { get { return _process.ProcessName; } }
			/// <summary>
			/// Returns a non-nullable field, so this is never null; zero stands for no elapsed time
			/// or no dated point.
			/// </summary>
			public TimeSpan? TimeSinceSLAStart { get { return _timeSinceSLAStart; } }
			public string TimeSinceSLAStartFormatted { get { return _timeSinceSLAStartFormatted; } }
		}
		#endregion
	}
}
