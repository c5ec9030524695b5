/*
 * Shows the permission roles report as a grid with one row per permission and one YES column for
 * each role that holds it. SetFilter opens the permission roles filter popup with the shared
 * Filter. The search is sent only if that popup left IsCancelSearch false; otherwise the callback
 * is never called. BindDataSources gives the report viewer the results plus a one-item list
 * holding the header data created on navigation.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Linq;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Infrastructure.ViewModels.ReportData;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Common;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Report;

    [Export(typeof(IPermissionRolesReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PermissionRolesReportViewModel : ReportSearchResultsViewModel<ReportPermissionRoleFilterDTO, ReportPermissionRoleDTO>, IPermissionRolesReportViewModel
    {
        [ImportingConstructor]
        public PermissionRolesReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// The first column holds the permission name, and the role columns follow. Example:
        /// permission P1 held by Admin and Clerk and P2 held by Clerk give rows P1, YES, YES and
        /// P2, null, YES under columns PERMISSION NAME, ADMIN, CLERK.
        /// </summary>
        protected override DataTable GetDataTable()
        {
            IEnumerable<ForeignKeyItem> columns = Results.SelectMany(x => x.RoleList).Distinct();

            // One column per distinct role across all results, sorted by description. Roles whose
            // upper-cased descriptions are equal share one column.
            DataTable table = new DataTable("OperatorRolesData");
            table.Columns.Add("PERMISSION NAME");
            foreach (ForeignKeyItem column in columns.OrderBy(x => x.Description))
            {
                if (!table.Columns.Contains(column.Description.ToUpper()))
                {
                    table.Columns.Add(column.Description.ToUpper());
                }
            }

            int columnCount = table.Columns.Count;
            foreach (ReportPermissionRoleDTO wireless in Results)
            {
                // A string array sized to the column count; cells for roles that lack the
                // permission stay null.
                object[] rowValues = new string[columnCount];

                rowValues[0] = wireless.PermissionName;

                foreach (ForeignKeyItem column in wireless.RoleList)
                {
                    // Each role here added a column under its upper-cased description above, so
                    // the lookup finds one.
                    int ordinal = table.Columns[column.Description.ToUpper()].Ordinal;
                    rowValues[ordinal] = "YES";
                }

                table.Rows.Add(rowValues);
            }

            return table;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Header data for the report, set after the base navigation handler runs.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Permission Roles");
        }

        protected override void SetFilter()
        {
            // Reset so that a cancel from an earlier popup session does not block this search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PermissionRolesReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPermissionRoleDTO>> callback)
        {
            // A cancelled popup skips the request entirely, and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportPermissionRoleRequest, ReportPermissionRoleResponse>(
                    new SearchReportPermissionRoleRequest { EntityFilter = Filter }, 
                    (response) => callback.Invoke(response));
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The header object is wrapped in a one-item list so it binds as a data source like
            // Results.
            BindDataSource(reportViewer, "Results", Results);
            List<ReportCommonDataViewModel> data = new List<ReportCommonDataViewModel>();
            data.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", data);
        }

        public override string Title
        {
            get { return "Report Viewer - Permission Roles Report"; }
        }

        public override string ReportName
        {
            get { return "PermissionRolesReport"; }
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // Visibility turns off before the base lost-focus handling, mirroring the order used
            // on focus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
