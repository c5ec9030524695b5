/*
 * Produces the item comment report. SetFilter reopens the filter in a popup view, and
 * DispatchSearchRequest sends that filter as a search request unless the filter is marked
 * cancelled. The results and a single common-data object, created on each navigation, are bound to
 * the report viewer as two data sources. The default filter limits the search to the user's
 * default site location, and report visibility follows view focus.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using ReportViewer = Microsoft.Reporting.WinForms.ReportViewer;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof (IPackCommentReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackCommentReportViewModel : ReportSearchResultsViewModel<ReportPackCommentFilterDTO, ReportPackCommentDTO>, IPackCommentReportViewModel
    {
        [ImportingConstructor]
        public PackCommentReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Created after the base navigation handling, so each visit gets a fresh common-data
            // object with this caption.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Comments");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancellation before the filter popup opens, with Filter passed as
            // its parameter.
            Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "PackCommentReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackCommentFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                                         {
                                             callback(filter);
                                         });
            // Runs after the base call returns and replaces any site list on Filter with one
            // holding only the default site location.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackCommentDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportPackCommentRequest, ReportPackCommentResponse>(
                new SearchReportPackCommentRequest { EntityFilter = Filter },
                    callback
                    );
            }
        }

        override public void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // The single common-data object is wrapped in a one-item list so it binds like a
            // collection, the same way as Results.
            var para = new List<ReportCommonDataViewModel>();
            para.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", para);
        }

        override public string Title
        {
            get { return "Report Viewer - Item Comment Report"; }
        }

        override public string ReportName
        {
            get { return "PackCommentReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling and turned off before it on
            // focus loss.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
