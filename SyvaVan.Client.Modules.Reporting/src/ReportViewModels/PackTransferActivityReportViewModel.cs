/*
 * Drives the viewer for the item transfer activity report. It sets filter defaults, opens the
 * filter popup, sends the search request, and binds the returned rows and a common header object
 * to the report. The Filter object is passed to the popup, and its IsCancelSearch flag decides
 * whether DispatchSearchRequest sends anything. Focus events switch visibility through
 * SetVisibility.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// KeepAlive false makes Prism remove the view from its region once it is deactivated instead
    /// of keeping it alive.
    /// </summary>
    [Export(typeof(IPackTransferActivityReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackTransferActivityReportViewModel : ReportSearchResultsViewModel<ReportPackTransferActivityFilterDTO, ReportPackTransferActivityDTO>, 
    IPackTransferActivityReportViewModel
    {
        [ImportingConstructor]
        public PackTransferActivityReportViewModel(IAuthorizationService ass)  : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Created after the base navigation handling, carrying the report heading that
            // BindDataSources later extends with a date line.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Transfer Activity");   
        }

        protected override void SetFilter()
        {
            // Cleared so that an earlier cancellation does not block the next search, because
            // DispatchSearchRequest sends nothing while the flag is true.
            Filter.IsCancelSearch = false;

            NavigateToView("PopupRegion", "PackTransferActivityReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackTransferActivityFilterDTO> callback)
        {
            // Only the start date is defaulted to the start of today; the end date and times keep
            // whatever the base filter sets.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;

                callback(filter);
            });
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackTransferActivityDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportPackTransferActivityRequest, ReportPackTransferActivityResponse>(new SearchReportPackTransferActivityRequest { EntityFilter = Filter }, (callback));
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Sources are bound by name, so "Packs" and "ReportData" must match datasets in the
            // TransferPackActivityReport definition.
            base.BindDataSource(reportViewer, "Packs", Results);

            // The second title line describes the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The shared header data is wrapped in a one-item list so it can be bound like the
            // result rows.
            List<ReportCommonDataViewModel> viewModels = new List<ReportCommonDataViewModel>();
            viewModels.Add(this.ReportCommonDataViewModel);

            base.BindDataSource(reportViewer, "ReportData", viewModels);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Transfer Activity Report"; }
        }

        public override string ReportName
        {
            get
            {
                return "TransferPackActivityReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Visibility follows focus: the view is shown when it gains focus and hidden before
            // the base lost-focus handling runs.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);

            base.OnViewLostFocus();
        }
    }
}
