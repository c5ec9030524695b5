/*
 * Shows the operator roles report. The base class runs the search using the filter from the popup,
 * and this class turns the results into a grid with one row per operator and one YES column per
 * role. SetFilter opens the popup with the shared Filter. If the popup sets IsCancelSearch,
 * DispatchSearchRequest sends nothing and never calls its callback. BindDataSources gives the
 * report viewer the results and a one-item header list.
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

    [Export(typeof(IOperatorRolesReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class OperatorRolesReportViewModel : ReportSearchResultsViewModel<ReportOperatorRoleFilterDTO, ReportOperatorRoleDTO>, IOperatorRolesReportViewModel
    {
        [ImportingConstructor]
        public OperatorRolesReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Columns are OPERATOR NAME followed by each distinct role, sorted by description and
        /// upper-cased. A role whose upper-cased description already names a column is merged into
        /// that column. Example: operator A holding Admin and Clerk and operator B holding Clerk
        /// give columns OPERATOR NAME, ADMIN, CLERK and rows A, YES, YES and B, null, YES.
        /// </summary>
        protected override DataTable GetDataTable()
        {
            IEnumerable<ForeignKeyItem> columns = Results.SelectMany(x => x.RoleList).Distinct();

            DataTable table = new DataTable("OperatorRolesData");
            table.Columns.Add("OPERATOR NAME");
            foreach (ForeignKeyItem column in columns.OrderBy(x => x.Description))
            {
                if (!table.Columns.Contains(column.Description.ToUpper()))
                {
                    table.Columns.Add(column.Description.ToUpper());
                }
            }

            int columnCount = table.Columns.Count;
            foreach (ReportOperatorRoleDTO wireless in Results)
            {
                // Backed by a string array sized to the column count; cells for roles the operator
                // does not hold stay null.
                object[] rowValues = new string[columnCount];

                rowValues[0] = wireless.OperatorName;

                foreach (ForeignKeyItem column in wireless.RoleList)
                {
                    // The lookup finds a column because every role in any RoleList added a column
                    // with the same upper-cased name above.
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

            // Created after the base navigation handler runs, and later bound as the ReportData
            // source.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Operator Roles");
        }

        protected override void SetFilter()
        {
            // Cleared before the popup opens, so only a cancel in this popup session stops the
            // next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "OperatorRolesReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportOperatorRoleDTO>> callback)
        {
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportOperatorRoleRequest, ReportOperatorRoleResponse>(
                    new SearchReportOperatorRoleRequest { EntityFilter = Filter }, 
                    (response) => callback.Invoke(response));
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The header object is wrapped in a one-item list so it can be bound as a data source
            // like Results.
            BindDataSource(reportViewer, "Results", Results);
            List<ReportCommonDataViewModel> data = new List<ReportCommonDataViewModel>();
            data.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", data);
        }

        public override string Title
        {
            get { return "Report Viewer - Operator Roles Report"; }
        }

        public override string ReportName
        {
            get { return "OperatorRolesReport"; }
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility turns on after the base focus handling and turns off before the base
            // lost-focus handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
