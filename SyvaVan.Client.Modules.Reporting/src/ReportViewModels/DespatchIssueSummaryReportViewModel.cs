/*
 * Runs the despatch issues and billings summary report, counted by issue line items, over the same
 * filter and request types as the charges breakdown report. CreateDefaultFilter sets today's date,
 * the user's default site and the summary count. SetFilter opens the shared filter popup, and
 * DispatchSearchRequest queries the data service unless the search was cancelled. BindDataSources
 * supplies the result rows, a one-row header model and the culture report parameter. The header
 * model comes from OnNavigatedToView, which must run before binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Despatch-Issues & Billings Report view model
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IDespatchIssueSummaryReportViewModel))]
    public sealed class DespatchIssueSummaryReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchIssueSummaryReportViewModel
    {
        [ImportingConstructor]
        public DespatchIssueSummaryReportViewModel(IAuthorizationService ass)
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
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Issues & Billings - Summary By Item");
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
                // Date and time default to independent, though BindDataSources does not read this
                // link flag when it builds the title.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;

                // Invoke the callback delegate with filter.
                callback(filter);
            });

            // This runs after base.CreateDefaultFilter returns and acts on the Filter property,
            // not the lambda's filter. Any site list is replaced by the user's default site alone.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            // The summary counts issue line items unless this value is changed before the search.
            // The whole Filter, including this value, is sent as the request's EntityFilter.
            Filter.SummaryCount = ReportFilterLookupsEnum.IssueLineItems;
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
        {
            // While the search is cancelled, no request is sent and the callback is never called,
            // so the caller gets no response.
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

            // Passing false builds the second title line with time unlinked from date, whatever
            // IsTimeLinkedToDate holds.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            
            var common = new List<ReportCommonDataViewModel>();
            common.Add(ReportCommonDataViewModel);
            // The header model goes in as a one-item list so it binds like the result rows.
            BindDataSource(reportViewer, "ReportData", common);

            // The culture setting reaches the report as a raw string parameter named "culture" and
            // is not parsed into a CultureInfo here.
            ReportParameter culture = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.Culture));
            reportViewer.LocalReport.SetParameters(culture);
        }

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Report Viewer - Despatch - Issues & Billings Report"; }
        }

        public override string ReportName
        {
            get { return "DespatchIssueSummaryReport"; }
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
