/*
 * Drives the tray cost and SMV report. It builds a default filter limited to the user's default
 * site, lets the user edit it in a popup, sends the search to the data service and binds the
 * results to a ReportViewer. As in the other report view models, SetFilter clears the cancel flag,
 * and DispatchSearchRequest sends nothing while that flag is set. Binding adds the header object
 * as the ReportData source and passes the configured system language to the report through a
 * culture parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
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
    /// <summary>
    /// ViewModel for the PackSMVCostReport view
    /// </summary>
    [Export(typeof(IPackSMVCostReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackSMVCostReportViewModel : ReportSearchResultsViewModel<ReportPackSMVCostFilterDTO, ReportPackSMVCostDTO>, IPackSMVCostReportViewModel
    {
        #region Construction

        /// <summary>
        /// Constructor with DI values
        /// </summary>
        [ImportingConstructor]
        public PackSMVCostReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The header is assigned after the base navigation call, so base handling during that
            // call sees the value held before this assignment.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Tray Cost and SMV Report");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancel, so the next search is sent unless the popup sets the flag
            // again.
            Filter.IsCancelSearch = false;

            NavigateToView("PopupRegion", "PackSMVCostReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackSMVCostFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportPackSMVCostFilterDTO filter) =>
            {
                callback(filter);
            });

            // Only owner sites get a default here, and no start date is set. These lines rely on
            // base.Filter existing once base.CreateDefaultFilter returns.
            base.Filter.OwnerSiteIds = new List<Guid>();
            base.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackSMVCostDTO>> callback)
        {
            // When cancelled, no request is sent and callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                // The service callback is typed as ReportPackSMVCostResponse and forwarded
                // unchanged, so that response type must be assignable to
                // SearchEntityResponse<ReportPackSMVCostDTO>.
                this.DataService.DispatchRequest(new SearchReportPackSMVCostRequest
                {
                    EntityFilter = this.Filter
                }, (ReportPackSMVCostResponse response) =>
                {
                    callback(response);
                });
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            base.BindDataSource(reportViewer, "Packs", this.Results);
            // No second title line is set here, unlike the other two reports, and the header is
            // bound as a one-element list.
            List<ReportCommonDataViewModel> viewModelList = new List<ReportCommonDataViewModel>();
            viewModelList.Add(this.ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", viewModelList);

            // The report receives the Language system setting string through a parameter named
            // culture, set after both data sources are bound.
            var paramList = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.Language));
            reportViewer.LocalReport.SetParameters(paramList);
        }

        #endregion

        #region ReportViewModel Interface Implementation

        public override string Title
        {
            get
            {
                return "Report Viewer - Tray Cost and SMV Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "PackSMVCostReport";
            }
        }

        #endregion

        #region INotifyingViewAware Implementation

        /// <summary>
        /// Event raised when the view is deactivated
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Event raised when the view gets focus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

            // Visibility is switched on after base focus handling and off before base lost-focus
            // handling, so the two handlers mirror each other.
            this.SetVisibility(true);
        }

        /// <summary>
        /// Event raised when the view loses focus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);

            base.OnViewLostFocus();
        }

        #endregion

    }
}
