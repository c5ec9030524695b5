/*
 * Displays the multi-site review report. On navigation it creates the common header data, and
 * SetFilter opens the filter view in the popup region, passing the same Filter object.
 * DispatchSearchRequest sends that filter to the data service unless IsCancelSearch is set.
 * BindDataSources feeds the results plus a one-item header data set to the ReportViewer.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	/// <summary>
	/// KeepAlive false lets Prism remove this view from its region once it is deactivated instead
	/// of keeping it cached.
	/// </summary>
	[Export(typeof(IMultiSiteReviewReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class MultiSiteReviewReportViewModel : ReportSearchResultsViewModel<ReportMultiSiteReviewFilterDTO,
		ReportMultiSiteReviewDTO>, IMultiSiteReviewReportViewModel
	{
		[ImportingConstructor]
		public MultiSiteReviewReportViewModel(IAuthorizationService ass): base(ass)
		{}

		public override void OnNavigatedToView(NavigationContext navigationContext,  Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			ReportCommonDataViewModel = new ReportCommonDataViewModel("Multi-Site Review");
		}

		protected override void SetFilter()
		{
			// Cleared before the popup opens so that a cancel left over from an earlier filter
			// session does not suppress the next search.
			Filter.IsCancelSearch = false;
			NavigateToView("PopupRegion", "MultiSiteReviewReportFilterView", null, Filter);
		}

		protected override void CreateDefaultFilter(Action<ReportMultiSiteReviewFilterDTO> callback)
		{
			base.CreateDefaultFilter((filter) =>
			{
				filter.DateFrom = DateTime.Today;
				callback.Invoke(filter);
			});
			Filter.ProcessingSiteIds = null;
		}

		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportMultiSiteReviewDTO>> callback)
		{
			// Returns without invoking the callback, so no results are delivered for a cancelled
			// search.
			if (Filter.IsCancelSearch)
			{
				return;
			}
			DataService.DispatchRequest<SearchReportMultiSiteReviewRequest, ReportMultiSiteReviewResponse>(
				new SearchReportMultiSiteReviewRequest
				{
					EntityFilter = Filter
				},
				callback);
		}

		public override void BindDataSources(ReportViewer reportViewer)
		{
			BindDataSource(reportViewer, "Results", Results);

			// With only DateFrom set, the line reads "Multi-Site Review From: " plus the
			// day-month-year date; with neither date set, it stays empty.
			string header = string.Empty;
			if (Filter.DateFrom.HasValue || Filter.DateTo.HasValue)
			{
				header += "Multi-Site Review";
				if (Filter.DateFrom.HasValue)
				{
					header += " From: " + Filter.DateFrom.Value.ToString("dd-MM-yyyy");
				}
				if (Filter.DateTo.HasValue)
				{
					header += " To: " + Filter.DateTo.Value.ToString("dd-MM-yyyy");
				}
			}
			ReportCommonDataViewModel.ReportTitleLine2 = header;
			// The header object is bound as a one-item list under the data set name ReportData.
			List<ReportCommonDataViewModel> ds = new List<ReportCommonDataViewModel>();
			ds.Add(ReportCommonDataViewModel);
			BindDataSource(reportViewer, "ReportData", ds);
		}

		public override string Title { get { return "Report Viewer - Multi-Site Review Report"; } }

		public override string ReportName { get { return "MultiSiteReviewReport"; } }
		
		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}

		protected override void OnViewGotFocus()
		{
			// Focus handling re-expands the filter on gaining focus and collapses it on losing
			// focus.
			base.OnViewGotFocus();
			//bring back expanded filter
			SetVisibility(true);
		}

		protected override void OnViewLostFocus()
		{
			//minmize any expanded filter
			SetVisibility(false);
			base.OnViewLostFocus();
		}
	}
}
