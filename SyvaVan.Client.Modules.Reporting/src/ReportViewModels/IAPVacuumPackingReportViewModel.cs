/*
 * Runs the vacuum packing history report screen: it builds a default filter for today at the
 * user's default site, shows the filter popup, sends a search request unless the filter is marked
 * cancelled, and binds the results plus a header data row to a report viewer. The code shares
 * state through Filter, Results and ReportCommonDataViewModel. BindDataSources reads
 * ReportCommonDataViewModel, which is created on navigation.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof (IIAPVacuumPackingReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPVacuumPackingReportViewModel :
        ReportSearchResultsViewModel<ReportIAPVacuumPackingFilterDTO, ReportIAPVacuumPackingDTO>,
        IIAPVacuumPackingReportViewModel
    {
        [ImportingConstructor]
        public IAPVacuumPackingReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Replaced on every navigation, so the title line set in BindDataSources starts from a
            // fresh header object.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Vacuum Packing History");
        }


        protected override void SetFilter()
        {
            // Resets the cancel flag so DispatchSearchRequest sends a request unless the flag is
            // set again before then.
            Filter.IsCancelSearch = false;

            //Instruct the module controller to show us in the popup region.
            NavigateToView("PopupRegion", "IAPVacuumPackingReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportIAPVacuumPackingFilterDTO> callback)
        {
            // The lambda sets DateFrom to today's date on the filter the base supplies, then hands
            // that filter on to the caller.
            base.CreateDefaultFilter(filter =>
            {
                //The date from can vary so is set here
                filter.DateFrom = DateTime.Today;
                callback.Invoke(filter);
            });

            // Replaces any site list on Filter with one holding only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportIAPVacuumPackingDTO>> callback)
        {
            // When cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportIAPVacuumPackingViewRequest, ReportIAPVacuumPackingResponse>(new SearchReportIAPVacuumPackingViewRequest
                {
                    EntityFilter = Filter
                }, callback);
            }
        }


        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // Rebuilt on each bind from the filter's date and time range, so the header follows
            // the current filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom,
                Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The single header object is wrapped in a one-item list so it binds as a one-row data
            // source.
            List<ReportCommonDataViewModel> reportCommonData = new List<ReportCommonDataViewModel>();
            reportCommonData.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportCommonData);
        }

        #region Properties

        public override string Title
        {
            get { return "Report Viewer - IAP Area - Vacuum Packing Item History Report"; }
        }

        public override string ReportName
        {
            get { return "IAPVacuumPackingReport"; }
        }

        #endregion

        #region Region Events

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Hidden before the base handler runs; the visibility is shown again only after the
            // base got-focus handler.
            SetVisibility(false);

            base.OnViewLostFocus();
        }

        #endregion
    }
}
