/*
 * Drives the item turn-around times report. It seeds a default filter with an end date from today
 * and the default site, and opens the filter popup. Unless the filter is marked cancelled, it
 * sends the search request. It then binds the result rows plus one summary row to a ReportViewer.
 * The summary holds the overall and unlocked-only average durations, optional per-transfer-point
 * averages, where end times were recorded, and a title line built from the date ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(IPackDurationReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
	public sealed class PackDurationReportViewModel
		: ReportSearchResultsViewModel<ReportPackDurationFilterDTO, ReportPackDurationDTO>, IPackDurationReportViewModel
	{
		[ImportingConstructor]
		public PackDurationReportViewModel( IAuthorizationService ass )
			: base( ass )
		{
		}

		public override void OnNavigatedToView( NavigationContext navigationContext, Action callback )
		{
			base.OnNavigatedToView( navigationContext, callback );

			// A new summary object is made on each navigation, so values from an earlier visit do
			// not carry over; BindDataSources fills it later.
			ReportCommonDataViewModel = new ReportCommonDataViewModel( "Item Turn Around Times" );
		}

		protected override void SetFilter()
		{
			// The flag is cleared before the popup opens; DispatchSearchRequest only searches
			// while it stays false.
			Filter.IsCancelSearch = false;

			NavigateToView
				(
					"PopupRegion",
					"PackDurationReportFilterView",
					null,
					Filter
				);
		}

		protected override void CreateDefaultFilter( Action<ReportPackDurationFilterDTO> callback )
		{
			base.CreateDefaultFilter( filter =>
			{
				filter.EndDateFrom = DateTime.Today;
				callback( filter );
			} );

			// The site list is replaced, not appended to, so after defaults are built the filter
			// holds exactly one site: the default site location.
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add( AuthorizationService.DefaultSiteLocationId );
		}

		protected override void DispatchSearchRequest( Action<SearchEntityResponse<ReportPackDurationDTO>> callback )
		{
			// When the search is cancelled, the callback is never invoked.
			if( !Filter.IsCancelSearch )
			{
				DataService.DispatchRequest<SearchReportPackDurationRequest, ReportPackDurationResponse>( new SearchReportPackDurationRequest() { EntityFilter = Filter }, callback );
			}
		}

		public override void BindDataSources( ReportViewer reportViewer )
		{
			base.BindDataSource( reportViewer, "Packs", Results );

			// The summary is cleared first, so a search with no (unlocked) rows shows none.
			ReportCommonDataViewModel.StringOne = string.Empty;
			ReportCommonDataViewModel.StringTwo = string.Empty;
			ReportCommonDataViewModel.StringThree = string.Empty;
			ReportCommonDataViewModel.QuantityOne = 0;
			if( Results.Any() )
			{
				if( Filter.GroupByTransferPoint )
				{
					foreach( var item in Results )
					{
						// Grouping options are copied onto every row so each row carries them into
						// the report.
						item.GroupByTransferPoint = true;
						item.SeparatePagePerTransferPoint = Filter.SeparatePagePerTransferPoint;
					}
					foreach( var trId in Results.Select( x => x.TransferPointId ).Distinct() )
					{
						var theseResults = Results.Where( x => x.TransferPointId == trId );
						// The per-point average counts only unlocked rows, but the text is written
						// to every row of that point. If all its rows were locked, every row gets
						// "N/a".
						var unlockedResult = Results.Where( x => x.TransferPointId == trId && x.WasLocked == false );
						if( unlockedResult != null && unlockedResult.Any() )
						{
							var avgDuration = unlockedResult.Average( x => x.Duration );
							var timeText = GetTimeFromMinutes( avgDuration );
							foreach( var item in theseResults )
							{
								item.AvgTimeForUnlockedTransferPoint = timeText;
							}
						}
						else
						{
							foreach( var item in theseResults )
							{
								item.AvgTimeForUnlockedTransferPoint = "N/a";
							}
						}
					}
				}
				// Average throws on an empty sequence, so it must stay inside the Any check. With
				// no results, the summary strings stay cleared.
				var avg = Results.Average( x => x.Duration );
				// StringOne averages all rows, locked ones included. QuantityOne and StringTwo
				// cover unlocked rows only and stay cleared if there are none.
				ReportCommonDataViewModel.StringOne = GetTimeFromMinutes( avg );
				var unlockedRes = Results.Where( x => x.WasLocked == false );
				if( unlockedRes != null && unlockedRes.Any() )
				{
					ReportCommonDataViewModel.QuantityOne = unlockedRes.Count();
					avg = unlockedRes.Average( x => x.Duration );
					ReportCommonDataViewModel.StringTwo = GetTimeFromMinutes( avg );
				}
				// "Autoclave" means no row was recorded at despatch, "Despatch" means every row
				// was, and "End" covers a mix.
				if( Results.All( x => x.RecordedAtDespatch == false ) )
				{
					ReportCommonDataViewModel.StringThree = "Autoclave";
				}
				else if( Results.All( x => x.RecordedAtDespatch == true ) )
				{
					ReportCommonDataViewModel.StringThree = "Despatch";
				}
				else
				{
					ReportCommonDataViewModel.StringThree = "End";
				}
			}

			var startDateText = ReportCommonDataViewModel.SetDateTimeTitle( Filter.StartDateFrom, Filter.StartDateTo, Filter.StartTimeFrom, Filter.StartTimeTo, false );
			var endDateText = ReportCommonDataViewModel.SetDateTimeTitle( Filter.EndDateFrom, Filter.EndDateTo, Filter.EndTimeFrom, Filter.EndTimeTo, false );

			// Each part is added only when its date text is non-empty, and the line break is added
			// only when both parts are present.
			ReportCommonDataViewModel.ReportTitleLine2 = String.Empty;
			if( !String.IsNullOrEmpty( startDateText ) )
			{
				ReportCommonDataViewModel.ReportTitleLine2 += "Return " + startDateText;
			}
			if( !String.IsNullOrEmpty( endDateText ) )
			{
				if( !String.IsNullOrEmpty( startDateText ) )
				{
					ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
				}
				ReportCommonDataViewModel.ReportTitleLine2 += "Despatch " + endDateText;
			}

			// The summary is wrapped in a one-item list so it can be bound under "ReportData".
			var data = new List<ReportCommonDataViewModel>();
			data.Add( ReportCommonDataViewModel );
			base.BindDataSource( reportViewer, "ReportData", data );
		}

		public override string Title { get { return "Report Viewer - Item Turn Around Times Report"; } }

		public override string ReportName
		{
			get
			{
				return "PackDurationReport";
			}
		}

		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}

		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();
			SetVisibility( true );
		}

		protected override void OnViewLostFocus()
		{
			// Hiding happens before the base handler runs, mirroring OnViewGotFocus, which shows
			// the view after the base call.
			SetVisibility( false );
			base.OnViewLostFocus();
		}

		private string GetTimeFromMinutes( double minutes )
		{
			// Whole days are folded into hours, and leftover seconds are rounded to the nearest
			// minute. For example, 90.5 minutes is 1 h 30 m 30 s, which becomes 1 h 31 m and gives
			// "1 h  31 m". 1500 minutes is 1 day 1 hour and gives "25 h  0 m".
			TimeSpan span = TimeSpan.FromMinutes( minutes );

			// Round up if seconds are greater than or equal to 30
			if( span.Seconds >= 30 )
			{
				span = span.Add( new TimeSpan( 0, 0, 30 ) );
			}
			return ( ( int ) ( span.Days * 24 + span.Hours ) ).ToString() + " h  " + span.Minutes.ToString() + " m";
		}
	}
}
