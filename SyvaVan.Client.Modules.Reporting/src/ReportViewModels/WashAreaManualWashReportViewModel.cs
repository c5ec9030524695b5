/*
 * Drives the wash area manual wash and inspection report: it builds a default filter dated today
 * for the user's default site, opens a filter popup, sends the search through the data service,
 * and binds the results and a title record to a report viewer. Navigation must run first, because
 * binding reads the common title data it creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaManualWashReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaManualWashReportViewModel : ReportSearchResultsViewModel<ReportWashAreaManualWashFilterDTO, ReportWashAreaManualWashDTO>, IWashAreaManualWashReportViewModel
    {
        [ImportingConstructor]
        public WashAreaManualWashReportViewModel(IAuthorizationService ass) : base(ass)
        { }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Created after the base navigation call; BindDataSources later writes the second
            // title line into this object.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area \\ IAP - Manual Wash and Inspection");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancel so the next search is dispatched; the popup receives this
            // same filter object as its parameter.
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "WashAreaManualWashReportFilterView", null, this.Filter);       
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaManualWashFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Replaces any existing site list with one holding only the user's default site
            // location.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaManualWashDTO>> callback)
        {
            // When the flag is set, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportWashAreaManualWashRequest, ReportWashAreaManualWashResponse>(new SearchReportWashAreaManualWashRequest() { EntityFilter = this.Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The names "Packs" and "ReportData" must match the dataset names in the report
            // definition named by ReportName.
            BindDataSource(reportViewer, "Packs", this.Results);

            // Builds the date and time range line from the filter's from and to values.
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, false);

            // A report data source takes a collection, so the single title record is wrapped in a
            // one-item list.
            List<ReportCommonDataViewModel> reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(this.ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportData);
        }

        #region Properties
        public override string Title
        {
            get { return "Report Viewer - Wash Area \\ IAP - Manual Wash and Inspection Report"; }
        }

        public override string ReportName
        {
            get { return "WashAreaManualWashReport"; }
        }
        #endregion

        #region Prism Methods
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Hidden before the base handler runs, while gaining focus shows it only after the
            // base handler.
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }
}
