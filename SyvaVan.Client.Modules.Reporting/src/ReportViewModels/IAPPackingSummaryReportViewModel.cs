/*
 * Drives the IAP packing history summary report, from the filter popup through to the bound report
 * viewer. On navigation it creates the shared header object that carries the report title. The
 * default filter starts at today and limits processing sites to the user's default site location.
 * A search request is sent only when the filter popup was not cancelled. Results are bound under
 * "Packs" and the one-row header under "ReportData". The view is shown when it gains focus and
 * hidden when it loses it.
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

    #region IAPPackingSummaryReportViewModel
    [Export(typeof (IIAPPackingSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPPackingSummaryReportViewModel : ReportSearchResultsViewModel<ReportIAPPackingFilterDTO, ReportIAPPackingSummaryDTO>
                                        , IIAPPackingSummaryReportViewModel
    {
        #region constructors
        [ImportingConstructor]
        public IAPPackingSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }
        #endregion

        #region methods

        #region --- Initialisation ---
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // BindDataSources later writes the second title line onto this object, so it must
            // exist before any binding.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Packing History Summary");
        }

        protected override void SetFilter()
        {
            // DispatchSearchRequest sends nothing while this flag is true, so a cancel left from
            // an earlier popup would block the next search. The filter instance itself is passed
            // to the popup view.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "IAPPackingSummaryReportFilterView", null, Filter);
        }


        protected override void CreateDefaultFilter(Action<ReportIAPPackingFilterDTO> callback)
        {
            // The lambda runs inside the base call, so DateFrom defaults to the start of today
            // before the caller gets the filter.
            base.CreateDefaultFilter(filter =>
                           {
                               filter.DateFrom = DateTime.Today;
                               callback(filter);
                           });
            // This runs after the base call has returned and replaces any existing site list with
            // one entry, the user's default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
           
        }
        #endregion

        #region --- Data Request Dispatch ---

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportIAPPackingSummaryDTO>> callback)
        {
            // When the popup was cancelled, no request goes out and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportIAPPackingSummaryRequest, ReportIAPPackingSummaryResponse>(new SearchReportIAPPackingSummaryRequest { EntityFilter = Filter }, callback);
            }
        }
        #endregion

        #endregion
        #region --- Data Sources ---
        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            // The date and time line is computed at binding time from the current filter values.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The header data source takes a collection, so the single common-data object is
            // wrapped in a one-element list.
            List<ReportCommonDataViewModel> headerData = new List<ReportCommonDataViewModel>();
            headerData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", headerData);
        }

        #endregion
        #region properties


        public override string Title
        {
            get { return "Report Viewer - IAP Area - Packing Item History Summary Report"; }
        }


        public override string ReportName
        {
            get { return "IAPPackingSummaryReport"; }
        }

        #endregion

        #region IView Methods

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is set after base focus handling here, but before it in OnViewLostFocus.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
    #endregion
}
