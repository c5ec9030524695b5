/*
 * Runs the wash area washer status report. It follows the same search-then-bind flow as the
 * despatch reports, but with its own filter, request and result types. CreateDefaultFilter sets
 * today's date and the user's default site, and SetFilter opens the wash area filter popup.
 * DispatchSearchRequest queries the data service unless the search was cancelled. BindDataSources
 * binds the washer rows together with a one-row header model created in OnNavigatedToView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Wash Area-Washer Status Report view model.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IWashAreaStatusReportViewModel))]
    public sealed class WashAreaStatusReportViewModel : ReportSearchResultsViewModel<ReportWashAreaStatusFilterDTO, ReportWashAreaStatusDTO>, IWashAreaStatusReportViewModel
    {
        [ImportingConstructor]
        public WashAreaStatusReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Call the base method to ensure the system set the region context.
            base.OnNavigatedToView(navigationContext, callback);

            // Set the view model to be focused.
            IsFocused = true;

            // Set the report common data view model.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Washer Status");
        }

        #region Methods

        protected override void SetFilter()
        {
            // Clearing the cancel flag before the popup opens lets an earlier cancelled search run
            // again, unless the flag is set again before DispatchSearchRequest reads it.
            Filter.IsCancelSearch = false;

            NavigateToView("PopupRegion", "WashAreaStatusReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaStatusFilterDTO> callback)
        {
            // Only the start date gets a default here; unlike the despatch filters, no time-link
            // flags are set.
            base.CreateDefaultFilter((filter) =>
            {
                // Set the defaults.
                filter.DateFrom = DateTime.Today;                
            
                // Invoke the callback delegate with filter.
                callback(filter);
            });

            // This runs after base.CreateDefaultFilter returns and writes to the Filter property,
            // so any site list is replaced by the user's default site alone.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaStatusDTO>> callback)
        {
            // While the search is cancelled, no request goes out and the callback is never
            // invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportWashAreaStatusRequest, ReportWashAreaStatusResponse>(new SearchReportWashAreaStatusRequest() { EntityFilter = Filter }, (response) =>
                {
                    callback(response);
                });
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Washers", Results);

            // Passing false makes the title line treat time as unlinked to date.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            
            var common = new List<ReportCommonDataViewModel>();
            common.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", common);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Report Viewer - Wash Area - Washer Status Report"; }
        }

        public override string ReportName
        {
            get { return "WashAreaStatusReport"; }
        }

        #endregion

        #region Event Handlers

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is raised after the base handling here and lowered before it on lost
            // focus, so the two handlers unwind in reverse order.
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
