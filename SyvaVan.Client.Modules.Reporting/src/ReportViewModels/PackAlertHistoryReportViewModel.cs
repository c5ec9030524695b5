/*
 * Backs the item alert history report: it seeds a filter with today's date and the user's default
 * site, opens a popup filter view, and sends the search request with that filter unless the search
 * was cancelled. Results, plus a one-element list holding the shared title data, are bound to the
 * report viewer's "Packs" and "ReportData" sources. The view's visibility follows its focus.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Represents the ViewModel for the ReportView
    /// </summary>
	[Export(typeof (IPackAlertHistoryReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class PackAlertHistoryReportViewModel :
        ReportSearchResultsViewModel<ReportPackAlertHistoryFilterDTO, ReportPackAlertHistoryDTO>, 
        IPackAlertHistoryReportViewModel
	{
		#region Consructors
		[ImportingConstructor]
		public PackAlertHistoryReportViewModel(IAuthorizationService ass) : base(ass) { }
		#endregion Consructors

        #region Methods
        public override void OnNavigatedToView(NavigationContext navigationContext,Action callback)
		{
            base.OnNavigatedToView(navigationContext,callback);
            // A fresh title object is created on each navigation, so title lines from an earlier
            // visit are not kept.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Alert History");
        }
		
		/// <summary>
		///  Call the filter view
		/// </summary>
		protected override void SetFilter()
		{
		    // The flag is cleared before the popup opens because DispatchSearchRequest sends
		    // nothing while it is true.
		    Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackAlertHistoryReportFilterView", null, Filter);
		}

		/// <summary>
		/// This method seeds the default parameters.
		/// </summary>
		protected override void CreateDefaultFilter(Action<ReportPackAlertHistoryFilterDTO> callback)
		{
			base.CreateDefaultFilter(
			    filter =>
			    {
			        // DateFrom is set inside the callback, so it is applied before the caller's
			        // callback receives the filter.
			        filter.DateFrom = DateTime.Today;
			        callback(filter);
			    });
			// Runs after the base call returns and replaces any site list with one holding only
			// the default site.
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
		}
        
        /// <summary>
        /// Method invoked when a search needs to be called.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackAlertHistoryDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (Filter.IsCancelSearch == false)
            {
                DataService.DispatchRequest<SearchReportPackAlertHistoryRequest,
                     ReportPackAlertHistoryResponse>(new SearchReportPackAlertHistoryRequest { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
           
            // The second title line is built from the filter's date and time range on every bind,
            // so it reflects the latest filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The title object is wrapped in a one-element list so it can be bound as a data
            // source.
            var repData = new List<ReportCommonDataViewModel> {ReportCommonDataViewModel};
            BindDataSource(reportViewer, "ReportData", repData);
        }

        #endregion Methods

        #region Properties
        public override string Title
		{
			get
			{
				return "Report Viewer - Item Alert History Report";
			}
		}

		public override string ReportName
		{
			get
			{
				return "PackAlertHistoryReport";
			}
		}
        #endregion Properties

        #region Overrides of EntitySearchDataViewModel<ReportPackAlertHistoryFilterDTO,ReportPackAlertHistoryDTO>

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is shown after the base focus handling but hidden before the base
            // lost-focus handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
}
