/*
 * View model for the item history report, exported through MEF. It builds a default filter for
 * today and the user's default site, then opens the filter popup. It dispatches one of two search
 * requests and binds the results, together with a title data source, to a ReportViewer. Export
 * column positions and headers come from ExportColumnEnum, and column names the enum does not hold
 * go to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackHistoryReportViewModel : ReportSearchResultsViewModel<ReportPackHistoryFilterDTO,ReportPackHistoryDTO>,IPackHistoryReportViewModel
    {
        [ImportingConstructor]
        public PackHistoryReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        /// <summary>
        /// Member names must match the result column names exactly, and each member's value is that
        /// column's position in the export.
        /// </summary>
        enum ExportColumnEnum
        {
            Date = 0,
            UniqueCode = 1,
            UserCode = 2,
            GIAI = 3,
            Description = 4,
            PackItemType = 5,
            PackSpeciality = 6,
            OperatorName = 7,
            LotNumber = 8,
            Quantity = 9,
            Status = 10,
            ParentType =11,
            ParentName = 12,
            ParentCode = 13,
            CycleNumber = 14,
            AdditionalInformation = 15
        }

        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum exportColumn;

            // Enum.TryParse is case-sensitive here. For example, "LotNumber" gives position 8,
            // while "lotnumber" does not parse and falls through to the base ordering.
            if (Enum.TryParse(columnName, out exportColumn))
            {
                return (int)exportColumn;
            }

            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // Until OnNavigatedToView creates the common data, the name falls back to the fixed
            // "Item History".
            return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Item History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum exportColumn;

            if (Enum.TryParse(columnName, out exportColumn))
            {
                // Each known column maps to an upper-case header. For example, ParentCode is
                // exported as "PARENT ID".
                switch (exportColumn)
                {
                    case ExportColumnEnum.Date:
                        return "DATE RAISED";
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.PackItemType:
                        return "ITEM TYPE";
                    case ExportColumnEnum.PackSpeciality:
                        return "SPECIALITY";
                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";
                    case ExportColumnEnum.LotNumber:
                        return "LOT NUMBER";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    case ExportColumnEnum.Status:
                        return "STATUS";
                    case ExportColumnEnum.ParentType:
                        return "PARENT TYPE";
                    case ExportColumnEnum.ParentName:
                        return "PARENT NAME";
                    case ExportColumnEnum.ParentCode:
                        return "PARENT ID";
                    case ExportColumnEnum.CycleNumber:
                        return "CYCLE";
                    case ExportColumnEnum.AdditionalInformation:
                        return "ADDITIONAL INFORMATION";
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // This runs after the base navigation handling and replaces the common report data on
            // every navigation, which resets the title to "Item History".
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item History");
        }

        protected override void SetFilter()
        {
            // The flag is cleared before the popup opens so that a cancel from an earlier popup
            // does not make DispatchSearchRequest skip the next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackHistoryReportFilterView", null, Filter);
        }

        /// <summary>
        /// The date defaults to the start of today, and the owner and processing sites default to
        /// the user's default site.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackHistoryFilterDTO> callback)
        {
            // The base class builds the filter, and this lambda then overrides the date settings
            // before passing it on. The date starts at midnight today, and the time range is
            // independent of the date.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });
            // These lines run after the base call returns, not inside the callback, so they act on
            // whatever Filter holds at that point. Each list is set to the default site alone.
            Filter.OwnerSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
            Filter.ProcessingSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackHistoryDTO>> callback)
        {
            if (Filter.IsCancelSearch)
            {
                // A cancelled search returns without ever invoking the callback.
                return;
            }
            if (Filter.UseOriginalRequest)
            {
                // UseOriginalRequest applies to one search only. It is cleared before dispatch, so
                // later searches use the normal request.
                Filter.UseOriginalRequest = false;
                DataService.DispatchRequest<SearchReportPackHistoryOrigRequest, ReportPackHistoryResponse>(new SearchReportPackHistoryOrigRequest { EntityFilter = Filter }, callback);
            }
            else
            {
                DataService.DispatchRequest<SearchReportPackHistoryRequest, ReportPackHistoryResponse>(new SearchReportPackHistoryRequest { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The data source names "Packs" and "ReportData" must match the dataset names in the
            // report definition.
            BindDataSource(reportViewer, "Packs", Results);

            // The second title line is rebuilt from the filter's date and time range each time
            // data is bound, so it follows the latest search.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The common data is wrapped in a one-item list because a report data source takes a
            // collection.
            var reportCommonDataViewModels = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModels);
        }

        public override String Title
        {
            get { return "Report Viewer - Item History Report"; }
        }

        public override String ReportName
        {
            get { return "PackHistoryReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is switched on after the base focus handling runs.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Visibility is switched off before the base lost-focus handling runs, which is the
            // reverse of the order used in OnViewGotFocus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
