/*
 * Backs the item lock history report. It sets a default filter of today and the user's default
 * site for both owner and processing sites. It opens the filter popup, then sends the search
 * unless the popup cancelled it. The returned rows are bound as "Packs", along with a header model
 * that counts rows by whether LockTypeEnum is zero.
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
    using Common.Responses;
    using Common.Responses.Report;
    using Common.Requests.Report;
    using Common.TransferObjects.Report;
    using System.Collections.Generic;
    using System.Linq;

#region Interface
    /// <summary>
    /// Contract under which the view model is exported; it adds no members to the search-results
    /// interface.
    /// </summary>
    public interface IPackLockHistoryReportViewModel : ISearchResultsViewModel<ReportPackLockFilterDTO, ReportPackLockDTO>
    {

    }
#endregion

#region Implementation
    /// <summary>
    /// Exported through MEF; KeepAlive = false lets Prism remove the view from its region once it
    /// is deactivated.
    /// </summary>
    [Export(typeof(IPackLockHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackLockHistoryReportViewModel : ReportSearchResultsViewModel<ReportPackLockFilterDTO, ReportPackLockDTO>, IPackLockHistoryReportViewModel
    {
        #region CTOR
        /// <summary>
        /// The authorization service goes to the base class and later supplies the default site
        /// location.
        /// </summary>
        [ImportingConstructor]
        public PackLockHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }
        #endregion

        #region Methods

        #region Public
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A new header model is created on each navigation and is filled in later by
            // BindDataSources.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Item Lock History");
        }
        #endregion

        #region Protected
        /// <summary>
        /// The filter popup opens with no query parameters and shares this Filter. IsCancelSearch
        /// is cleared first, because DispatchSearchRequest sends nothing while it is true.
        /// </summary>
        protected override void SetFilter()
        {
            this.Filter.IsCancelSearch = false;
            this.NavigateToView(RegionNames.PopupRegion, RegionViewNames.PackLockHistoryReportFilterView, null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackLockFilterDTO> callback)
        {
            // Start date defaults to the start of today. The site lists are set after the base call
            // and go on this.Filter, so they assume Filter is already set by then.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
            // Both site lists are replaced rather than appended to, so each ends up holding only
            // the default site location.
            this.Filter.OwnerSiteIds = new List<Guid>();
            this.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// The lambda's typed parameter fixes the response type for the generic call. When the
        /// search is cancelled, the callback is never invoked.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackLockDTO>> callback)
        {
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest(new SearchReportPackLockViewRequest { EntityFilter = this.Filter }, (ReportPackLockResponse response) =>
                {
                    callback(response);
                });
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            base.BindDataSource(reportViewer, "Packs", this.Results);
            // The two counts split the same rows, so they add up to the total: 5 rows with 2 whose
            // LockTypeEnum is 0 give QuantityOne 3 and QuantityTwo 2.
            this.ReportCommonDataViewModel.QuantityOne = this.Results.Count(x => x.LockTypeEnum != 0);
            this.ReportCommonDataViewModel.QuantityTwo = this.Results.Count(x => x.LockTypeEnum == 0);
            // The time range is passed as not linked to the date.
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, false);

            List<ReportCommonDataViewModel> collectionViewModel = new List<ReportCommonDataViewModel>();
            collectionViewModel.Add(this.ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", collectionViewModel);
        }
        #endregion

        #endregion

        #region Properties        
        public override string Title
        {
            get
            {
                return "Report Viewer - Item Lock History Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "PackLockHistoryReport";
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
