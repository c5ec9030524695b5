/*
 * Runs the item priority history report on top of a generic search-results base class. It builds a
 * default filter for today and the user's default site, opens a filter popup, and sends search or
 * export requests through the data service. Search results go to the report viewer along with a
 * single common-data record that holds counts of Emergency and VeryUrgent rows. Export fetches the
 * data again, stores it in Results sorted by code and then date, and passes it to the base export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using System.Collections.ObjectModel;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The view model is exported under its interface for MEF composition, and KeepAlive = false
    /// makes Prism remove it from its region once it is deactivated.
    /// </summary>
    [Export(typeof(IPackPriorityHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackPriorityHistoryReportViewModel : ReportSearchResultsViewModel<ReportPackPriorityFilterDTO, ReportPackPriorityDTO>, IPackPriorityHistoryReportViewModel
    {
        [ImportingConstructor]
        public PackPriorityHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// A column name that matches an ExportColumnEnum member is ordered by that member's
        /// position. For example, DefaultTransferPoint is 6, so it comes after LotNumber (5) and
        /// before Date (7). Unmatched names keep the base ordering.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum columnEnum;
            // Enum.TryParse is case-sensitive by default, so the column name must match the member
            // name exactly.
            if (Enum.TryParse(columnName, out columnEnum))
            {
                return (int)columnEnum;
            }
            return base.ExportColumnOrder(columnName);
        }
        protected override string GetReportName()
        {
            // The fixed title is used only until navigation has created the common data.
            return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Item Priority History";
        }
        /// <summary>
        /// Headers come from a switch whose case order does not matter, because column order is set
        /// by ExportColumnOrder. Names that do not match fall back to the base header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum columnEnum;
            if (Enum.TryParse(columnName, out columnEnum))
            {
                switch (columnEnum)
                {
                    case ExportColumnEnum.UniqueCode:
                        return "Code";
                    case ExportColumnEnum.UserCode:
                        return "User Code";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "Description";
                    case ExportColumnEnum.Speciality:
                        return "Speciality";
                    case ExportColumnEnum.LotNumber:
                        return "Lot Number";
                    case ExportColumnEnum.Date:
                        return "Priority DateTime";
                    case ExportColumnEnum.PriorityType:
                        return "Priority Type";
                    case ExportColumnEnum.OperatorName:
                        return "Operator";
                    case ExportColumnEnum.RequestedBy:
                        return "Requested By";
                    case ExportColumnEnum.Comment:
                        return "Comment";
                    case ExportColumnEnum.PriorityRemovalDate:
                        return "Priority Removal DateTime";
                    case ExportColumnEnum.RemovalOperatorName:
                        return "Removal Operator";
                    case ExportColumnEnum.RemovalComment:
                        return "Removal Comment";
                    case ExportColumnEnum.DefaultTransferPoint:
                        return "Default Transfer Point";
                    default:
                        break;
                }
            }
            return base.ExportColumnHeader(columnName);
        }
        protected override void ExportData()
        {
            // Export issues its own request with the current filter rather than reusing the
            // displayed results. The response handler then replaces Results before exporting.
            DataService.DispatchRequest<ExportReportPackPriorityRequest, ReportPackPriorityResponse>(new ExportReportPackPriorityRequest { EntityFilter = Filter },
              response => OnExportPackPriorityHistoryResponse(response));
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // This is created after base navigation. GetReportName reads it, and BindDataSources
            // uses it without a null check, so binding depends on navigation having run first.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Item Priority History");

        }
        protected override void SetFilter()
        {
            // The cancel flag is cleared before the popup opens, so a search cancelled earlier
            // does not block the next one.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackPriorityHistoryReportFilterView", null, Filter);
        }
        protected override void CreateDefaultFilter(Action<ReportPackPriorityFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
              {
                  // The default range starts today, with time handled separately from the date.
                  filter.DateFrom = DateTime.Today;
                  filter.IsTimeIndependentFromDate = true;
                  filter.IsTimeLinkedToDate = false;

                  callback(filter);
              });
            // The owner site and processing site lists are each replaced with one entry, the
            // user's default site location.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackPriorityDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportPackPriorityRequest, ReportPackPriorityResponse>(new SearchReportPackPriorityRequest { EntityFilter = Filter }
               , response => callback(response));
            }

        }
        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            // The summary fields count only Emergency and VeryUrgent rows. For example, 3
            // Emergency, 1 VeryUrgent and 5 rows of other types give QuantityOne = 3 and
            // QuantityTwo = 1.
            ReportCommonDataViewModel.QuantityOne = Results.Count(x => x.PriorityTypeEnum == PackPriorityEnum.Emergency);
            ReportCommonDataViewModel.QuantityTwo = Results.Count(x => x.PriorityTypeEnum == PackPriorityEnum.VeryUrgent);

            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The ReportData source is bound as a collection, so the single common-data object is
            // wrapped in a one-item list.
            List<ReportCommonDataViewModel> commonData = new List<ReportCommonDataViewModel>();
            commonData.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", commonData);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Priority History Report"; }
        }

        public override string ReportName
        {
            get
            {
                return "PackPriorityHistoryReport";
            }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is switched on after the base focus handling and switched off in
            // OnViewLostFocus before the base handling, so the two handlers mirror each other.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #region Private Methods

        private void OnExportPackPriorityHistoryResponse(ReportPackPriorityResponse response)
        {
            // Rows for the same code stay together and are listed by date.
            Results = new ObservableCollection<ReportPackPriorityDTO>(response.Entities.OrderBy(x => x.UniqueCode).ThenBy(x => x.Date));
            base.ExportData();
        }

        #endregion

        /// <summary>
        /// The member order here sets the order of export columns through ExportColumnOrder, so
        /// inserting or moving a member shifts every column after it.
        /// </summary>
        private enum ExportColumnEnum
        {
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            Speciality,
            LotNumber,
            DefaultTransferPoint,
            Date,
            PriorityType,
            OperatorName,
            RequestedBy,
            Comment,
            PriorityRemovalDate,
            RemovalOperatorName,
            RemovalComment
        }

    }

}
