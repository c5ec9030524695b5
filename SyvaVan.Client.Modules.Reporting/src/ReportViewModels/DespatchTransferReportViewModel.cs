/*
 * Supplies the item transfer report screen: a default filter for today at the user's default site,
 * a filter popup, a search request and the binding of results to a ReportViewer. Its overrides are
 * hooks of the generic search-results base class, and the shared Filter object links them. The
 * popup receives that Filter, the search sends it, and the report title is built from its dates
 * and times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// KeepAlive false lets Prism drop this instance from its region once deactivated, so each
    /// navigation gets a fresh view model.
    /// </summary>
    [Export(typeof(IDespatchTransferReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchTransferReportViewModel :
    ReportSearchResultsViewModel<ReportDespatchTransferFilterDTO, ReportDespatchTransferDTO>, IDespatchTransferReportViewModel
    {
        [ImportingConstructor]
        public DespatchTransferReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            this.IsFocused = true;
            // Created again on every navigation; BindDataSources later fills its second title line
            // and binds it.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Transfer Report");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancel before the popup opens, since DispatchSearchRequest skips
            // the search while this flag is set.
            this.Filter.IsCancelSearch = false;

            // The popup gets this.Filter as its navigation parameter.
            this.NavigateToView(RegionNames.PopupRegion, "DespatchTransferReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchTransferFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;

                // Set on the filter handed to the callback, before the caller receives it; the
                // site list is replaced, never appended to.
                filter.ProcessingSiteIds = new List<Guid>();
                // The default filter covers one site, the user's default site location.
                filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

                callback(filter);   
            });
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchTransferDTO>> callback)
        {
            // When cancelled, no request is sent and the callback is never called.
            if (!this.Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportDespatchTransferRequest, ReportDespatchTransferResponse>(
                    new SearchReportDespatchTransferRequest() { EntityFilter = this.Filter },
                    callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", this.Results);

            // Uses the filter's current dates and times, so it must run after the search.
            this.ReportCommonDataViewModel.ReportTitleLine2 =
            this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo,
            this.Filter.TimeFrom, this.Filter.TimeTo, this.Filter.IsTimeLinkedToDate);

            // The report's data source takes a list, so the single title record goes in as a
            // one-item list.
            List<ReportCommonDataViewModel> items = new List<ReportCommonDataViewModel>();
            items.Add(this.ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", items);
        }

        public override string Title { get { return "Report Viewer - Item Transfer Report"; } }
        public override string ReportName { get { return "DespatchTransferReport"; } }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Visibility is set after the base handler when focus arrives, and before it when
            // focus is lost.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);

            base.OnViewLostFocus();
        }
    }
}
