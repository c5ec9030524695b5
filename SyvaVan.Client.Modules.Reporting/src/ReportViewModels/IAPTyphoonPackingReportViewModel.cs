/*
 * Runs the IAP typhoon packing history report. It builds a default filter dated from today and
 * limited to the user's default site, then opens a popup filter view. It sends the search request
 * only while the filter is not flagged as cancelled, and binds the results to a report viewer.
 * OnNavigatedToView creates the shared header model that BindDataSources fills with a date and
 * time subtitle, so navigation has to happen before binding.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests; 
using SyvaVan.Common.Requests.Report; 
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using System.Collections.Generic;   

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IIAPTyphoonPackingReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPTyphoonPackingReportViewModel :
        ReportSearchResultsViewModel<ReportIAPTyphoonPackingFilterDTO, ReportIAPTyphoonPackingDTO>,
        IIAPTyphoonPackingReportViewModel
    {
        [ImportingConstructor]
        public IAPTyphoonPackingReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The header model is created after the base navigation, so each visit starts with a
            // fresh one; BindDataSources relies on it being non-null.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Typhoon Packing History");

        }


        protected override void SetFilter()
        {
            // Clearing the flag before the popup opens lets the next DispatchSearchRequest go out.
            Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "IAPTyphoonPackingReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportIAPTyphoonPackingFilterDTO> callback)
        {
            base.CreateDefaultFilter(delegate(ReportIAPTyphoonPackingFilterDTO filter)
            {
                // DateFrom takes the start of today; DateTo is left
                // as the base default produced it.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // This runs after the base call returns and replaces any site list on the current
            // Filter with one entry, the user's default site location.
            Filter.ProcessingSiteIds = new List<Guid>();

            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }



        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportIAPTyphoonPackingDTO>> callback)
        {

            // When the flag is true, the request is skipped and the callback is never handed to
            // the data service.
            if (Filter.IsCancelSearch==false)
            {
                this.DataService.DispatchRequest<SearchReportIAPTyphoonPackingViewRequest, ReportIAPTyphoonPackingResponse>(
                     new SearchReportIAPTyphoonPackingViewRequest
                     {
                         EntityFilter = this.Filter
                     },
                     callback);

            }

        }

        public override void BindDataSources(Microsoft.Reporting.WinForms.ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // The subtitle is built from the filter's date and time range at bind time, so it
            // reflects the filter as it stands when the report is bound.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo);

            // The header model is wrapped in a one-element list, so the ReportData dataset gets
            // exactly one row.
            List<ReportCommonDataViewModel> dataSource = new List<ReportCommonDataViewModel>();

            dataSource.Add(ReportCommonDataViewModel);

             
            BindDataSource(reportViewer, "ReportData", dataSource);

        }

        public override string Title
        {
            get
            {
                return "Report Viewer - IAP Area - Typhoon Packing Item History Report";
            }
        }

        public override string ReportName
        {
            get { return "IAPTyphoonPackingReport"; }
        }


        #region View Events
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is switched on after the base focus handling, and switched off before the
        /// base lost-focus handling.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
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
