/*
 * Builds the Item Action History report: it sets a default filter, opens a filter popup, sends the
 * search request, and binds the results to a ReportViewer. The Filter drives everything. Its
 * action types and returned state become Hide* report parameters, and its date and time range
 * becomes the second title line. Navigation creates ReportCommonDataViewModel before
 * BindDataSources reads it. Export column order and headers come from one private enum, and names
 * it does not know fall back to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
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
    /// KeepAlive = false lets Prism drop this view model from its region once it is deactivated.
    /// The MEF export makes it available under its interface.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IItemActionHistoryReportViewModel))]
    public sealed class ItemActionHistoryReportViewModel : ReportSearchResultsViewModel<ReportItemActionHistoryFilterDTO, ReportItemActionHistoryDTO>, IItemActionHistoryReportViewModel
    {
        #region Overrides

        public override string Title => "Report Viewer - Item Action History Report";
        public override string ReportName => "ItemActionHistoryReport";
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ItemActionHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }
        #endregion

        /// <summary>
        /// The enum's numeric values set the export column order, from 0 to 22. Each member name
        /// has to match a column name exactly, because the Enum.TryParse overload used here is
        /// case-sensitive.
        /// </summary>
        private enum ExportColumnEnum
        {
            Date = 0,
            ActionType = 1,
            ActionStatus = 2,
            ItemType = 3,
            UniqueCode = 4,
            UserCode = 5,
            GIAI = 6,
            Description = 7,
            LotNumber = 8,
            StockUniqueCode = 9,
            StockUserCode = 10,
            StockGIAI = 11,
            StockDescription = 12,
            OperatorName = 13,
            Reason = 14,
            TransferPointName = 15,
            ConcessionStatusName = 16,
            ConcessionExpiryDate = 17,
            ConcessionLockOnExpiry = 18,
            Cost = 19,
            ReturnedDate = 20,
            ReturnedOperatorName = 21,
            ReturnComment = 22
        }

        /// <summary>
        /// For example, "Cost" parses to 19 and "Date" to 0. A name that does not parse keeps the
        /// base class ordering.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            if (Enum.TryParse(columnName, out ExportColumnEnum column))
            {
                return (int)column;
            }
            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // ReportCommonDataViewModel is only set in OnNavigatedToView, so before that the fixed
            // title is returned.
            if(ReportCommonDataViewModel != null)
            {
                return ReportCommonDataViewModel.ReportTitle;
            }

            return "Item Action History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            // Some headers differ from the member names. For example, OperatorName exports as
            // "SENT OPERATOR", Reason as "COMMENT" and ActionType as "ACTION REASON".
            if (Enum.TryParse(columnName, out ExportColumnEnum column))
            {
                switch (column)
                {
                    case ExportColumnEnum.Date:
                        return "DATE RAISED";
                    case ExportColumnEnum.UniqueCode:
                        return "ITEM CODE";
                    case ExportColumnEnum.UserCode:
                        return "ITEM USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "ITEM GIAI";
                    case ExportColumnEnum.Description:
                        return "ITEM DESCRIPTION";
                    case ExportColumnEnum.ItemType:
                        return "TYPE";
                    case ExportColumnEnum.LotNumber:
                        return "LOT NUMBER";
                    case ExportColumnEnum.StockUniqueCode:
                        return "STOCK CODE";
                    case ExportColumnEnum.StockUserCode:
                        return "STOCK USER CODE";
                    case ExportColumnEnum.StockGIAI:
                        return "STOCK GIAI";
                    case ExportColumnEnum.StockDescription:
                        return "STOCK DESCRIPTION";
                    case ExportColumnEnum.OperatorName:
                        return "SENT OPERATOR";
                    case ExportColumnEnum.Reason:
                        return "COMMENT";
                    case ExportColumnEnum.TransferPointName:
                        return "SENT LOCATION";
                    case ExportColumnEnum.ConcessionStatusName:
                        return "CONCESSION STATUS";
                    case ExportColumnEnum.ConcessionExpiryDate:
                        return "CONCESSION EXPIRY DATE";
                    case ExportColumnEnum.ConcessionLockOnExpiry:
                        return "CONCESSION LOCK ON EXPIRY";
                    case ExportColumnEnum.Cost:
                        return "COST";
                    case ExportColumnEnum.ReturnedOperatorName:
                        return "RETURN OPERATOR";
                    case ExportColumnEnum.ReturnedDate:
                        return "RETURN DATE";
                    case ExportColumnEnum.ReturnComment:
                        return "RETURN COMMENT";
                    case ExportColumnEnum.ActionType:
                        return "ACTION REASON";
                    case ExportColumnEnum.ActionStatus:
                        return "ACTION STATUS";
                    default:
                        // Reached only for a parsed value outside the named members, such as a
                        // numeric string.
                        return base.ExportColumnHeader(columnName);
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The common data is replaced on every navigation, so each visit starts with a fresh
            // title object.
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Action History");
        }

        protected override void SetFilter()
        {
             // DispatchSearchRequest sends nothing while IsCancelSearch is true. Clearing it
             // before the popup opens lets a new search run unless the flag is set again. The
             // popup receives Filter itself as its navigation parameter.
             Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "ItemActionHistoryReportFilterView", null, Filter);

        }

        protected override void CreateDefaultFilter(Action<ReportItemActionHistoryFilterDTO> callback)
        {
            // DateFrom is set to today before the caller's callback runs, so the caller sees the
            // dated filter.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });
            // These two assignments run on the Filter property after base.CreateDefaultFilter
            // returns. They do not run inside the callback.
            Filter.OwnerSiteIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
            Filter.ShowPendingRecords = "Exclude";
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportItemActionHistoryDTO>> callback)
        {
            // When the search is cancelled, the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest(new SearchReportItemActionHistoryRequest { EntityFilter = Filter }, (Action<ReportItemActionHistoryResponse>)callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {

            //Hide Missing Columns
            string actionTypeMissingHidden = (Filter.ActionTypeEnums != null && !Filter.ActionTypeEnums.Contains(RepairServiceTypeEnum.Missing)).ToString();
            // The parameter value is the bool's string, "True" or "False". A null ActionTypeEnums
            // means no type filter, so all three type sections get "False". For example, if the
            // filter holds only Repair, HideMissing is "True", HideRepair is "False" and
            // HideService is "True".
            ReportParameter pam2 = new ReportParameter("HideMissing", actionTypeMissingHidden);
            reportViewer.LocalReport.SetParameters(pam2);

            // Hide Repair
            string actionTypeRepairHidden = (Filter.ActionTypeEnums != null && !Filter.ActionTypeEnums.Contains(RepairServiceTypeEnum.Repair)).ToString();
            ReportParameter pam3 = new ReportParameter("HideRepair", actionTypeRepairHidden);
            reportViewer.LocalReport.SetParameters(pam3);

            // Hide Service
            string actionTypeServiceHidden = (Filter.ActionTypeEnums != null && !Filter.ActionTypeEnums.Contains(RepairServiceTypeEnum.Service)).ToString();
            ReportParameter pam4 = new ReportParameter("HideService", actionTypeServiceHidden);
            reportViewer.LocalReport.SetParameters(pam4);

            //Hide Open
            string HideOpen = (Filter.IsItemReturned.HasValue && Filter.IsItemReturned.Value == true).ToString();
            // IsItemReturned = true hides open records and false hides closed ones. Null leaves
            // both HideOpen and HideClosed as "False", so both groups are shown.
            ReportParameter pam5 = new ReportParameter("HideOpen", HideOpen);
            reportViewer.LocalReport.SetParameters(pam5);

            //Hide Closed
            string HideClosed = (Filter.IsItemReturned.HasValue && Filter.IsItemReturned.Value == false).ToString();
            ReportParameter pam6 = new ReportParameter("HideClosed", HideClosed);
            reportViewer.LocalReport.SetParameters(pam6);

            // The search Results feed the "Packs" dataset. Results and all the parameters above
            // must be ready before the viewer renders.
            base.BindDataSource(reportViewer, "Packs", Results);
            // This needs ReportCommonDataViewModel to be non-null, which depends on
            // OnNavigatedToView having run. The final false is passed through to SetDateTimeTitle
            // as given.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The "ReportData" dataset takes a collection, so the single common-data object is
            // wrapped in a one-item list.
            var reportCommonDataList = new List<ReportCommonDataViewModel>();
            reportCommonDataList.Add(ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", reportCommonDataList);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on only after the base focus handling has run.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Visibility is turned off before the base lost-focus handling runs, which is the
            // reverse of the order in OnViewGotFocus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
