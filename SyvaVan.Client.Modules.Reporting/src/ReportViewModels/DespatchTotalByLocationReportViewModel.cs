/*
 * Runs a report that counts how often each item, keyed by UniqueCode, appears in the
 * despatch-issue search results, optionally split by transfer point and cut to the top N.
 * Navigation creates the shared title data, CreateDefaultFilter seeds today's date and the user's
 * default site, SetFilter opens a popup filter view, and DispatchSearchRequest sends the search
 * unless the filter is flagged as cancelled. BindDataSources labels each result with its
 * summary-group name, folds the results into DTBLLocalViewModel rows, and binds those rows, the
 * title data and a sort parameter to the report viewer. BindDataSources writes into
 * ReportCommonDataViewModel, so it relies on navigation having created that object first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IDespatchTotalByLocationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchTotalByLocationReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueDTO>, IDespatchTotalByLocationReportViewModel
    {
        [ImportingConstructor]
        public DespatchTotalByLocationReportViewModel(IAuthorizationService ass)
            : base(ass) {}

        /// <summary>
        /// A new ReportCommonDataViewModel is built on every navigation, so label, title and flag
        /// values from an earlier run are not carried over.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.IsFocused = true;
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Total By Location");
        }

        protected override void SetFilter()
        {
            // Clearing the cancel flag lets DispatchSearchRequest send the next search. If the
            // flag is true again by the time a search runs, no request goes out.
            this.Filter.IsCancelSearch = false;
            UriQuery filterParameter = new UriQuery();
            // The popup is the despatch-issue filter view, not one named for this report, so the
            // report name is passed in the FromFunction query parameter.
            filterParameter.Add("FromFunction", this.ReportName);
            this.NavigateToView("PopupRegion", "DespatchIssueReportFilterView", filterParameter, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            // The base method builds the filter and invokes this lambda, which overrides the date
            // and time settings before handing the filter to the caller's callback.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });
            // These lines act on the Filter property after the base call returns, not on the
            // lambda's argument. They replace any existing site list with one holding only the
            // user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueDTO>> callback)
        {
            // When the search is cancelled, nothing is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest(new SearchReportDespatchIssueRequest { EntityFilter = this.Filter },
                    (Action<ReportDespatchIssueResponse>)callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Each result's SummaryGroupName is overwritten in place from the field chosen by
            // SummaryGroup, and StringOne carries the matching label. For example, CostCentre
            // copies CostCentreName into every row. Any other value leaves SummaryGroupName
            // untouched and the label empty.
            switch (Filter.SummaryGroup)
            {
                case ReportFilterLookupsEnum.Level1:
                    ReportCommonDataViewModel.StringOne = "Level 1";
                    foreach (ReportDespatchIssueDTO model in this.Results)
                    {
                        model.SummaryGroupName = model.Level1Name;
                    }
                    break;
                case ReportFilterLookupsEnum.Level2:
                    ReportCommonDataViewModel.StringOne = "Level 2";
                    foreach (ReportDespatchIssueDTO model in this.Results)
                    {
                        model.SummaryGroupName = model.Level2Name;
                    }
                    break;
                case ReportFilterLookupsEnum.CostCentre:
                    ReportCommonDataViewModel.StringOne = "Cost Centre";
                    foreach (ReportDespatchIssueDTO model in this.Results)
                    {
                        model.SummaryGroupName = model.CostCentreName;
                    }
                    break;
                case ReportFilterLookupsEnum.BudgetHolder:
                    ReportCommonDataViewModel.StringOne = "Budget Holder";
                    foreach (ReportDespatchIssueDTO model in this.Results)
                    {
                        model.SummaryGroupName = model.BudgetHolderName;
                    }
                    break;
                default:
                    ReportCommonDataViewModel.StringOne = string.Empty;
                    break;
            }

            // If there are no results, this list stays empty and is still bound, so the report
            // renders with no rows.
            List<DTBLLocalViewModel> dtblViewModels = new List<DTBLLocalViewModel>();
            if (Results.Any())
            {
                // A top-N limit means keeping only the most frequently despatched codes, ranked by
                // how many results share each UniqueCode.
                if (Filter.DisplayTopNumOfResults != null)
                {
                    if (Filter.GroupByTransferPoint)
                    {
                        // The limit applies separately within each transfer point. With N = 3 and
                        // two transfer points, up to six rows are produced.
                        foreach (var groupedCategoriesPerTransferPoint in Results.GroupBy(x => x.TransferPointName))
                        {
                            foreach (var group in
                                groupedCategoriesPerTransferPoint.GroupBy(x => x.UniqueCode).OrderByDescending(x => x.Count())
                                    .Take(Filter.DisplayTopNumOfResults.Value))
                            {
                                // Each row takes its display fields from the first result in its
                                // group and uses the group size as the despatch count.
                                DTBLLocalViewModel dtblViewModel = new DTBLLocalViewModel(group.First(), group.Count());
                                dtblViewModels.Add(dtblViewModel);
                            }
                        }
                    }
                    else
                    {
                        // Here the limit applies across all results. With codes A×5, B×2 and C×4
                        // and N = 2, the rows are A(5) and C(4). Because OrderByDescending is
                        // stable, tied counts keep the order in which each code first appears.
                        foreach (
                            var group in
                                Results.GroupBy(x => x.UniqueCode)
                                    .OrderByDescending(x => x.Count())
                                    .Take(Filter.DisplayTopNumOfResults.Value))
                        {
                            DTBLLocalViewModel dtblViewModel = new DTBLLocalViewModel(group.First(), group.Count());
                            dtblViewModels.Add(dtblViewModel);
                        }    
                    }
                    
                }
                else
                {
                    if (Filter.GroupByTransferPoint)
                    {
                        foreach (var groupedCategoriesPerTransferPoint in Results.GroupBy(x=>x.TransferPointName))
                        {
                            // Without a limit, every code appears, ordered by count, highest
                            // first, within each transfer point.
                            foreach (var group in groupedCategoriesPerTransferPoint.GroupBy(x => x.UniqueCode).OrderByDescending(x => x.Count()))
                            {
                                DTBLLocalViewModel dtblViewModel = new DTBLLocalViewModel(group.First(), group.Count());
                                dtblViewModels.Add(dtblViewModel);
                            }
                        }
                    }
                    else
                    {
                        // Sorting before grouping works because GroupBy keeps first-appearance
                        // order. Rows therefore come out by transfer point, then code, and First()
                        // yields the alphabetically earliest transfer point among that code's
                        // results.
                        foreach (var group in Results.OrderBy(x=>x.TransferPointName).ThenBy(x=>x.UniqueCode).GroupBy(x=>x.UniqueCode))
                        {
                            DTBLLocalViewModel dtblViewModel = new DTBLLocalViewModel(group.First(), group.Count());
                            dtblViewModels.Add(dtblViewModel);
                        }    
                    }
                    
                }
            }

            BindDataSource(reportViewer, "Packs", dtblViewModels);

            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom,
                Filter.DateTo, Filter.TimeFrom, Filter.TimeTo,
                Filter.IsTimeLinkedToDate);
            // BoolOne tells the report whether rows were split by transfer point.
            ReportCommonDataViewModel.BoolOne = Filter.GroupByTransferPoint;
            List<ReportCommonDataViewModel> commonListData = new List<ReportCommonDataViewModel>();
            commonListData.Add(this.ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", commonListData);

            // The parameter value is "True" when a top-N limit is set and "False" otherwise,
            // matching the count-ordered rows built above.
            ReportParameter sortParam = new ReportParameter("SortByQuantity",
                                                             (Filter.DisplayTopNumOfResults != null).ToString());
            reportViewer.LocalReport.SetParameters(sortParam);
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Total By Location Report"; }
        }

        public override string ReportName
        {
            get { return "DespatchTotalByLocationReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is turned on after the base focus handling and turned off before the base
        /// lost-focus handling.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }

    /// <summary>
    /// Represents one report row: a read-only view over a representative result, plus the number of
    /// results that share its UniqueCode.
    /// </summary>
    public sealed class DTBLLocalViewModel : NotificationObject
    {
        private readonly ReportDespatchIssueDTO _model;

        private int _numOfTimesDespatched;

        #region Constructor
        public DTBLLocalViewModel(ReportDespatchIssueDTO model, int numOfTimesDespatched)
        {
            _model = model;
            _numOfTimesDespatched = numOfTimesDespatched;
        }  
        #endregion

        public string TransferPointName
        {
            get { return _model.TransferPointName; }
        }

        public string UniqueCode
        {
            get { return _model.UniqueCode; }
        }

        /// <summary>
        /// Joins the user code and GIAI with a newline so they display on two lines in a single
        /// field.
        /// </summary>
        public string UserCodeGiai
        {
            get { return _model.UserCode + Environment.NewLine + _model.GIAI; }
        }

        public string Description
        {
            get { return _model.Description; }
        }

        public int NumOfTimesDespatched
        {
            get { return _numOfTimesDespatched; }
            set { _numOfTimesDespatched = value; }
        }
    }
}
