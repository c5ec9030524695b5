/*
 * Runs the returns off-site duration report: it seeds a default filter, opens a filter popup,
 * sends one of two search requests, and binds the results and a summary object to a WinForms
 * ReportViewer. OnNavigatedToView creates the shared ReportCommonDataViewModel. BindDataSources
 * then writes the average duration and the filter title lines into it, so it needs navigation to
 * have run first. Export columns are placed and labelled by matching their names against a private
 * enum.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IReturnOffsiteDurationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReturnOffsiteDurationReportViewModel : ReportSearchResultsViewModel<ReportReturnOffsiteDurationFilterDTO, ReportReturnOffsiteDurationDTO>, IReturnOffsiteDurationReportViewModel
    {
        [ImportingConstructor]
        public ReturnOffsiteDurationReportViewModel(IAuthorizationService ass)
            :base(ass)
        {
        }

        /// <summary>
        /// The order of the members sets each export column's position, so "GIAI" gives 2 and
        /// "PriorityComment" gives 12. A column is matched only if its name equals a member name
        /// exactly, since the parse is case-sensitive.
        /// </summary>
        private enum ExportColumnEnum
        {
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            Priority,
            ProcessingSite,
            DespatchLocation,
            DespatchDate,
            ReturnedDate,
            Duration,
            DurationText,
            PriorityComment,
        }

        /// <summary>
        /// A known column returns its enum ordinal; any other name falls back to the base ordering.
        /// Reordering the enum members reorders the export.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum exportColumnEnum;
            if (Enum.TryParse(columnName, out exportColumnEnum))
            {
                return (int)exportColumnEnum;
            }

            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// Before OnNavigatedToView has created the common data, this falls back to the same title
        /// that the view model is later built with.
        /// </summary>
        protected override string GetReportName()
        {
            if (ReportCommonDataViewModel != null)
            {
                return ReportCommonDataViewModel.ReportTitle;
            }
            else
            {
                return "Returns Off-Site Duration";
            }
        }

        /// <summary>
        /// Every enum member has a case here, so only names that fail to parse reach the base
        /// header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum exportColumnEnum;
            if (Enum.TryParse(columnName, out exportColumnEnum))
            {
                switch (exportColumnEnum)
                {
                    case ExportColumnEnum.DespatchDate:
                        return "DESPATCH DATE";
                    case ExportColumnEnum.ReturnedDate:
                        return "RETURN DATE";
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber:
                        return "LOT NUMBER";
                    case ExportColumnEnum.Priority:
                        return "PRIORITY AT DESPATCH";
                    case ExportColumnEnum.PriorityComment:
                        return "PRIORITY COMMENT";
                    case ExportColumnEnum.ProcessingSite:
                        return "PROCESSING SITE";
                    case ExportColumnEnum.DespatchLocation:
                        return "DESPATCH LOCATION";
                    case ExportColumnEnum.Duration:
                        return "DURATION IN MINS";
                    case ExportColumnEnum.DurationText:
                        return "DURATION";
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // This is created after the base navigation runs. GetReportName and BindDataSources
            // read this object, and BindDataSources assigns to its properties without a null
            // check.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Returns Off-Site Duration");
        }

        protected override void SetFilter()
        {
            // The cancel flag is reset before the popup opens, so an earlier cancel does not block
            // the next search. While it is true, DispatchSearchRequest sends nothing and never
            // calls its callback.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "ReturnOffsiteDurationReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportReturnOffsiteDurationFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // By default the return range starts from the start of today.
                filter.ReturnDateFrom = DateTime.Today;
                callback(filter);
            });

            // This replaces any processing site list with a new one holding only the user's
            // default site. It acts on Filter as it stands once the base call returns.
            Filter.ProcessingSiteIds = new System.Collections.Generic.List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportReturnOffsiteDurationDTO>> callback)
        {
            if (Filter.IsCancelSearch == false)
            {
                // The legacy and current requests carry the same filter and share one response
                // type and callback, so only the server-side handling differs.
                if (Filter.UseLegacyProcess)
                {
                    var request = new SearchReportReturnOffsiteDurationLegacyRequest { EntityFilter = Filter };
                    DataService.DispatchRequest<SearchReportReturnOffsiteDurationLegacyRequest, ReportReturnOffsiteDurationResponse>(request, callback);
                }
                else
                {
                    var request = new SearchReportReturnOffsiteDurationRequest { EntityFilter = Filter };
                    DataService.DispatchRequest<SearchReportReturnOffsiteDurationRequest, ReportReturnOffsiteDurationResponse>(request, callback);
                }
            }
        }

        public override void BindDataSources(Microsoft.Reporting.WinForms.ReportViewer reportViewer)
        {
            base.BindDataSource(reportViewer, "Packs", Results);

            if (Results.Any())
            {
                // Duration is in minutes, matching the "DURATION IN MINS" export header. The Any()
                // guard is needed because Average throws on an empty sequence. With no results,
                // StringOne is cleared.
                var averageOffsiteDurationTimeSpan = TimeSpan.FromMinutes(Results.Average(x => x.Duration));
                // Seconds above 30 round the shown minutes up. For example, 90.6 minutes is
                // 1:30:36, and adding 30 s gives 1:31:06, shown as "0 d 1 h 31 m". Exactly 30 s is
                // not rounded, so 90.5 minutes stays at "30 m".
                if (averageOffsiteDurationTimeSpan.Seconds > 30)
                {
                    averageOffsiteDurationTimeSpan = averageOffsiteDurationTimeSpan.Add(new TimeSpan(0, 0, 30));
                }

                // This builds "D d H h M m" and drops the seconds, so 2 days 3 hours 5 minutes
                // reads "2 d 3 h 5 m".
                ReportCommonDataViewModel.StringOne = averageOffsiteDurationTimeSpan.Days.ToString();
                ReportCommonDataViewModel.StringOne = ReportCommonDataViewModel.StringOne + " d ";
                ReportCommonDataViewModel.StringOne = ReportCommonDataViewModel.StringOne + averageOffsiteDurationTimeSpan.Hours;
                ReportCommonDataViewModel.StringOne = ReportCommonDataViewModel.StringOne + " h ";
                ReportCommonDataViewModel.StringOne = ReportCommonDataViewModel.StringOne + averageOffsiteDurationTimeSpan.Minutes;
                ReportCommonDataViewModel.StringOne = ReportCommonDataViewModel.StringOne + " m";
            }
            else
            {
                ReportCommonDataViewModel.StringOne = string.Empty;
            }

            // Each range is turned into its own text, and an empty result leaves that range out of
            // the second title line.
            var despatchFilterText = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DespatchDateFrom, Filter.DespatchDateTo, Filter.DespatchTimeFrom,
                                                                        Filter.DespatchTimeTo, false);
            var returnFilterText = ReportCommonDataViewModel.SetDateTimeTitle(Filter.ReturnDateFrom, Filter.ReturnDateTo, Filter.ReturnTimeFrom,
                                                                        Filter.ReturnTimeTo, false);
            // The line is cleared first so that text from an earlier bind is not appended to. With
            // both ranges set it reads "Despatch …", a newline, then "Return …". With only one
            // range set there is no newline.
            ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;
            if (!string.IsNullOrEmpty(despatchFilterText))
            {
                ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.ReportTitleLine2 + "Despatch " + despatchFilterText;
            }

            if (!string.IsNullOrEmpty(returnFilterText))
            {
                if (string.IsNullOrEmpty(despatchFilterText) == false)
                {
                    ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;
                }

                ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.ReportTitleLine2 + "Return " + returnFilterText;
            }

            // The single summary object is wrapped in a one-element list so it can be bound as a
            // collection next to the "Packs" results.
            var commonDataList = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            base.BindDataSource(reportViewer, "ReportData", commonDataList);
        }

        public override string Title => "Report Viewer - Returns Off-Site Duration Report";

        public override string ReportName => "ReturnOffsiteReport";

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is turned on after the base focus handling and turned off before the base
        /// lost-focus handling, so the two calls mirror each other.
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
    }
}
