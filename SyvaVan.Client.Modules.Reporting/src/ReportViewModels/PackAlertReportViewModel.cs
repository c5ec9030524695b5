/*
 * Runs the item alert report. It builds a default filter with today as the creation start and the
 * user's default site, opens a filter popup, and sends a search request unless that popup
 * cancelled. It then binds the results and one row of title data to a ReportViewer.
 * BindDataSources uses the ReportCommonDataViewModel created on navigation, so navigation is
 * expected to happen before binding.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(IPackAlertReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class PackAlertReportViewModel:
		ReportSearchResultsViewModel<ReportPackAlertFilterDTO, ReportPackAlertDTO>,
		IPackAlertReportViewModel
	{
		#region Private Variables
		#endregion

		#region Constructor and Destructor

		[ImportingConstructor]
		public PackAlertReportViewModel(IAuthorizationService ass) : base(ass)
		{
		}

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Alerts");
		}

		protected override void SetFilter()
		{
			Filter.IsCancelSearch = false;
			NavigateToView("PopupRegion", "PackAlertReportFilterView", null, Filter);
		}

		protected override void CreateDefaultFilter(Action<ReportPackAlertFilterDTO> callback)
		{
			// The creation date is set inside the base callback, so the filter created by the base
			// class carries it before the caller's callback gets it.
			base.CreateDefaultFilter(filter =>
				{
					// The default creation date starts at the start of today.
					filter.CreateDateFrom = DateTime.Today;
					callback(filter);
				});

			// These lines act on the Filter property, not the callback argument, and replace any
			// site list with one entry: the default site.
			Filter.OwnerSiteIds = new List<Guid>();
			Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
		}

		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackAlertDTO>> callback)
		{
			// A cancelled popup sends no request, and the callback is then never invoked.
			if (!Filter.IsCancelSearch)
			{
				IDispatcherService dataService = DataService;
				SearchReportPackAlertRequest request = new SearchReportPackAlertRequest();
				request.EntityFilter = Filter;
				dataService.DispatchRequest(request, (Action<ReportPackAlertResponse>) callback);
			}
		}
		#endregion

		#region Overridden Methods
		public override void BindDataSources(ReportViewer reportViewer)
		{
			BindDataSource(reportViewer, "Packs", Results);

			string stretchDate = this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.CreateDateFrom, Filter.CreateDateTo, Filter.TimeFrom, Filter.TimeTo);
			string issuedDate = this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.ExpiryDateFrom, Filter.ExpiryDateTo);

			// Cleared first so a repeated bind rebuilds the title rather than appending to the
			// previous one.
			this.ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;

			if (!string.IsNullOrEmpty(stretchDate))
			{
				this.ReportCommonDataViewModel.ReportTitleLine2 += "Created " + stretchDate;
			}
			if (!string.IsNullOrEmpty(issuedDate))
			{
				// The line break goes in only when both parts exist. With only a creation range
				// the title is "Created …", with both it is two lines, and with neither it stays
				// empty.
				if (!string.IsNullOrEmpty(stretchDate))
				{
					this.ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
				}
				this.ReportCommonDataViewModel.ReportTitleLine2 += "Expiry " + issuedDate;
			}

			// The title data is bound as a one-item list because the binding takes a collection.
			List<ReportCommonDataViewModel> commonData = new List<ReportCommonDataViewModel>();
			commonData.Add(this.ReportCommonDataViewModel);
			BindDataSource(reportViewer, "ReportData", commonData);
		}
		#endregion

		#region Private Methods
		#endregion

		#region Properties
		public override string Title
		{
			get { return "Report Viewer - Item Alert Report"; }
		}

		public override string ReportName
		{
			get
			{
				return "PackAlertReport";
			}
		}
		#endregion

		#region Command Handlers
		#endregion

		#region Event Handlers

		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}

		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();
			// Visibility is shown after the base focus handling and hidden before the base
			// lost-focus handling.
			this.SetVisibility(true);
		}

		protected override void OnViewLostFocus()
		{
			this.SetVisibility(false);
			base.OnViewLostFocus();
		}

		#endregion
	}
}
