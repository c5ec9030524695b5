/*
 * Turns operator production search results into a report. It dispatches a search with the current
 * filter and sets each row's ItemQty from instrument or component counts according to the filter.
 * It then binds the rows and a one-item header model to the report viewer. GetDataTable pivots the
 * same results into per-operator totals, with two columns for each area and, when hours are
 * exported, one row for every operator, date and hour. GetDataTable reads ItemQty, so its item
 * columns show whatever BindDataSources last wrote to the results.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using Infrastructure;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Infrastructure.ViewModels.ReportData;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Reporting.WinForms;
    using Common.Requests.Report;
    using Common.Responses;
    using Common.Responses.Report;
    using Common.TransferObjects.Report;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using Microsoft.Practices.Prism;
    using Common.Enums;
    using System.Security;

    #region Interface
    /// <summary>
    /// Contract under which the view model is exported; it adds no members to the search-results
    /// interface.
    /// </summary>
    public interface IOperatorProductionDateReportViewModel : ISearchResultsViewModel<ReportOperatorProductionFilterDTO, ReportOperatorProductionDTO>
    {
    }
    #endregion

    #region Implementation
    /// <summary>
    /// Exported through MEF under the interface; KeepAlive = false lets Prism remove the view from
    /// its region once it is deactivated.
    /// </summary>
    [Export(typeof(IOperatorProductionDateReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class OperatorProductionDateReportViewModel : ReportSearchResultsViewModel<ReportOperatorProductionFilterDTO, ReportOperatorProductionDTO>, IOperatorProductionDateReportViewModel
    {
        #region CTOR
        /// <summary>
        /// The authorization service goes to the base class and later supplies the default site for
        /// the filter.
        /// </summary>
        [ImportingConstructor]
        public OperatorProductionDateReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }
        #endregion

        #region Methods

        #region Public
        /// <summary>
        /// Columns are OPERATOR, then DATE and HOUR when hours are exported, then TOTAL QUANTITY,
        /// TOTAL &lt;type&gt; QTY, then a pair for each area; the fixed indexes used below depend
        /// on this order.
        /// </summary>
        protected override DataTable GetDataTable()
        {
            // Materialized once because it is filtered again for every output row.
            var data = Results.ToList();
            // Areas are deduplicated on name and ordered by their lowest display order, so each
            // name adds its columns once, as DataTable rejects duplicate names.
            var areas = Results.GroupBy(x => x.AreaName).OrderBy(g => g.Min(x => x.AreaDisplayOrder)).Select(g => g.Key).ToList();
            var table = new DataTable("OperatorProductionDateTotals");
            var inttype = Type.GetType("System.Int32");

            // Label placed in column names: ITEM unless the summary count is Instrument (INST) or
            // Component (COMP); for example, area "Wash" with Instrument adds "Wash QTY" and "Wash
            // INST QTY".
            var qtyType = "ITEM";
            switch (Filter.SummaryCount)
            {
                case ReportFilterLookupsEnum.Instrument:
                    qtyType = "INST";
                    break;
                case ReportFilterLookupsEnum.Component:
                    qtyType = "COMP";
                    break;
            }

            table.Columns.Add("OPERATOR");

            if (Filter.ExportResultsWithHours)
            {
                table.Columns.Add("DATE");
                table.Columns.Add("HOUR", inttype);
            }

            table.Columns.Add("TOTAL QUANTITY", inttype);
            table.Columns.Add("TOTAL " + qtyType + " QTY", inttype);

            foreach (var area in areas)
            {
                // Each area's item column is added directly after its quantity column, which is
                // why the loops below write to ind + 1.
                table.Columns.Add(area + " QTY", inttype);
                table.Columns.Add(area + " " + qtyType + " QTY", inttype);
            }

            var colcount = table.Columns.Count;
            // A null operator name is shown as "none", but rows are still matched with ==, so null
            // matches only null.
            var operators = Results.Select(x => x.OperatorName).Distinct();
            
            if (Filter.ExportResultsWithHours)
            {
                // The date range comes from the filter where set, otherwise from the earliest and
                // latest result dates; an empty result with no DateTo ends at minDate.
                var minDate = Filter.DateFrom ?? Results.Min(x => x.Date);
                var maxDate = Filter.DateTo ?? (Results.Any() ? Results.Max(x => x.Date) : minDate);

                var dates = new List<DateTime>();
                // The range counts whole days and includes both ends: 1st to 3rd gives 3 dates, so
                // each operator gets 3 × 24 = 72 rows, including all-zero rows for hours with no
                // data.
                for (var dt = minDate.Date; dt <= maxDate.Date; dt = dt.AddDays(1.0))
                {
                    dates.Add(dt);
                }

                var hours = Enumerable.Range(0, 24);

                foreach (var operatorName in operators)
                {
                    foreach (var date in dates)
                    {
                        var sdate = date.ToString("yyyy-MM-dd");

                        foreach (var hour in hours)
                        {
                            // Cell values are set by index: operator, date text and hour first,
                            // and zero everywhere else, so the int.Parse calls below always find a
                            // number.
                            var dr = new object[colcount];
                            for (var i = 0; i < colcount; i++)
                            {
                                switch (i)
                                {
                                    case 0:
                                        dr[0] = operatorName ?? "none";
                                        break;

                                    case 1:
                                        dr[1] = sdate;
                                        break;

                                    case 2:
                                        dr[2] = hour;
                                        break;

                                    default:
                                        dr[i] = 0;
                                        break;
                                }
                            }

                            var total = 0;
                            var itemtotal = 0;
                            // A result counts toward this row when its operator, calendar day and
                            // hour of day all match.
                            foreach (var item in data.Where(x => x.OperatorName == operatorName && x.Date.Date == date.Date && x.Date.Hour == hour))
                            {
                                total += item.Quantity;
                                itemtotal += item.ItemQty;

                                // The column ordinal is also the index into dr, because dr has one
                                // slot per column in column order.
                                var ind = table.Columns[item.AreaName + " QTY"].Ordinal;

                                // Cells hold boxed ints, so each value is read back as text,
                                // parsed and added to.
                                dr[ind] = int.Parse(dr[ind].ToString()) + item.Quantity;
                                dr[ind + 1] = int.Parse(dr[ind + 1].ToString()) + item.ItemQty;
                            }

                            // With DATE and HOUR present, the two totals sit at indexes 3 and 4.
                            dr[3] = total;
                            dr[4] = itemtotal;

                            table.Rows.Add(dr);
                        }
                    }
                }
            }
            else
            {
                // Without hours, each operator gets a single row that sums all of that operator's
                // results.
                foreach (var operatorName in operators)
                {
                    var dr = new object[colcount];
                    for (var i = 0; i < colcount; i++)
                    {
                        if (i == 0)
                        {
                            dr[0] = operatorName ?? "none";
                        }
                        else
                        {
                            dr[i] = 0;
                        }
                    }

                    var total = 0;
                    var itemtotal = 0;
                    foreach (var item in data.Where(x => x.OperatorName == operatorName))
                    {
                        total += item.Quantity;
                        itemtotal += item.ItemQty;

                        var ind = table.Columns[item.AreaName+" QTY"].Ordinal;

                        dr[ind] = int.Parse(dr[ind].ToString()) + item.Quantity;
                        dr[ind+1] = int.Parse(dr[ind+1].ToString()) + item.ItemQty;
                    }

                    // Without DATE and HOUR, the totals sit at indexes 1 and 2.
                    dr[1] = total;
                    dr[2] = itemtotal;

                    table.Rows.Add(dr);
                }
            }

            return table;
        }

        /// <summary>
        /// A new header model is created on each navigation; BindDataSources later fills in its
        /// second title line and binds it.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Operator Production By Date");
        }
        #endregion

        #region Protected
        /// <summary>
        /// The filter popup opens with AdditionalInfo=True and shares this Filter. IsCancelSearch
        /// is cleared first, because DispatchSearchRequest sends nothing while it is true.
        /// </summary>
        protected override void SetFilter()
        {
            var param = new UriQuery();
            param.Add("AdditionalInfo", true.ToString());
            this.Filter.IsCancelSearch = false;
            this.NavigateToView(RegionNames.PopupRegion, RegionViewNames.OperatorProductionReportFilterView, param, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportOperatorProductionFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                // Defaults are start today, time treated independently of date, and item counts with
                // missing items removed.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                filter.SummaryCount = ReportFilterLookupsEnum.Items;
                filter.SummaryCountIncludeMissing = false;
                filter.SummaryCountRemoveMissing = true;
                callback(filter);
            });
            // This runs after the base call and writes to this.Filter rather than to the
            // callback's filter, so the processing site list is replaced with just the user's
            // default site location.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// When the search is cancelled, no request is sent and the callback is never invoked.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportOperatorProductionDTO>> callback)
        {
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportOperatorProductionRequest, ReportOperatorProductionResponse>(new SearchReportOperatorProductionRequest { EntityFilter = this.Filter }, callback);
            }
        }

        /// <summary>
        /// The complexity rating is hidden unless the UseOperatorRating setting is on.
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            bool hideOperatorRatingDisplay = true;
            if (this.SettingService.GetBooleanSetting(SettingEnum.UseOperatorRating))
            {
                hideOperatorRatingDisplay = false;
            }

            // Sets the column label and overwrites each result's ItemQty. Null counts count as 0.
            // For Instrument with IncludeMissing off and RemoveMissing on, InstrumentQty 10 with 2
            // missing gives 8. The default case changes ItemQty only when IncludeMissing is on,
            // and then sums instruments and components; otherwise ItemQty keeps the value it
            // arrived with.
            switch (Filter.SummaryCount)
            {
                case (ReportFilterLookupsEnum.Instrument):
                    ReportCommonDataViewModel.StringOne = "Inst Qty";

                    if (Filter.SummaryCountIncludeMissing)
                    {
                        foreach (var item in Results)
                        {
                            item.ItemQty = item.InstrumentQty ?? 0;
                        }
                    }
                    else
                    {
                        foreach (var item in Results)
                        {
                            item.ItemQty = (item.InstrumentQty ?? 0) - (Filter.SummaryCountRemoveMissing ? (item.InstrumentMissingQty ?? 0) : 0);
                        }
                    }
                    break;
                case (ReportFilterLookupsEnum.Component):
                    ReportCommonDataViewModel.StringOne = "Comp Qty";

                    if (Filter.SummaryCountIncludeMissing)
                    {
                        foreach (var item in Results)
                        {
                            item.ItemQty = item.ComponentQty ?? 0;
                        }
                    }
                    else
                    {
                        foreach (var item in Results)
                        {
                            item.ItemQty = (item.ComponentQty ?? 0) - (Filter.SummaryCountRemoveMissing ? (item.ComponentMissingQty ?? 0) : 0);
                        }
                    }
                    break;
                default:
                    ReportCommonDataViewModel.StringOne = "Item Qty";

                    if (Filter.SummaryCountIncludeMissing)
                    {
                        foreach (var item in Results)
                        {
                            item.ItemQty = (item.InstrumentQty ?? 0) + (item.ComponentQty ?? 0);
                        }
                    }
                    break;
            }

            // Boolean ToString gives "True" or "False" for the report parameters. HidePackSMV is
            // the inverse of ShowPackSMV.
            ReportParameter parameter = new ReportParameter("HideComplexityRating", hideOperatorRatingDisplay.ToString());
            reportViewer.LocalReport.SetParameters(parameter);

            ReportParameter parameterPackSMV = new ReportParameter("HidePackSMV", (!Filter.ShowPackSMV).ToString());
            reportViewer.LocalReport.SetParameters(parameterPackSMV);

            base.BindDataSource(reportViewer, "Packs", this.Results);
            // The second title line is set before the header model is wrapped in a one-item list
            // and bound as "ReportData".
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            List<ReportCommonDataViewModel> collectionViewModel = new List<ReportCommonDataViewModel>();
            collectionViewModel.Add(ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", collectionViewModel);
        }
        #endregion

        #endregion

        #region Properties        
        public override string Title
        {
            get
            {
                return "Report Viewer - Operator Production By Date Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "OperatorProductionDateReport";
            }
        }
        #endregion

        #region Override
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// The view is made visible after the base focus handling runs.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            base.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // The view is hidden before the base lost-focus handling runs, the reverse of the
            // order used on focus.
            base.SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
    #endregion
}
