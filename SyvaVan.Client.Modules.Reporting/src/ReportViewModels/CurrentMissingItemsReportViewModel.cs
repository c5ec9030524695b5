/*
 * Drives the current-missing-items report. It builds a default filter scoped to the user's default
 * site, lets the user edit that filter in a popup, sends the search to the data service and binds
 * the results to a ReportViewer. SetFilter clears the filter's cancel flag before it shows the
 * popup. DispatchSearchRequest sends nothing while that flag is set, so a cancelled edit never
 * reaches the server and the callback is not called. The report header object is created on
 * navigation and is later bound together with the results. The private column enum fixes both the
 * order and the headings of exported columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;


namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// ViewModel for the CurrentMissingItemsReport view
    /// </summary>
    [Export(typeof(ICurrentMissingItemsReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class CurrentMissingItemsReportViewModel : ReportSearchResultsViewModel<ReportCurrentMissingFilterDTO, ReportCurrentMissingItemsDTO>, ICurrentMissingItemsReportViewModel
    {
        #region Construction

        /// <summary>
        /// Constructor with DI values
        /// </summary>
        [ImportingConstructor]
        public CurrentMissingItemsReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        #endregion

        #region Overrides

        /// <summary>
        /// Known column names map to their position in ExportColumnEnum, so "Date" sorts first (0)
        /// and "Quantity" eighth (7). The parse is case-sensitive, and any name that does not parse
        /// falls back to the base ordering.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum columnEnum;
            if (Enum.TryParse(columnName, out columnEnum))
            {
                return (int)columnEnum;
            }
            else
            {
                return base.ExportColumnOrder(columnName);
            }
        }

        /// <summary>
        /// Uses the header title once navigation has created ReportCommonDataViewModel, and falls
        /// back to the literal name while it is still null.
        /// </summary>
        protected override string GetReportName()
        {
            return (ReportCommonDataViewModel != null) ? ReportCommonDataViewModel.ReportTitle : "Current Missing Items";
        }

        /// <summary>
        /// Maps known export columns to upper-case headings, some of which differ from the field
        /// name, such as Reason shown as COMMENT and StockNumber as STOCK CODE; names that do not
        /// parse keep the base heading.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum columnEnum;
            if (Enum.TryParse(columnName, out columnEnum))
            {
                switch (columnEnum)
                {
                    case ExportColumnEnum.Date:
                        {
                            return "DATE RAISED";
                        }

                    case ExportColumnEnum.UniqueCode:
                        {
                            return "ITEM CODE";
                        }

                    case ExportColumnEnum.UserCode:
                        {
                            return "ITEM USER CODE";
                        }

                    case ExportColumnEnum.GIAI:
                        {
                            return "ITEM GIAI";
                        }

                    case ExportColumnEnum.Description:
                        {
                            return "ITEM DESCRIPTION";
                        }

                    case ExportColumnEnum.StockNumber:
                        {
                            return "STOCK CODE";
                        }

                    case ExportColumnEnum.StockDescription:
                        {
                            return "STOCK DESCRIPTION";
                        }

                    case ExportColumnEnum.Quantity:
                        {
                            return "QUANTITY";
                        }

                    case ExportColumnEnum.Reason:
                        {
                            return "COMMENT";
                        }

                    case ExportColumnEnum.ConcessionStatusName:
                        {
                            return "CONCESSION STATUS";
                        }

                    case ExportColumnEnum.ConcessionExpiryDate:
                        {
                            return "CONCESSION EXPIRY DATE";
                        }

                    case ExportColumnEnum.ConcessionLockOnExpiry:
                        {
                            return "CONCESSION LOCK ON EXPIRY";
                        }

                    // Every declared member has its own case above, so this branch is reached only
                    // for a parsed value that is none of them.
                    default:
                        {
                            return base.ExportColumnHeader(columnName);
                        }
                }
            }
            else
            {
                return base.ExportColumnHeader(columnName);
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The header is assigned after the base call, so anything the base does during
            // navigation sees the value held before this assignment.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Current Missing Items");
        }

        protected override void SetFilter()
        {
            // Clears any cancel left from an earlier edit, so DispatchSearchRequest sends the next
            // search unless the flag is set again.
            Filter.IsCancelSearch = false;

            NavigateToView("PopupRegion", "CurrentMissingItemsReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportCurrentMissingFilterDTO> callback)
        {
            // DateFrom is set to midnight today, so the default range
            // begins at the start of the day the filter is created.
            base.CreateDefaultFilter((ReportCurrentMissingFilterDTO filter) =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // These lines run after base.CreateDefaultFilter returns and write through
            // base.Filter, so they rely on the base having assigned Filter by then. Both the owner
            // and the processing site lists start with just the user's default site.
            base.Filter.OwnerSiteIds = new List<Guid>();
            base.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

            base.Filter.ProcessingSiteIds = new List<Guid>();
            base.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportCurrentMissingItemsDTO>> callback)
        {
            // When the search is cancelled, no request is sent and callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest(new SearchReportCurrentMissingItemsRequest { EntityFilter = this.Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            base.BindDataSource(reportViewer, "Items", this.Results);
            // The second title line is rebuilt from the filter's date and time range on each bind,
            // so it follows the most recent filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The header is bound as a one-element list under the ReportData source name, next to
            // the Items rows.
            List<ReportCommonDataViewModel> viewModelList = new List<ReportCommonDataViewModel>();
            viewModelList.Add(this.ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", viewModelList);

        }

        #endregion

        #region ReportViewModel Interface Implementation

        public override string Title
        {
            get
            {
                return "Report Viewer - Current Missing Items Report";
            }
        }

        public override string ReportName
        {
            get
            {
                // A fixed identifier, separate from GetReportName, which returns the displayed
                // header title.
                return "CurrentMissingItemsReport";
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

            // Visibility is switched on after the base focus handling and off before the base
            // lost-focus handling, so the two handlers mirror each other.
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



        /// <summary>
        /// Members are declared in export order, starting at Date = 0. Their names must match
        /// column names exactly for ExportColumnOrder and ExportColumnHeader to recognise them, and
        /// reordering the members changes the exported column order.
        /// </summary>
        private enum ExportColumnEnum
        {
            Date = 0,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            StockNumber,
            StockDescription,
            Quantity,
            Reason,
            ConcessionStatusName,
            ConcessionExpiryDate,
            ConcessionLockOnExpiry
        }

    }
}
