/*
 * Drives the despatch stock summary report screen: it opens the filter popup with its Filter,
 * sends the search request unless the search is marked cancelled, and binds results and header
 * data to the report viewer. Its default filter matches the filter view model's: today's date,
 * time independent of date, and the user's default processing site.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using System.Collections.Generic;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// RegionMemberLifetime with KeepAlive false makes Prism remove this view from its region when
    /// it is deactivated instead of keeping it.
    /// </summary>
    [Export(typeof(IDespatchStockSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchStockSummaryReportViewModel : ReportSearchResultsViewModel<ReportDespatchStockSummaryFilterDTO, ReportDespatchStockSummaryDTO>, IDespatchStockSummaryReportViewModel
    {

        #region Constructors

        [ImportingConstructor]
        public DespatchStockSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region internal methods

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Header data is rebuilt after the base navigation on each visit and later filled in
            // by BindDataSources.
            base.ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch Component Issue Summary");
        }

        protected override void SetFilter()
        {
            // Clears IsCancelSearch, then opens the filter view in PopupRegion with this Filter as
            // the navigation parameter; DispatchSearchRequest sends nothing while the flag is set.
            this.Filter.IsCancelSearch = false;
            base.NavigateToView("PopupRegion", "DespatchStockSummaryReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchStockSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(
                filter =>
                {
                    //follow timeline filter default settings
                    filter.DateFrom = DateTime.Today;
                    filter.IsTimeIndependentFromDate = true;
                    filter.IsTimeLinkedToDate = false;

                    callback(filter);
                });

            // Same default processing site as the filter popup applies.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchStockSummaryDTO>> callback)
        {
            // When the search is cancelled the callback is never invoked, so no results arrive.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<GetReportDespatchStockSummaryRequest, ReportDespatchStockSummaryResponse>(
                    new GetReportDespatchStockSummaryRequest { EntityFilter = this.Filter },
                    callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Three bindings: the results as the Stock dataset, a one-item ReportData list
            // carrying the header and its date/time line, and CombineTP as a parameter whose bool
            // text is True or False.
            base.BindDataSource(reportViewer, "Stock", base.Results);
            base.ReportCommonDataViewModel.ReportTitleLine2 = base.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, this.Filter.IsTimeLinkedToDate);
            var data = new List<ReportCommonDataViewModel>();
            data.Add(base.ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", data);

            ReportParameter reportParameter = new ReportParameter("CombineTP", this.Filter.CombineTP.ToString());
            reportViewer.LocalReport.SetParameters(reportParameter);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Component Issue Summary Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "DespatchStockSummaryReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility follows focus: it is shown after the base handles gaining focus and
            // hidden before the base handles losing it.
            base.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            base.SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion
    }
}
