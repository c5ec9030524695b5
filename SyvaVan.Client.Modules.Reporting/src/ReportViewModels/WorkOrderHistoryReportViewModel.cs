/*
 * Drives the Work Order History report, built on the generic report search base for its filter and
 * result types. Navigating to it sets focus and a fresh common-data object, and SetFilter opens
 * the filter popup. The default filter starts today and is limited to the user's default site. A
 * search is dispatched only while the filter is not cancelled. After results arrive,
 * BindDataSources feeds them and the common title data to the report viewer.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported under its interface for MEF; KeepAlive = false lets Prism drop the instance from
    /// the region once it is deactivated.
    /// </summary>
    [Export(typeof(IWorkOrderHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WorkOrderHistoryReportViewModel : ReportSearchResultsViewModel <ReportWorkOrderHistoryFilterDTO, ReportWorkOrderHistoryDTO>, IWorkOrderHistoryReportViewModel
    {
        [ImportingConstructor]
        public WorkOrderHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        # region parent override methods and properties

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            this.IsFocused = true;

            // A new common-data object is made on every navigation; BindDataSources later fills
            // its second title line from the filter.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Work Order History");

        }
        
        protected override void SetFilter()
        {
            // Cleared before the popup opens so a cancel from an earlier filter session does not
            // block the next search in DispatchSearchRequest.
            Filter.IsCancelSearch = false;
            
            NavigateToView("PopupRegion", 
                                "WorkOrderHistoryReportFilterView", 
                                null, 
                           Filter);
        }

        /// <summary>
        /// Base builds the filter and runs the lambda, which sets DateFrom to the start of today before handing
        /// the filter on, so the default search starts today.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWorkOrderHistoryFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportWorkOrderHistoryFilterDTO filter) =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Replaces any site list on the filter with one holding just the authorised user's
            // default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWorkOrderHistoryDTO>> callback)
        {
            // When the search is cancelled nothing is dispatched and the callback is never
            // invoked.
            if (!this.Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportWorkOrderHistoryRequest, ReportWorkOrderHistoryResponse>(
                    new SearchReportWorkOrderHistoryRequest { EntityFilter = this.Filter },
                    callback);
            }
        }      

        # endregion parent override methods and properties

        # region public methods assigned to properties

        public override void BindDataSources(ReportViewer reportViewer)
        {

            // Search results are bound under the data set name "Packs".
            BindDataSource(reportViewer, "Packs", Results);

            // Calculate the From and To dates to be used as the Report Title - depends on whether first and/or second date fields are being used in the filter
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The single common-data object is wrapped in a one-item list so it can be bound as a
            // data set like Results.
            List<ReportCommonDataViewModel> reportCommonDataViewModelList = new List<ReportCommonDataViewModel>();
            reportCommonDataViewModelList.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModelList);
        }

        # endregion public methods assigned to properties

        # region public properties

        public override string Title
        {
            get { return "Report Viewer - Work Order History Report"; }
        }

        public override string ReportName
        {
            get { return "WorkOrderHistoryReport"; }
        }

        # endregion public properties

        # region navigation event handlers

        protected override void OnViewDeactivated()
        {
            
            base.OnViewDeactivated();
        }
             

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Visibility follows focus: it is shown after the base got-focus handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // It is hidden before the base lost-focus handling runs.
            SetVisibility(false);

            base.OnViewLostFocus();
        }

        # endregion navigation event handlers
    }
}
