/*
 * Drives the despatch issues and billings summary-by-location report: it builds a default filter,
 * opens the shared despatch issue filter popup, sends the search request, and then shapes the
 * returned rows for the report viewer. SetFilter clears the cancel flag before the popup opens,
 * and DispatchSearchRequest checks that flag, so a cancelled popup leads to no request.
 * BindDataSources rewrites each result row's grouping name and count from the chosen summary
 * options, then binds those rows and a one-item header list whose labels it has just set.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IDespatchIssueLocationSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchIssueLocationSummaryReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchIssueLocationSummaryReportViewModel
    {
        [ImportingConstructor]
        public DespatchIssueLocationSummaryReportViewModel(IAuthorizationService ass) : base(ass) { }


        #region IDespatchIssueLocationSummaryReportViewModel Members

        /// <summary>
        /// Runs the base navigation first, then marks the view focused and gives it a fresh header
        /// object, so labels set on an earlier instance are not carried into this navigation.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            base.IsFocused = true;

            base.ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Issues & Billings - Summary By Location");
        }

        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;

            // The query carries this report's name under FromFunction, so the
            // DespatchIssueReportFilterView popup receives which report opened it.
            UriQuery query = new UriQuery();
            query.Add("FromFunction", ReportName);

            NavigateToView("PopupRegion", "DespatchIssueReportFilterView", query, Filter);
        }


        // set ReportType search defaults
        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            // The lambda sets the date defaults on the filter the base creates and then hands it
            // on to the caller: the start date is today and time is kept independent of the date.
            base.CreateDefaultFilter(
                (filter) =>
                {
                    filter.DateFrom = DateTime.Today;
                    filter.IsTimeIndependentFromDate = true;  
                    filter.IsTimeLinkedToDate = false;
                    callback.Invoke(filter);
                }
            );

            // These lines run after the base call returns and act on the Filter property. The site
            // list becomes one entry, the user's default site, and the count defaults to Pack,
            // which BindDataSources handles in its default branch as "Content Qty".
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.SummaryCount = ReportFilterLookupsEnum.Pack;

        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
        {
            // When the popup has set the cancel flag, no request is sent and the callback is not
            // invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportDespatchIssueRequest, ReportDespatchIssueResponse>(new SearchReportDespatchIssueRequest { EntityFilter = Filter }, callback);
            }
        }


        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Picks the name column the report groups by. Every row's SummaryGroupName is set from
            // that column and StringOne gets its label. For example, with SummaryGroup = Holder
            // each row takes its BudgetHolderName and the label reads "Budget Holder". Any other
            // value leaves the rows untouched and blanks the label.
            switch (Filter.SummaryGroup)
            {
                case ReportFilterLookupsEnum.Level1:
                    ReportCommonDataViewModel.StringOne = "Level 1";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.SummaryGroupName = d.Level1Name;
                    }
                    break;

                case ReportFilterLookupsEnum.Level2:
                    ReportCommonDataViewModel.StringOne = "Level 2";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.SummaryGroupName = d.Level2Name;
                    }
                    break;

                case ReportFilterLookupsEnum.CostLocation:
                    ReportCommonDataViewModel.StringOne = "Cost Centre";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.SummaryGroupName = d.CostCentreName;
                    }
                    break;

                case ReportFilterLookupsEnum.Holder:
                    ReportCommonDataViewModel.StringOne = "Budget Holder";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.SummaryGroupName = d.BudgetHolderName;
                    }
                    break;

                default:
                    ReportCommonDataViewModel.StringOne = string.Empty;
                    break;
            }


            // Picks the quantity shown by copying InstrumentQty or ComponentQty into each row's
            // PackItemCount. Any other value, including the default Pack, keeps PackItemCount as
            // returned and labels it "Content Qty".
            switch (Filter.SummaryCount)
            {
                case ReportFilterLookupsEnum.InstrumentQty:
                    ReportCommonDataViewModel.StringTwo = "Inst Qty";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.PackItemCount = d.InstrumentQty;
                    }
                    break;

                case ReportFilterLookupsEnum.ComponentQty:
                    ReportCommonDataViewModel.StringTwo = "Comp Qty";
                    foreach (ReportDespatchIssueDTO d in Results)
                    {
                        d.PackItemCount = d.ComponentQty;
                    }
                    break;

                default:
                    ReportCommonDataViewModel.StringTwo = "Content Qty";
                    break;
            }


            // Rows are bound only after both switches have rewritten them.
            BindDataSource(reportViewer, "Packs", Results);

            // The second title line is set before the header object is wrapped and bound, so the
            // report reads the finished text.
            this.ReportCommonDataViewModel.ReportTitleLine2 =
                this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);


            List<ReportCommonDataViewModel> dataSource = new List<ReportCommonDataViewModel>();
            dataSource.Add(this.ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", dataSource);

            ReportParameter parameter = new ReportParameter("culture", base.SettingService.GetSystemSettingString(SystemSettingEnum.SystemRegionalCulture));
            reportViewer.LocalReport.SetParameters(parameter);                      // backwards compatibility, old sql scripts used to reference this parameter
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch - Issues & Billings Report"; }
        }

        /// <summary>
        /// Also sent as the FromFunction value when the filter popup opens.
        /// </summary>
        public override string ReportName { get { return "DespatchIssueLocationSummaryReport"; } }

        #endregion

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            // Visibility is switched on after the base focus handling and switched off before the
            // base lost-focus handling, so the two handlers mirror each other.
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
