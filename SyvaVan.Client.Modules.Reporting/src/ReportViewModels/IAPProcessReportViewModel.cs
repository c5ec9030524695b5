using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IIAPProcessReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPProcessReportViewModel :
        ReportSearchResultsViewModel<ReportIAPProcessFilterDTO, ReportIAPProcessDTO>, IIAPProcessReportViewModel
    {

        /// <summary>
        /// Instantiate the class
        /// </summary>
        [ImportingConstructor]
        public IAPProcessReportViewModel(IAuthorizationService ass) : base(ass)
        {

        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            ReportCommonDataViewModel = new ReportCommonDataViewModel("IAP Area - Process History");
        }

        /// <summary>
        /// Navigate to Filter view
        /// </summary>
        protected override void SetFilter()
        {
            // Cleared before the popup opens, so a search cancelled earlier does not block the
            // next one.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "IAPProcessReportFilterView", null, Filter);
        }

        /// <summary>
        /// Define a default filter for the request to be executed.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportIAPProcessFilterDTO> callback)
        {
            // The base supplies the filter through the callback. DateFrom is set to the start of
            // today before the caller receives it.
            base.CreateDefaultFilter(delegate (ReportIAPProcessFilterDTO filter)
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // These lines run on the Filter property after the base call returns. They reset the
            // site list to just the user's default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatch request
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportIAPProcessDTO>> callback)
        {
            // A cancelled filter popup sets IsCancelSearch, and then no request is sent. The
            // callback is never invoked in that case.
            if (Filter.IsCancelSearch == false)
            {
                DataService.DispatchRequest<SearchReportIAPProcessRequest, ReportIAPProcessResponse>(new SearchReportIAPProcessRequest
                {
                    EntityFilter = Filter
                }, callback);
            }
        }

        /// <summary>
        /// Bind the datasource to the report viewer
        /// </summary>
        /// <param name="reportViewer"></param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            int quantityOne = 0;
            double decTat = 0;
            if (Results.Any())
            {
                // With no process-start choice, only rows whose ProcessType is "End" are counted
                // and averaged. DefaultIfEmpty keeps Average from throwing when no such row
                // exists.
                if (!Filter.IsProcessStart.HasValue)
                {
                    quantityOne = Results.Where(r => r.ProcessType == "End").Sum(r => r.Quantity);
                    decTat = Results.Where(r => r.ProcessType == "End").Select(r => (double)r.ProcessDurationMinutes).DefaultIfEmpty(0).Average();
                }
                else
                {
                    quantityOne = Results.Sum(r => r.Quantity);
                    // When IsProcessStart is true, no average is computed, so the time string
                    // stays empty. Results is known to be non-empty here, so Average cannot throw.
                    if (Filter.IsProcessStart == false)
                    {
                        decTat = Results.Average(r => r.ProcessDurationMinutes);
                    }
                }
            }

            ReportCommonDataViewModel.QuantityOne = quantityOne;
            // A zero average, whether from no rows or zero durations, shows an empty string
            // instead of "0 h  0 m".
            if (decTat > 0)
            {
                TimeSpan ts = TimeSpan.FromMinutes(decTat);
                // Rounds to the nearest minute before formatting: a leftover of 31 to 59 seconds
                // adds 30 seconds, which carries into the next minute. Exactly 30 seconds is kept
                // as is and rounds down.
                if (ts.Seconds > 30)
                {
                    ts = ts.Add(new TimeSpan(0, 0, 30));
                }

                // Days are folded into hours so that long averages still show as hours. For
                // example, 1530 minutes gives 1 day 1 hour 30 minutes and displays as "25 h  30
                // m".
                ReportCommonDataViewModel.StringOne = ((ts.Days * 24 + ts.Hours).ToString());
                ReportCommonDataViewModel.StringOne += " h  ";
                ReportCommonDataViewModel.StringOne += ts.Minutes.ToString();
                ReportCommonDataViewModel.StringOne += " m";
            }
            else
            {
                ReportCommonDataViewModel.StringOne = string.Empty;
                
            }
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom,Filter.TimeTo,false);
            // The report expects a list for the "ReportData" source, so the single summary object
            // is wrapped in a one-item list.
            var dataSource = new List<ReportCommonDataViewModel>();
            dataSource.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", dataSource);
        }

        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        public override string Title => "Report Viewer - IAP Area - Process Item History Report";

        /// <summary>
        /// Gets the report name for the current report
        /// </summary>
        public override string ReportName => "IAPProcessReport";

        /// <summary>
        /// Called from the framework just after the view has been deactivated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Called just after the view receives focus from the user via interaction.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        /// <summary>
        /// Occurs when the view loses focus.
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Visibility is turned off before the base handler runs, which is the reverse of the
            // order used when focus is gained.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
