/*
 * View model for the IAP packing history report. It builds a default filter dated today and scoped
 * to the user's default site, and opens the filter popup. It sends the search to the data service
 * unless the search was cancelled, then binds the results and one row of title data to the report
 * viewer. Report visibility follows view focus.
 */
using System;
using System.Collections.Generic;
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

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IIAPPackingReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPPackingReportViewModel :
        ReportSearchResultsViewModel<ReportIAPPackingFilterDTO, ReportIAPPackingDTO>,
        IIAPPackingReportViewModel
    {
        [ImportingConstructor]
        public IAPPackingReportViewModel(IAuthorizationService ass) : base(ass) 
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A new title holder is created on every navigation, after the base handling, so
            // header data from an earlier visit is not carried over.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Packing History");
        }

        protected override void SetFilter()
        {
            // The cancel flag is cleared before the popup opens, so an earlier cancel does not
            // block this search unless the flag is set again before DispatchSearchRequest runs.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "IAPPackingReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportIAPPackingFilterDTO> callback)
        {
            // DateFrom is stamped to the start of today inside the delegate, before the caller
            // receives the filter.
            base.CreateDefaultFilter(delegate(ReportIAPPackingFilterDTO filter)
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Any existing site list on Filter is replaced by a one-element list holding the
            // user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<ReportIAPPackingDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                IDispatcherService service = DataService;
                SearchReportIAPPackingRequest request =
                    new SearchReportIAPPackingRequest {
                        EntityFilter = Filter
                    };
                service.DispatchRequest<SearchReportIAPPackingRequest, ReportIAPPackingResponse>(request, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            // The second title line is built from the filter's date and time range just before
            // binding, so it matches the filter used for this search.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The single title object is wrapped in a list so that the "ReportData" data source
            // gets exactly one row.
            List<ReportCommonDataViewModel> reportDatas = new List<ReportCommonDataViewModel>();
            reportDatas.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportDatas);
        }

        public override string Title
        {
            get { return "Report Viewer - IAP Area - Packing Item History Report"; }
        }

        public override string ReportName
        {
            get { return "IAPPackingReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // On gaining focus, the report is shown after the base handling. On losing focus it is
            // hidden before the base handling, the reverse order.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
