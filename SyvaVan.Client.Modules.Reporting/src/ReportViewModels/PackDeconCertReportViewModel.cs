#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

#endregion

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackDeconCertReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDeconCertReportViewModel :
        ReportSearchResultsViewModel<ReportPackDeconCertFilterDTO, ReportPackDeconCertDTO>, IPackDeconCertReportViewModel
    {
        [ImportingConstructor]
        public PackDeconCertReportViewModel(IAuthorizationService ass )
            :base (ass)
        {
        }

        #region Overrides

        /// <summary>
        /// Implements functionality that needs to be executed when navigating to this view model.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Created after the base navigation runs and replaced on every navigation, so the
            // title object never carries state from an earlier visit.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Decontamination Reporting History");
        }

        /// <summary>
        /// Sets the filter.
        /// </summary>
        protected override void SetFilter()
        {
            // Cleared before the popup opens so a cancel from an earlier popup does not suppress
            // the next search.
            Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "PackDeconCertReportFilterView", null, Filter);
        }


        /// <summary>
        /// Creates the default filter.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void CreateDefaultFilter(Action<ReportPackDeconCertFilterDTO> callback)
        {
            // The owner and processing site lists below are set on Filter after this call returns,
            // not inside the callback, so whatever the callback does with the filter may run
            // before they are populated.
            base.CreateDefaultFilter((ReportPackDeconCertFilterDTO filter) =>
            {
                // DateTime.Today is today's date, with no time of day.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Defaulting with facility for this one
            Filter.OwnerSiteIds = new List<Guid>();
            // The user's default site seeds both owner and processing filters, so the first search
            // covers only their own site.
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatches the search request.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackDeconCertDTO>> callback)
        {
            // A cancelled filter popup leaves IsCancelSearch set, so no request is sent and the
            // callback is never invoked; results stay as they were.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportPackDeconCertRequest, ReportPackDeconCertResponse>(new SearchReportPackDeconCertRequest { EntityFilter = this.Filter },
                                                                                                                               callback);
            }
        }

        /// <summary>
        /// Binds the data sources.
        /// </summary>
        /// <param name="reportViewer">The report viewer.</param> 
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // "Packs" must match the dataset name defined in the report layout, or the viewer
            // cannot bind the results.
            this.BindDataSource(reportViewer, "Packs", this.Results);

            // The second title line is rebuilt from the current filter on every bind, so it always
            // matches the dates and times actually searched.
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom,
            this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, false);

            // The report expects a list-shaped data source, so the single common-data object is
            // wrapped in a one-item list for the "ReportData" dataset.
            var xData = new List<ReportCommonDataViewModel>();
            xData.Add(this.ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", xData);
        }


        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string Title
        {
            get { return "Report Viewer - Decontamination Certificate History Report"; }
        }

        /// <summary>
        /// Gets the name of the report.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ReportName
        {
            get { return "PackDeconCertReport"; }
        }

        #endregion

        #region IRegionManagerAware Members

        /// <summary>
        /// Called when [view deactivated].
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Called when [view got focus].
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        /// <summary>
        /// Called when [view lost focus].
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // Hidden before the base handler runs, the reverse of the focus-gained order.
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion
    }
}
