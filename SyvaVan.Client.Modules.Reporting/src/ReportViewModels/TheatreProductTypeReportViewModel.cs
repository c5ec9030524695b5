/*
 * Drives the theatre product type report viewer. It opens the filter popup with the current
 * Filter, sends the search request built from that filter, and binds the results and display
 * options to the local report. New default filters use the same values as the filter view model.
 * Session start and cancel events are published when the view is activated or deactivated, and
 * when a search is skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatreProductTypeReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreProductTypeReportViewModel : ReportSearchResultsViewModel<ReportTheatreProductTypeFilterDTO, ReportTheatreProductTypeDTO>, ITheatreProductTypeReportViewModel
    {
        #region Imported Constructor
        [ImportingConstructor]
        public TheatreProductTypeReportViewModel(IAuthorizationService ass)
            : base(ass)
        { }
        #endregion

        #region Navigation
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Created after the base navigation step. BindDataSources later passes it to the
            // report as the single-row "ReportData" dataset.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Product Type");
        }
        #endregion

        #region CSSD Overrides
        protected override void SetFilter()
        {
            // The flag is reset before the popup opens so an earlier cancel does not block the
            // next search; DispatchSearchRequest sends nothing while it is true.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "TheatreProductTypeReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportTheatreProductTypeFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DisplayDetails = false;
                filter.DisplayType = "ProductType";
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatreProductTypeDTO>> callback)
        {
            if (!Filter.IsCancelSearch)
            {
                // The callback is cast to the report's response delegate type. Through Action's
                // contravariance this succeeds when ReportTheatreProductTypeResponse derives from
                // SearchEntityResponse<ReportTheatreProductTypeDTO>.
                DataService.DispatchRequest(
                    new SearchReportTheatreProductTypeRequest { EntityFilter = Filter },
                    (Action<ReportTheatreProductTypeResponse>)callback
                );
            }
            else
            {
                // With the search cancelled, no request goes out and the callback is never
                // invoked; the cancel event is published instead.
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.OnCancelSearch);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            var reportDataList = new List<ReportCommonDataViewModel>();
            reportDataList.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportDataList);

            BindDataSource(reportViewer, "ReportTheatreProductTypeDTO", Results);

            // Both parameters are strings. DisplayType is passed as set on Filter, and
            // DisplayDetails goes from bool.ToString() as "True" or "False".
            var parameter = new ReportParameter("DisplayType", Filter.DisplayType);
            reportViewer.LocalReport.SetParameters(parameter);

            parameter = new ReportParameter("DisplayDetails", Filter.DisplayDetails.ToString());
            reportViewer.LocalReport.SetParameters(parameter);
        }

        public override string Title { get { return "Report Viewer - Theatre Product Type Report"; } }

        public override string ReportName { get { return "TheatreProductTypeReport"; } }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Start is published after the base activation step. On deactivation the cancel event
            // goes out before the base step runs.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.OnStartSearch);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.OnCancelSearch);
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Report visibility follows focus: it is shown on gaining focus and hidden before the
            // base lost-focus step.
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
