/*
 * Builds a theatre patient summary report by asking the user for a filter, sending the search and
 * binding the returned rows to a local report viewer. SetFilter opens the filter popup, and
 * DispatchSearchRequest then either sends the request or, if the filter was cancelled, publishes
 * the SearchView state instead. BindDataSources regroups the results so that at most twenty
 * theatre groups appear, folding the smallest theatres into one shared group. View activation and
 * focus changes publish the Report or SearchView session state and toggle visibility.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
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
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof (ITheatrePatientSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatrePatientSummaryReportViewModel : ReportSearchResultsViewModel<ReportTheatrePatientSummaryFilterDTO, ReportTheatrePatientSummaryDTO>
        , ITheatrePatientSummaryReportViewModel
    {
        [ImportingConstructor]
        public TheatrePatientSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #region Nested classes

        /// <summary>
        /// Holds one theatre's row count, so that groups can be ranked by size and given an
        /// alphabetical display order.
        /// </summary>
        public class TheatrePatientSummaryLocalModel
        {
            private Guid _theatreId;
            private int _count;
            private string _theatreName;

            public TheatrePatientSummaryLocalModel(Guid theatreId, string theatreName, int count)
            {
                _theatreId = theatreId;
                _count = count;
                _theatreName = theatreName;
            }

            public Guid TheatreId
            {
                get { return _theatreId; }
            }

            public string TheatreName
            {
                get { return _theatreName; }
            }

            public int Count
            {
                get { return _count; }
            }

            /// <summary>
            /// Set in BindDataSources to the theatre's 1-based position when theatres are sorted by
            /// name.
            /// </summary>
            public int DisplayOrder { get; set; }
        }

        #endregion

        #region Public methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Allocate data model            
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Patient Summary");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clears the cancel flag before the filter popup opens, so that DispatchSearchRequest only
        /// sees a cancellation made during this popup session.
        /// </summary>
        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "TheatrePatientSummaryReportFilterView", null, Filter);
        }

        /// <summary>
        /// A cancelled filter sends no request, so the callback is not invoked in that case.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatrePatientSummaryDTO>> callback)
        {
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportTheatrePatientSummaryRequest, ReportTheatrePatientSummaryResponse>(
                    new SearchReportTheatrePatientSummaryRequest { EntityFilter = Filter }, callback);
            }
            else
            {
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SearchView);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            int topGroups = 20;
            int TopGroupCounter = 0;

            var localGroups = new List<TheatrePatientSummaryLocalModel>();

            // Counts distinct theatres while building one local model per theatre.
            foreach (Guid theatreId in Results.Select(x => x.TheatreId).Distinct().ToList())
            {
                // The count is the number of result rows for that theatre, and the name is taken
                // from its first row.
                int TheatreTotalCount = Results.Where(x => x.TheatreId == theatreId).Count();
                ReportTheatrePatientSummaryDTO theatreSample = Results.First(x => x.TheatreId == theatreId);

                TheatrePatientSummaryLocalModel localModel = new TheatrePatientSummaryLocalModel(theatreId, theatreSample.TheatreName, TheatreTotalCount);
                localGroups.Add(localModel);

                TopGroupCounter++;
                
            }

            // With more than twenty theatres the counter starts at 1, which leaves one of the
            // twenty slots for the "Other Theatres" group. For example, with 25 theatres the top
            // 19 keep their own groups and the remaining 6 are merged. With twenty or fewer
            // theatres it starts at 0, and no theatre passes the limit.
            if (TopGroupCounter > topGroups)
            {
                TopGroupCounter = 1;
            }
            else
            {
                TopGroupCounter = 0;
            }

            // Display order follows theatre name, not row count, so the report lists the kept
            // groups alphabetically.
            int orderCounter = 0;
            foreach (var tp in localGroups.OrderBy(x=>x.TheatreName))
            {
                orderCounter++;
                tp.DisplayOrder = orderCounter;
            }

            // One GUID is shared by all merged theatres so the report treats them as a single
            // group.
            Guid newGuid = Guid.NewGuid();
            
            // Theatres are ranked by row count, largest first, so the smallest ones overflow into
            // "Other Theatres". Ties keep their first-seen order because OrderByDescending is
            // stable.
            foreach (var tps in localGroups.OrderByDescending(x => x.Count))
            {
                TopGroupCounter++;
                foreach (ReportTheatrePatientSummaryDTO obj in Results.Where(x => x.TheatreId == tps.TheatreId))
                {

                    if (TopGroupCounter > topGroups)
                    {
                        obj.GroupTheatreId = newGuid;
                        obj.GroupTheatreName = "Other Theatres";
                        // int.MaxValue places the merged group after every named theatre.
                        obj.GroupDisplayOrder = int.MaxValue;
                    }
                    else
                    {
                        obj.GroupDisplayOrder = tps.DisplayOrder;
                    }
                }
            }
            // The result rows are modified in place by the loop above, so the grouping fields must
            // be set before this binding.
            BindDataSource(reportViewer, "Records", Results);


            // Finally amend the report title if the filter options override the default

            string dateTime = ReportCommonDataViewModel.SetDateTimeTitle(Filter.CreateDateFrom, Filter.CreateDateTo, Filter.CreateTimeFrom, Filter.CreateTimeTo, false);
            // The second title line is replaced only when the filter's date or time range produces
            // text.
            if (!string.IsNullOrEmpty(dateTime))
                ReportCommonDataViewModel.ReportTitleLine2 = "Created " + dateTime;

            List<ReportCommonDataViewModel> reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportData);
            // The parameter is the string form of a bool, so it is "True" when the filter asks for
            // no graph.
            string hideGraph = (!Filter.IsDisplayGraph).ToString();
            ReportParameter parameter0 = new ReportParameter("HideGraph", hideGraph);
            reportViewer.LocalReport.SetParameters(parameter0);

        }

        /// <summary>
        /// Publishes the Report state after the base activation runs.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Report);
        }

        /// <summary>
        /// Publishes SearchView before the base deactivation runs, which is the reverse of the
        /// activation order.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SearchView);
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility follows focus: it is shown on gaining focus and hidden before the base
        /// handles losing it.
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


        #endregion
        #region Properties

        public override string Title
        {
            get { return "Report Viewer - Theatre Patient Summary Report"; }
        }

        public override string ReportName
        {
            get { return "TheatrePatientSummaryReport"; }
        }

        #endregion
    }
}
