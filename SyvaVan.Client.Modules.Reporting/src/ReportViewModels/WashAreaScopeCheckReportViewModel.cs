/*
 * Runs the wash area scope manual wash and check report. Navigation creates the title data,
 * CreateDefaultFilter seeds today's date and the user's default site, SetFilter opens the popup
 * filter view, and DispatchSearchRequest sends the search unless the filter is flagged as
 * cancelled. BindDataSources binds the raw results as the "Packs" dataset and the shared title
 * data as "ReportData".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaScopeCheckReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaScopeCheckReportViewModel : ReportSearchResultsViewModel<ReportWashAreaScopeCheckFilterDTO, ReportWashAreaScopeCheckDTO>, IWashAreaScopeCheckReportViewModel
    {
        [ImportingConstructor]
        public WashAreaScopeCheckReportViewModel(IAuthorizationService ass)
            : base(ass) { }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Scope Manual Wash and Check");
        }

        protected override void SetFilter()
        {
            this.Filter.IsCancelSearch = false;
            // No query parameters are passed to this filter view.
            this.NavigateToView("PopupRegion", "WashAreaScopeCheckReportFilterView", (UriQuery)null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaScopeCheckFilterDTO> callback)
        {
            // The base method builds the filter and invokes this lambda, which sets the start date
            // to today before passing the filter on.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
            // These lines run on the Filter property after the base call returns. They replace any
            // site list with one holding only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaScopeCheckDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback never runs.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest(new SearchReportWashAreaScopeCheckRequest { EntityFilter = this.Filter },
                    (Action<ReportWashAreaScopeCheckResponse>)callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Results are bound as-is, with no grouping or counting.
            BindDataSource(reportViewer, "Packs", this.Results);

            // False is always passed for the time-linked flag, whatever the filter holds.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            List<ReportCommonDataViewModel> commonListData = new List<ReportCommonDataViewModel>();
            commonListData.Add(this.ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", commonListData);
        }

        public override string Title
        {
            get { return "Report Viewer - Wash Area - Scope Manual Wash and Check Report"; }
        }

        public override string ReportName
        {
            get { return "WashAreaScopeCheckReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is turned on after the base focus handling and turned off before the base
        /// lost-focus handling.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
