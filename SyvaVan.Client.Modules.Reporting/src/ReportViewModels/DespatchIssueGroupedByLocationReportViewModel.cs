/*
 * Drives a despatch issues and billings report grouped by location. Navigating to the view creates
 * the shared ReportCommonDataViewModel. SetFilter opens the filter popup, and CreateDefaultFilter
 * seeds the Filter. DispatchSearchRequest runs the search unless it was cancelled. BindDataSources
 * then rewrites each row in Results to match the chosen grouping and count type and binds both
 * data sets to the viewer. BindDataSources uses ReportCommonDataViewModel without a null check, so
 * it relies on OnNavigatedToView having run first.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Navigation;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface. KeepAlive = false tells Prism to remove the
    /// instance from its region when it is deactivated rather than keep it for reuse.
    /// </summary>
    [Export(typeof(IDespatchIssueGroupedByLocationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchIssueGroupedByLocationReportViewModel : ReportSearchResultsViewModel<ReportDespatchIssueFilterDTO, ReportDespatchIssueViewDTO>, IDespatchIssueGroupedByLocationReportViewModel
    {
        #region | Constructors |

        /// <summary>
        /// Initialise DespatchIssueGroupedByLocationReportViewModel
        /// </summary>
        /// <param name="ass">Authorization service</param>
        [ImportingConstructor]
        public DespatchIssueGroupedByLocationReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region | Methods |

        /// <summary>
        /// Export order is the column's position in ExportColumnEnum, found by parsing the column
        /// name. For example, "GIAI" gives 5 and "Quantity" gives 9.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum enumValue;
            // Enum.TryParse is case-sensitive here, so a name must match an enum member exactly. A
            // numeric string such as "3" also parses and returns that number.
            if (Enum.TryParse(columnName, out enumValue))
                return (int)enumValue;

            // Columns this report does not list keep the ordering the base class gives them.
            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // After navigation this returns the title passed to ReportCommonDataViewModel in
            // OnNavigatedToView. Before that, the fixed name below is used.
            if (ReportCommonDataViewModel != null)
                return ReportCommonDataViewModel.ReportTitle;

            return "Despatch Issues And Billings Grouped By Location";
        }

        /// <summary>
        /// Maps each ExportColumnEnum member to its uppercase export heading. The switch has a case
        /// for all thirty members.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum enumValue;
            if (Enum.TryParse(columnName, out enumValue))
            {
                switch (enumValue)
                {
                    // A name that parses to a number outside the enum matches no case and falls
                    // through to the base heading.
                    case ExportColumnEnum.Date:
                        return "DATE DESPATCHED";
                    case ExportColumnEnum.InvoiceNumber:
                        return "INVOICE NUMBER";
                    case ExportColumnEnum.InvoiceType:
                        return "TYPE";
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.ItemType:
                        return "ITEM TYPE";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber:
                        return "LOT NUMBER";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    // This column is headed CONTENT QTY. BindDataSources may have replaced its
                    // values with instrument or component counts.
                    case ExportColumnEnum.PackItemCount:
                        return "CONTENT QTY";
                    case ExportColumnEnum.InstrumentQty:
                        return "INSTRUMENT QTY";
                    case ExportColumnEnum.ComponentQty:
                        return "COMPONENT  QTY";
                    case ExportColumnEnum.MissingItemCount:
                        return "MISSING ITEMS";
                    case ExportColumnEnum.InstrumentMissingQty:
                        return "MISSING INSTRUMENTS";
                    case ExportColumnEnum.ComponentMissingQty:
                        return "MISSING COMPONENTS";
                    case ExportColumnEnum.PriorityName:
                        return "PRIORITY";
                    case ExportColumnEnum.Labour:
                        return "LABOUR CHARGE";
                    case ExportColumnEnum.Consumable:
                        return "CONSUMABLE CHARGE";
                    case ExportColumnEnum.Delivery:
                        return "DELIVERY CHARGE";
                    case ExportColumnEnum.Extra:
                        return "EXTRA CHARGE";
                    case ExportColumnEnum.PriorityCharge:
                        return "PRIORITY CHARGE";
                    case ExportColumnEnum.TotalExVAT:
                        return "NET TOTAL";
                    case ExportColumnEnum.VAT:
                        return "VAT";
                    case ExportColumnEnum.Total:
                        return "TOTAL";
                    case ExportColumnEnum.TransferPointName:
                        return "TRANSFER POINT";
                    case ExportColumnEnum.CostCentreName:
                        return "COST CENTRE";
                    case ExportColumnEnum.BudgetHolderName:
                        return "BUDGET HOLDER";
                    case ExportColumnEnum.Level1Name:
                        return "LEVEL 1";
                    case ExportColumnEnum.Level2Name:
                        return "LEVEL 2";
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        /// <summary>
        /// Handle navigation to this view
        /// </summary>
        /// <param name="navigationContext">Current navigation context</param>
        /// <param name="callback">callback after navigation</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The base handling runs before the focus flag and common data are set.
            base.OnNavigatedToView(navigationContext, callback);

            // Set report to focused by default to default to contextual report filters
            IsFocused = true;
            // A new instance is created on every navigation, so labels and flags from a previous
            // run are cleared. Its title is what GetReportName returns from then on.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Issues & Billings - Grouped By Location");
        }

        /// <summary>
        /// Contextual call to navigate to the correct filter window
        /// </summary>
        protected override void SetFilter()
        {
            // DispatchSearchRequest skips the request while IsCancelSearch is true. Resetting it
            // before the popup opens means the search goes ahead unless the flag is set again.
            Filter.IsCancelSearch = false;
            UriQuery query = new UriQuery();
            // Passes this report's ReportName, "DespatchIssueGroupedByLocationReport", to the
            // filter view as FromFunction.
            query.Add("FromFunction", ReportName);
            NavigateToView("PopupRegion", "DespatchIssueReportFilterView", query, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportDespatchIssueFilterDTO> callback)
        {
            // The lambda wraps the caller's callback so the date defaults are applied to the
            // base's filter before the caller sees it. The defaults are a start date of today and
            // a time range independent of that date.
            base.CreateDefaultFilter((filter) =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            // These assignments run after base.CreateDefaultFilter returns. They go to the Filter
            // property, not to the filter passed to the callback. Any existing site list is
            // replaced by one holding only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            // Pack makes BindDataSources leave the returned counts as they are.
            Filter.SummaryCount = ReportFilterLookupsEnum.Pack;
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDespatchIssueViewDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is not invoked.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest<SearchReportDespatchIssueViewRequest, ReportDespatchIssueViewResponse>(new SearchReportDespatchIssueViewRequest() { EntityFilter = Filter }, callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Set to true only when SummaryGroup is not one of the five grouping choices. It
            // reaches the report as BoolOne.
            bool isSummaryGroupNA = false;
            // Each grouping choice sets the column label in StringOne and copies the matching name
            // into every row's SummaryGroupName. Level and cost/budget names that are null are
            // replaced by a "No ... defined" text. A null TransferPointName stays null.
            switch (Filter.SummaryGroup)
            {
                case ReportFilterLookupsEnum.TransferPoint:
                    ReportCommonDataViewModel.StringOne = "Transfer Point";
                    foreach (var item in Results)
                    {
                        item.SummaryGroupName = item.TransferPointName;
                    }
                    break;
                case ReportFilterLookupsEnum.Level1:
                    ReportCommonDataViewModel.StringOne = "Level 1";
                    foreach (var item in Results)
                    {
                        item.SummaryGroupName = item.Level1Name ?? "No Level 1 defined";
                    }
                    break;
                case ReportFilterLookupsEnum.Level2:
                    ReportCommonDataViewModel.StringOne = "Level 2";
                    foreach (var item in Results)
                    {
                        item.SummaryGroupName = item.Level2Name ?? "No Level 2 defined";
                    }
                    break;
                case ReportFilterLookupsEnum.CostCentre:
                    ReportCommonDataViewModel.StringOne = "Cost Centre";
                    foreach (var item in Results)
                    {
                        item.SummaryGroupName = item.CostCentreName ?? "No Cost Centre defined";
                    }
                    break;
                case ReportFilterLookupsEnum.BudgetHolder:
                    ReportCommonDataViewModel.StringOne = "Budget Holder";
                    foreach (var item in Results)
                    {
                        item.SummaryGroupName = item.BudgetHolderName ?? "No Budget Holder defined";
                    }
                    break;
                default:
                    ReportCommonDataViewModel.StringOne = string.Empty;
                    isSummaryGroupNA = true;
                    break;
            }

            ReportCommonDataViewModel.BoolOne = isSummaryGroupNA;

            // For Instrument or Component, each row's shared count fields are overwritten in
            // place. For example, a row with InstrumentQty 12 and InstrumentMissingQty 1 gets
            // PackItemCount 12 and MissingItemCount 1. The column labels go to StringTwo and
            // StringThree.
            switch (Filter.SummaryCount)
            {
                case ReportFilterLookupsEnum.Instrument:
                    ReportCommonDataViewModel.StringTwo = "Inst Qty";
                    ReportCommonDataViewModel.StringThree = "Miss Qty";
                    foreach (var item in Results)
                    {
                        item.PackItemCount = item.InstrumentQty;
                        item.MissingItemCount = item.InstrumentMissingQty;
                    }
                    break;
                case ReportFilterLookupsEnum.Component:
                    ReportCommonDataViewModel.StringTwo = "Comp Qty";
                    ReportCommonDataViewModel.StringThree = "Miss Qty";
                    foreach (var item in Results)
                    {
                        item.PackItemCount = item.ComponentQty;
                        item.MissingItemCount = item.ComponentMissingQty;
                    }
                    break;
                // Pack, and any other value, keep the counts the search returned.
                case ReportFilterLookupsEnum.Pack:
                default:
                    ReportCommonDataViewModel.StringTwo = "Cont Qty";
                    ReportCommonDataViewModel.StringThree = "Miss Qty";
                    break;
            }

            // bind the tracking report data to viewer
            BindDataSource(reportViewer, "Packs", Results);

            // Builds the second title line from the date range, the time range and the
            // IsTimeLinkedToDate flag of the filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            // The common data is bound as the "ReportData" data set in a one-item list.
            List<ReportCommonDataViewModel> commonData = new List<ReportCommonDataViewModel>();
            commonData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", commonData);

            // The report's "culture" parameter takes the system's number-format culture setting.
            var culture = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.NumberFormatCulture));
            reportViewer.LocalReport.SetParameters(culture);
        }

        #endregion

        #region | Properties |

        /// <summary>
        /// Implement IView property - set window title
        /// </summary>
        public override string Title
        {
            get
            {
                // Window title shown for this view. It is separate from the report title set in
                // OnNavigatedToView.
                return "Report Viewer - Despatch - Issues & Billings Grouped By Location Report";
            }
        }

        /// <summary>
        /// Determines how native report is loaded from the embedded resource
        /// </summary>
        public override string ReportName
        {
            // Names the embedded report definition. It is also sent as FromFunction when the
            // filter view opens.
            get { return "DespatchIssueGroupedByLocationReport"; }
        }

        #endregion

        #region | Event Handling |

        protected override void OnViewDeactivated()
        {
            // Only delegates to the base class.
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Make region visible when view gets focus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            // The base handling runs first, then the region is shown.
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        /// <summary>
        /// Collapse region when view loses focus
        /// </summary>
        protected override void OnViewLostFocus()
        {
            // The region is collapsed before the base handling runs, the reverse of the got-focus
            // order.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion

        #region | Enums |
        /// <summary>
        /// The member names must match the export column names exactly for ExportColumnOrder and
        /// ExportColumnHeader to apply. Reordering the members changes the export column order.
        /// </summary>
        private enum ExportColumnEnum
        {
            Date,
            InvoiceNumber,
            InvoiceType,
            UniqueCode,
            UserCode,
            GIAI,
            ItemType,
            Description,
            LotNumber,
            Quantity,
            PackItemCount,
            InstrumentQty,
            ComponentQty,
            MissingItemCount,
            InstrumentMissingQty,
            ComponentMissingQty,
            PriorityName,
            Labour,
            Consumable,
            Delivery,
            Extra,
            PriorityCharge,
            TotalExVAT,
            VAT,
            Total,
            TransferPointName,
            CostCentreName,
            BudgetHolderName,
            Level1Name,
            Level2Name
        }
        #endregion
    }
}
