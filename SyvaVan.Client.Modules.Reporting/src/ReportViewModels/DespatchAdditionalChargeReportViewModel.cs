/*
 * Runs the despatch charges breakdown report over the same filter and request types as the issues
 * summary report. CreateDefaultFilter sets today's date and the user's default site. SetFilter
 * opens the shared filter popup, and DispatchSearchRequest sends the filter to the data service
 * unless the search was cancelled. BindDataSources passes the result rows and a one-row header
 * model to the report viewer. That header model is created in OnNavigatedToView, so navigation
 * must happen before binding.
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
using System.Globalization;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Despatch - Charges Breakdown Report view model.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IDespatchAdditionalChargeReportViewModel))]
    public sealed class DespatchAdditionalChargeReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchAdditionalChargeReportViewModel
    {
        [ImportingConstructor]
        public DespatchAdditionalChargeReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Call the base method to ensure the system set the region context.
            base.OnNavigatedToView(navigationContext, callback);

            // Set the report common data view model.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Charges Breakdown Report");
        }

        #region Methods

        protected override void SetFilter()
        {
            // Clearing the cancel flag before the popup opens lets an earlier cancelled search run
            // again, unless the flag is set once more before DispatchSearchRequest reads it.
            Filter.IsCancelSearch = false;

            NavigateToView("PopupRegion", "DespatchIssueReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                // Set the defaults.
                filter.DateFrom = DateTime.Today;
                // By default, time bounds are kept separate from the date range, and the title
                // line in BindDataSources follows this link flag.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;

                // Invoke the callback delegate with filter.
                callback(filter);
            });

            // This runs after base.CreateDefaultFilter returns and writes to the Filter property,
            // not to the lambda's filter. It replaces any site list with one entry, the user's
            // default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
        {
            // While the search is cancelled, no request is sent and the callback is never called.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportDespatchIssueRequest, ReportDespatchIssueResponse>(new SearchReportDespatchIssueRequest() { EntityFilter = Filter }, (response) =>
                {
                    callback(response);
                });
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // The constructor throws if .NET does not recognise the stored culture name. For
            // "en-GB", StringOne becomes "(£)", the currency label shown in the report.
            CultureInfo culture = new CultureInfo(SettingService.GetSystemSettingString(SystemSettingEnum.Culture));
            ReportCommonDataViewModel.StringOne = "(" + culture.NumberFormat.CurrencySymbol + ")";

            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            // The header model is wrapped in a one-item list so it binds as a data source in the
            // same way as the result rows.
            var common = new List<ReportCommonDataViewModel>();
            common.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", common);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Report Viewer - Despatch - Charges Breakdown Report"; }
        }

        public override string ReportName
        {
            get { return "DespatchAdditionalChargeReport"; }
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
            // Visibility is raised after the base focus handling and lowered before the base
            // lost-focus handling, so the two handlers unwind in reverse order.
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
