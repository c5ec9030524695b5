using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.Responses;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Utils;
using System.Drawing.Imaging;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Report view model for the time items took between two chosen process stages, and how many
    /// finished inside the target time. A new instance is created for each navigation, since the
    /// region does not keep it alive.
    /// </summary>
    [Export(typeof(IPackProcessTimeReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackProcessTimeReportViewModel :
        ReportSearchResultsViewModel<ReportPackProcessTimeFilterDTO, ReportPackProcessTimeDTO>,
        IPackProcessTimeReportViewModel
    {
        #region Constructors

        /// <summary>
        /// Constructs a new PackProcessTimeReportViewModel instance.
        /// </summary>
        /// <param name="ass">The authorization service to use.</param>
        [ImportingConstructor]
        public PackProcessTimeReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Called when the region has navigated to this view model.
        /// </summary>
        /// <param name="navigationContext">The context of the navigation.</param>
        /// <param name="callback">The callback to invoke when the navigation is complete.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Processing Time Items");
        }

        /// <summary>
        /// Called to set the filter.
        /// </summary>
        protected override void SetFilter()
        {
            this.Filter.IsCancelSearch = false;

            this.NavigateToView(
                "PopupRegion",
                "PackProcessTimeReportFilterView",
                null,
                this.Filter);
        }

        /// <summary>
        /// Called to create the default filter.
        /// </summary>
        /// <param name="callback">The callback to invoke when the filter is created.</param>
        protected override void CreateDefaultFilter(Action<ReportPackProcessTimeFilterDTO> callback)
        {
            // The callback passed to the base stamps today's date on the start filter before
            // handing it on. The site and process defaults below are set on this.Filter after the
            // base call returns.
            base.CreateDefaultFilter(
                filter =>
                    {
                        filter.StartDateFrom = DateTime.Today;
                        callback(filter);
                    });

            // Replaces any existing site list, so the default search covers only the user's
            // default site.
            this.Filter.OwnerSiteIds = new List<Guid>();
            this.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

            // sensible defaults for start and end filters
            // so that the default search will most likely return results
            this.Filter.StartProcess = SyvaVan.Common.Enums.PackProcessAreaEnum.ExtractorEnd;
            this.Filter.EndProcess = SyvaVan.Common.Enums.PackProcessAreaEnum.Available;
        }

        /// <summary>
        /// Called to dispatch the search request.
        /// </summary>
        /// <param name="callback">The callback to receive the search response.</param>
        protected override void DispatchSearchRequest(
            Action<SearchEntityResponse<ReportPackProcessTimeDTO>> callback)
        {
            // The filter popup sets IsCancelSearch when the user backs out. In that case no
            // request is sent and the callback is never invoked.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest(
                    new SearchReportPackProcessTimeRequest { EntityFilter = this.Filter },
                    (Action<ReportPackProcessTimeResponse>)callback);
            }
        }

        /// <summary>
        /// Called to bind the data sources to the report viewer.
        /// </summary>
        /// <param name="reportViewer">The report viewer to bind.</param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            this.BindDataSource(reportViewer, "Packs", this.Results);

            this.ReportCommonDataViewModel.StringOne = SyvaVan.Common.Utils.EnumToStringUtil.ConvertToSpacedString(this.Filter.StartProcess);
            this.ReportCommonDataViewModel.StringTwo = SyvaVan.Common.Utils.EnumToStringUtil.ConvertToSpacedString(this.Filter.EndProcess);

            // These overwrite the spaced enum names set just above. The report shows the
            // Description attribute text, and the spaced names are only used if this pair is
            // removed.
            this.ReportCommonDataViewModel.StringOne = EnumToDescriptionAttributeUtil.GetDescription(this.Filter.StartProcess);
            this.ReportCommonDataViewModel.StringTwo = EnumToDescriptionAttributeUtil.GetDescription(this.Filter.EndProcess);

            this.ReportCommonDataViewModel.ReportTitleLine2 = string.Format("Duration Between {0} and {1}", this.ReportCommonDataViewModel.StringOne, this.ReportCommonDataViewModel.StringTwo);

            // Both lines are cleared first so that date lines from an earlier binding do not carry
            // over when a filter has since been removed.
            this.ReportCommonDataViewModel.ReportTitleLine3 = null;
            this.ReportCommonDataViewModel.ReportTitleLine4 = null;

            bool startFilterApplied = false;
            if (this.Filter.StartDateFrom != null || this.Filter.StartDateTo != null || this.Filter.StartTimeFrom != null || this.Filter.StartTimeTo != null)
            {
                this.ReportCommonDataViewModel.ReportTitleLine3 = string.Format("{0} {1}", this.ReportCommonDataViewModel.StringOne, this.ReportCommonDataViewModel.SetDateTimeTitle(
                    this.Filter.StartDateFrom,
                    this.Filter.StartDateTo,
                    this.Filter.StartTimeFrom,
                    this.Filter.StartTimeTo,
                    false
                ));
                startFilterApplied = true;
            }

            // The end-stage date line moves up to line 3 when no start-stage filter exists. This
            // leaves no blank title line between the stage lines.
            if (this.Filter.EndDateFrom != null || this.Filter.EndDateTo != null || this.Filter.EndTimeFrom != null || this.Filter.EndTimeTo != null)
            {
                string line = string.Format("{0} {1}", this.ReportCommonDataViewModel.StringTwo, this.ReportCommonDataViewModel.SetDateTimeTitle(
                    this.Filter.EndDateFrom,
                    this.Filter.EndDateTo,
                    this.Filter.EndTimeFrom,
                    this.Filter.EndTimeTo,
                    false));

                if (!startFilterApplied)
                {
                    this.ReportCommonDataViewModel.ReportTitleLine3 = line;
                }
                else
                {
                    this.ReportCommonDataViewModel.ReportTitleLine4 = line;
                }
            }

            int count = 0;
            int passCount = 0;
            long totalTicks = 0;
            // The target is entered in whole hours and compared in minutes. For example, a target
            // of 2 hours gives 120, so a duration of 119.5 minutes passes and exactly 120 does
            // not.
            int limitMinutes = Filter.TargetTimeHours * 60;
            
            foreach (var result in this.Results)
            {
                count++;

                // WithinTarget is only ever set to true here and never reset. It relies on each
                // result arriving from the search with the flag false.
                if (result.Duration.TotalMinutes < limitMinutes)
                {
                    result.WithinTarget = true;
                    passCount++;
                }

                // Totals are summed in ticks so that averaging keeps sub-minute precision. For
                // example, durations of 10 and 15 minutes average to 12 minutes 30 seconds.
                totalTicks += result.Duration.Ticks;
            }

            // An empty result set gives an average of zero rather than a division by zero.
            var averageTicks = count > 0 ? totalTicks / count : 0L;

            this.ReportCommonDataViewModel.StringThree = DateTimeUtil.FormatTimeSpanShortFormat(new TimeSpan(averageTicks), false);

            this.ReportCommonDataViewModel.QuantityOne = this.Filter.TargetTimeHours;
            this.ReportCommonDataViewModel.QuantityTwo = passCount;
            // Every result that did not pass is counted as a miss, so passes plus misses always
            // equals the row count.
            this.ReportCommonDataViewModel.QuantityThree = count - passCount;

            // The report's "ReportData" source expects a list, so the single header object is
            // wrapped in a one-item list.
            var subReportData = new List<ReportCommonDataViewModel>();
            subReportData.Add(this.ReportCommonDataViewModel);

            this.BindDataSource(reportViewer, "ReportData", subReportData);
        }

        /// <summary>
        /// Gets the title of the report viewer view.
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Process Time Report"; }
        }

        /// <summary>
        /// Gets the name of the report associated with this view.
        /// </summary>
        public override string ReportName
        {
            get { return "PackProcessTimeReport"; }
        }

        /// <summary>
        /// Called when the view has been navigated away from.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Called when the view has received focus.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Visibility follows focus, so the hosted report viewer is only shown while this view
            // is focused.
            this.SetVisibility(true);
        }

        /// <summary>
        /// Called when the view has lost focus.
        /// </summary>
        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
}
