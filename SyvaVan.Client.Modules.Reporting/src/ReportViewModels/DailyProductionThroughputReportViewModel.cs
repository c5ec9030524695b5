/*
 * View model for the Daily Production Throughput report. It fills a default filter for yesterday,
 * the IAP area and the user's default site, then opens a popup filter view on that same Filter. It
 * sends a throughput request unless the search was cancelled. When the results are bound, the
 * lookup types with the highest counts keep their names and the rest are folded into one "Other
 * Item Types" group. It then builds chart rows carrying hourly totals and binds the chart, grid,
 * title data and two report parameters to the ReportViewer.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// MEF exports this class under its interface, and KeepAlive = false lets Prism remove it from
    /// its region once it is deactivated.
    /// </summary>
    [Export(typeof(IDailyProductionThroughputReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DailyProductionThroughputReportViewModel : ReportSearchResultsViewModel<ReportPackPoductionThroughputFilterDTO, ReportPackPoductionThroughputDTO>, IDailyProductionThroughputReportViewModel
    {
        /// <summary>
        /// Number of lookup types that keep their own name on the report; with 20 types, the 13
        /// largest by total count stay named and the other 7 become "Other Item Types".
        /// </summary>
        private int _lookupReportLimit = 13;

        [ImportingConstructor]
        public DailyProductionThroughputReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }
        
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Replaced on every navigation, after the base handling; BindDataSources reads its
            // edited flag and titles and binds it as the "ReportData" source.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Daily Production Throughput");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancel so DispatchSearchRequest can send again; the popup filter
            // view gets this same Filter object and may set the flag.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "DailyProductionThroughputReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackPoductionThroughputFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                callback(filter);
            });

            // If today is the 10th, the default Date is midnight on the 9th.
            Filter.Date = DateTime.Today.AddDays(-1);
            Filter.ProcessingArea = ReportProcessingAreaEnum.IAP;
            // A new list each time, so the default search covers only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }
        
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackPoductionThroughputDTO>> callback)
        {
            // A cancelled search sends nothing and never invokes the callback.
            if (Filter.IsCancelSearch == false)
            {
                DataService.DispatchRequest<DailyProductionThrouhputRequest, DailyProductionThrouhputResponse>(
                    new DailyProductionThrouhputRequest() { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Areas not listed below leave the title empty, so an unedited report title ends in "
            // for ".
            string title = string.Empty;
            switch (Filter.ProcessingArea)
            {
                case ReportProcessingAreaEnum.Returns:
                    {
                        title = "Returns";
                        break;
                    }

                case ReportProcessingAreaEnum.WashInspection:
                    {
                        title = "Wash Inspection";
                        break;
                    }

                case ReportProcessingAreaEnum.ManualWash:
                    {
                        title = "Manual Wash";
                        break;
                    }

                case ReportProcessingAreaEnum.WashUnLoad:
                    {
                        title = "Wash Unload";
                        break;
                    }

                case ReportProcessingAreaEnum.IAP:
                    {
                        title = "IAP";
                        break;
                    }

                case ReportProcessingAreaEnum.AutoclaveUnload:
                    {
                        title = "Autoclave Unload";
                        break;
                    }

                case ReportProcessingAreaEnum.Despatch:
                    {
                        title = "Despatch";
                        break;
                    }
            }

            // A title the user has edited is kept as it is.
            if (!ReportCommonDataViewModel.ReportTitleEdited)
            {
                ReportCommonDataViewModel.ReportTitle = ReportCommonDataViewModel.BaseTitle + " for " + title;
            }

            // Get lookup types to group by - the highest counts
            var lookupsToGoOnReport =
                Results.GroupBy(tp => tp.LookupType)
                .OrderByDescending(tp => tp.Sum(t => t.Count)).Take(_lookupReportLimit).ToList();

            // Get results to include other item types
            Results = new System.Collections.ObjectModel.ObservableCollection<ReportPackPoductionThroughputDTO>(Results.Select(pack =>
            {
                // Rows whose type is not among the top groups are mutated in place: their Count is
                // added to OtherCount and their type is cleared. Count itself stays, so a row with
                // Count 5 and OtherCount 0 ends with OtherCount 5 and is charted under "Other Item
                // Types" with 5. The new collection holds these same objects.
                if (!lookupsToGoOnReport.Any(t => t.Key == pack.LookupType))
                {
                    pack.OtherCount += pack.Count;
                    pack.LookupType = null;
                }

                return pack;
            }));

            // Create chart results view model
            var packChart = new List<ProductionChartViewModel>();
            // One chart row per result row; rows with a null type are given the "Other Item Types"
            // label.
            packChart.AddRange(Results.Select(pack => new ProductionChartViewModel()
            {
                Hour = pack.Hour,
                Type = pack.LookupType ?? "Other Item Types",
                Count = pack.Count,
            }));

            // Add hourly totals to the first lookup type
            var firstLookupType = packChart.Where(x => x.Type != "Other Item Types").Select(x => x.Type).FirstOrDefault();
            // Hourly totals go on one row per hour, the row of the first named type where the hour
            // has one, so the chart shows each hour's total once. Each total adds up every row for
            // that hour, merged rows included. If hour 9 has rows with counts 4, 6 and 2, the total is 12.
            foreach (var pcl in packChart.GroupBy(x => x.Hour).Select(g => g.FirstOrDefault(x => x.Type == firstLookupType) ?? g.First()))
            {
                // The first named type is taken in Results order. If an hour has no row of that
                // type, or no type is named, the hour's first row gets the total. Every other row
                // keeps a TotalCount of 0.
                pcl.TotalCount = Results.Where(x => x.Hour == pcl.Hour).Sum(x => x.Count);
            }

            // The grid lists rows by hour; the chart sorts each hour's rows by type name in
            // descending order.
            var gridResult = Results.OrderBy(t => t.Hour).ToList();
            var chartResult = packChart.OrderBy(r => r.Hour).ThenByDescending(r => r.Type).ToList();

            BindDataSource(reportViewer, "packChart", chartResult);
            BindDataSource(reportViewer, "packGrid", gridResult);

            // Filter.Date must hold a value here or Value throws; the default filter always sets
            // one. A date of the 9th of March shows as 09-03-yyyy.
            ReportCommonDataViewModel.ReportTitleLine2 = "Date " + Filter.Date.Value.ToString("dd-MM-yyyy");

            // The common data is wrapped in a one-item list so it can be bound like the other
            // sources.
            var reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportData);

            // A second mapping for the report parameter; IAP and WashInspection get longer names
            // here than in the title. Unlisted areas pass an empty string.
            var title1 = "";
            switch (Filter.ProcessingArea)
            {
                case ReportProcessingAreaEnum.AutoclaveUnload:
                    {
                        title1 = "Autoclave Unload";
                        break;
                    }

                case ReportProcessingAreaEnum.Despatch:
                    {
                        title1 = "Despatch";
                        break;
                    }

                case ReportProcessingAreaEnum.IAP:
                    {
                        title1 = "IAP Packing";
                        break;
                    }

                case ReportProcessingAreaEnum.ManualWash:
                    {
                        title1 = "Manual Wash";
                        break;
                    }

                case ReportProcessingAreaEnum.Returns:
                    {
                        title1 = "Returns";
                        break;
                    }

                case ReportProcessingAreaEnum.WashInspection:
                    {
                        title1 = "Wash Room Inspection";
                        break;
                    }

                case ReportProcessingAreaEnum.WashUnLoad:
                    {
                        title1 = "Wash Unload";
                        break;
                    }
            }

            // Bind filter parameters  
            ReportParameter param1 = new ReportParameter("processingArea", title1);
            reportViewer.LocalReport.SetParameters(param1);

            // The parameter carries the flag's text form, such as "True" or "False".
            var param2String = Filter.HideChartTotal.ToString();
            ReportParameter param2 = new ReportParameter("hideTotal", param2String);
            reportViewer.LocalReport.SetParameters(param2);
        }

        /// <summary>
        /// One row per result row for the chart; TotalCount is set on at most one row per hour.
        /// </summary>
        public sealed class ProductionChartViewModel : NotificationObject
        {
            public int Hour { get; set; }

            public string Type { get; set; }

            public int Count { get; set; }

            public int TotalCount { get; set; }
        }

        public override string Title
        {
            get { return "Report Viewer - Daily Production Throughput Report"; }
        }

        public override string ReportName
        {
            get { return "DailyProductionThroughputReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling runs.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // On losing focus, visibility is turned off before the base handling runs, the reverse
            // of the order in OnViewGotFocus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
