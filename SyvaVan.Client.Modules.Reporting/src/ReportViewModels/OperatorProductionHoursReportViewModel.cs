/*
 * Drives the operator production hours report: it builds a default filter and opens a filter
 * popup, then sends a search request for the chosen sites and dates. It binds the result rows and
 * one summary object to the report viewer. The summary object is recreated on each navigation to
 * the view. It is filled with totals and formatted strings during binding. The filter's
 * IsCancelSearch flag links the popup to the search dispatch: it is cleared before the popup opens
 * and checked before any request goes out.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System.Collections.Generic;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Reporting.WinForms;
    using System.ComponentModel.Composition;
    using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Utils;
    
    /// <summary>
    /// Exported through MEF under its interface, and with KeepAlive set to false the Prism region
    /// does not keep this view model once its view is deactivated.
    /// </summary>
    [Export(typeof(IOperatorProductionHoursReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class OperatorProductionHoursReportViewModel : ReportSearchResultsViewModel<ReportOperatorProductionHoursFilterDTO,
        ReportOperatorProductionHoursDTO>, IOperatorProductionHoursReportViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperatorProductionHoursReportViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public OperatorProductionHoursReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Callback called when the view has been shown
        /// </summary>
        /// <param name="navigationContext">Indicates navigation intent</param>
        /// <param name="callback">Pass thru callback if work continuing to happen after the method has returned</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Created after the base navigation handling, so each visit starts with a new summary
            // object that BindDataSources later fills and binds.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Operator Production Hours");
        }

        /// <summary>
        /// Force Opening Filter
        /// </summary>
        protected override void SetFilter()
        {
            // Cleared before the popup opens, because DispatchSearchRequest sends nothing while
            // this flag is true; the popup receives the same Filter instance as its navigation
            // parameter.
            Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "OperatorProductionHoursReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(System.Action<ReportOperatorProductionHoursFilterDTO> callback)
        {
            // The lambda adjusts the filter the base class creates before handing it on to the
            // caller's callback.
            base.CreateDefaultFilter((filter) =>
            {
                filter.DateFrom = System.DateTime.Today;
                // These two flags are set to opposite values here.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            // This runs after the base call returns rather than inside the callback, so it works
            // on whatever Filter holds at that point and replaces any earlier site list with the
            // user's default site.
            Filter.ProcessingSiteIds = new List<System.Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<ReportOperatorProductionHoursDTO>> callback)
        {
            // When the search was cancelled, no request is sent and the callback is not called.
            if (Filter.IsCancelSearch == false)
            {
                this.Filter.RequestingSiteId = this.AuthorizationService.DefaultSiteLocationId;
                // The callback cast depends on Action's parameter being contravariant, so the
                // response type must derive from the generic search response.
                this.DataService.DispatchRequest(new SearchReportOperatorProductionHoursRequest() { EntityFilter = this.Filter },
                    (System.Action<ReportOperatorProductionHoursResponse>)callback);
            }
        }

        /// <summary>
        /// Bind Data Sources
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The result rows are bound under the data source name "Bands", and the report
            // definition must use that same name.
            this.BindDataSource(reportViewer, "Bands", this.Results);

            //Bind ReportData
            ReportCommonDataViewModel.QuantityOne = 0;
            // The totals are zeroed first so that binding again does not add to the previous sums;
            // for example, two rows with TimeDiff 30 and 45 give QuantityOne 75.
            ReportCommonDataViewModel.QuantityTwo = 0;
            ReportCommonDataViewModel.QuantityThree = 0;
            foreach (ReportOperatorProductionHoursDTO resultEntity in Results)
            {
                ReportCommonDataViewModel.QuantityOne += resultEntity.TimeDiff;
                ReportCommonDataViewModel.QuantityTwo += resultEntity.TotalTime;
                ReportCommonDataViewModel.QuantityThree += resultEntity.TargetTime;
            }

            // The summed totals are turned into display text by DateTimeUtil.FormatTime.
            ReportCommonDataViewModel.StringOne = DateTimeUtil.FormatTime(ReportCommonDataViewModel.QuantityOne);
            ReportCommonDataViewModel.StringTwo = DateTimeUtil.FormatTime(ReportCommonDataViewModel.QuantityTwo);
            ReportCommonDataViewModel.StringThree = DateTimeUtil.FormatTime(ReportCommonDataViewModel.QuantityThree);

            // The second title line is built from the filter's date and time range and from
            // whether time is linked to date.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            // The single summary object is wrapped in a list so that it can be bound as a report
            // data source.
            List<ReportCommonDataViewModel> reportDatas = new List<ReportCommonDataViewModel>();
            reportDatas.Add(ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", reportDatas);
        }

        /// <summary>
        /// Gets the title string
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Operator Production Hours Report"; }
        }

        /// <summary>
        /// Gets the report name
        /// </summary>
        public override string ReportName
        {
            get { return "OperatorProductionHoursReport"; }
        }

        #region Life Cycles

        /// <summary>
        /// Called when the view has been deactivated
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Called when the view has been focused
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // On focus, visibility is set after the base handler runs; on losing focus it is
            // cleared before the base handler runs.
            SetVisibility(true);
        }

        /// <summary>
        /// Called when the view lost focus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            SetVisibility(false);

            base.OnViewLostFocus();
        }
        #endregion

    }
}
