/*
 * Shows the department returns by location totals report. It requests the data for the current
 * Filter, then reshapes the results into one row per transfer point and lookup description before
 * binding them to the report viewer. Only the lookup descriptions with the highest quantities
 * across all rows keep their own label; every other row moves its quantity into an other count and
 * loses its description. The default filter starts today and is limited to the user's default
 * site. Focus changes toggle visibility, and the nested row class reads its id and names from its
 * parent result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// ViewModel for The Wash Area Returns By Location Report
    /// </summary>
    [Export(typeof(IWashAreaReturnsByLocationTotalReportViewModel))]
    // This view model is not kept alive in its region and is created every time it is needed
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaReturnsByLocationTotalReportViewModel : ReportSearchResultsViewModel<ReportWashAreaReturnsByLocationTotalFilterDTO, ReportWashAreaReturnsByLocationTotalDTO>, IWashAreaReturnsByLocationTotalReportViewModel
    {
        /// <summary>
        /// Number of lookup descriptions that keep their own label on the report; all others are
        /// merged into the other figure in BindDataSources.
        /// </summary>
        private int _lookupReportLimit = 7;

        #region Constructor
        [ImportingConstructor]
        public WashAreaReturnsByLocationTotalReportViewModel(IAuthorizationService ass) : base(ass) { }
        #endregion

        /// <summary>
        /// Occurs when the view is navigated to
        /// </summary>
        /// <param name="navigationContext">Navigation Context</param>
        /// <param name="callback">Callback</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Title data for the report header, rebuilt on each navigation.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Department Returns By Location Totals");
        }

        /// <summary>
        /// Set filter values
        /// </summary>
        protected override void SetFilter()
        {
            // Clears any earlier cancel so a new search can run, then opens the filter popup with
            // the current Filter.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "WashAreaReturnsByLocationTotalReportFilterView", null, Filter);
        }

        /// <summary>
        /// Sets the default filter values
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsByLocationTotalFilterDTO> callback)
        {
            // Only DateFrom is set here, to the start of today; the other defaults come from the
            // base.
            base.CreateDefaultFilter(delegate(ReportWashAreaReturnsByLocationTotalFilterDTO filter)
            {
                filter.DateFrom = DateTime.Today;

                callback.Invoke(filter);
            });
            // After the base call, the current Filter's processing sites are replaced by a list
            // holding just the user's default site location.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Places the associated request on the dispatcher
        /// </summary>
        /// <param name="callback">Completion callback</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaReturnsByLocationTotalDTO>> callback)
        {
            // When IsCancelSearch is set, no request is sent and callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest(
                    new GetReportWashAreaReturnsByLocationTotalRequest { EntityFilter = Filter },
                    (ReportWashAreaReturnsByLocationTotalResponse response) => callback(response)
                );
            }
        }

        /// <summary>
        /// Binds the specific datasources for the search results viewmodel.
        /// </summary>
        /// <param name="reportViewer"></param>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Each result contributes one row per distinct LookupDescription in its TypeList, with
            // quantities and item totals summed inside that group.
            List<RtnTotalLocalViewModel> rtnTotal = new List<RtnTotalLocalViewModel>();
            foreach (ReportWashAreaReturnsByLocationTotalDTO rp in this.Results)
            {
                rtnTotal.AddRange(rp.TypeList.GroupBy(type => type.LookupDescription).Select(type => new RtnTotalLocalViewModel(rp, type)));
            }

            // Ranks descriptions by their quantity summed across all rows and keeps the top seven.
            // Ties keep the order in which the descriptions first appear, and if there are fewer
            // than seven, all are kept. For example, with nine descriptions the two smallest fall
            // outside the list.
            List<IGrouping<string, RtnTotalLocalViewModel>> lookupsToGoOnReport = rtnTotal.GroupBy(tp => tp.LookupDescription).OrderByDescending(tp => tp.Sum(t => t.Count)).Take(_lookupReportLimit).ToList();

            // Rows outside the top list add their Count to OtherCount and drop their description,
            // so the report can gather them under one heading; Count itself keeps its value, and
            // the rows are changed in place.
            rtnTotal = rtnTotal.Select(tp =>
            {
                if (!lookupsToGoOnReport.Any(t => t.Key == tp.LookupDescription))
                {
                    tp.OtherCount += tp.Count;
                    tp.LookupDescription = null;
                }

                return tp;
            }).ToList();

            // Bound under the dataset name that the report definition uses.
            BindDataSource(reportViewer, "TransferPoints", rtnTotal);

            
            // Second title line, built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            var reportCommonDataViewModels = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModels);
        }

        /// <summary>
        /// The title for the search results view
        /// </summary>
        public override string Title
        {
            get { return "Report Viewer - Department Returns By Location Totals Report"; }
        }

        /// <summary>
        /// The report name which is used to locate the .rdlc file
        /// </summary>
        public override string ReportName
        {
            get { return "WashAreaReturnsByLocationTotalReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility follows focus: the view is shown when focus is gained and hidden on loss
        /// before the base handles it.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        /// <summary>
        /// A local view model used to bind local data for the report
        /// </summary>
        public sealed class RtnTotalLocalViewModel : NotificationObject
        {
            private ReportWashAreaReturnsByLocationTotalDTO _model;
            private string _lookupDescription;
            private long _count;
            private long _otherCount;
            private long _totalItems;

            /// <summary>
            /// Takes the group's key as its description, summing Quantity into Count and TotalItem
            /// into TotalItems; the DTO is kept for the id and names.
            /// </summary>
            public RtnTotalLocalViewModel(ReportWashAreaReturnsByLocationTotalDTO model, IGrouping<string, ReportWashAreaReturnsByLocationTotalTypeDTO> type)  
            {
                LookupDescription = type.Key;
                _model = model;

                _count = type.Sum(t => t.Quantity);
                _totalItems = type.Sum(t => t.TotalItem);
            }

            public Guid Id { get { return _model.Id; } }
            public string TransferPoint { get { return _model.TransferPointName; } }
            public string CostCentre { get { return _model.CostCentreName; } }
            /// <summary>
            /// Settable so BindDataSources can clear it for rows folded into the other figure.
            /// </summary>
            public string LookupDescription { 
                get { return _lookupDescription; } 
                set { _lookupDescription = value; } 
            }
            public long OtherCount { get { return _otherCount; } set { _otherCount = value; } }
            public long Count { get { return _count; } }
            public long TotalItems { get { return _totalItems; } }
        }
    }
}
