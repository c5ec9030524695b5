namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{

#region NameSpaces

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.TransferObjects.Report;

#endregion NameSpaces

#region Public Class ...

/// <summary>
/// <c>PackConcessionReportViewModel</c> 
/// </summary>
[Export(typeof(IPackConcessionReportViewModel))]
[RegionMemberLifetime(KeepAlive = false)]
public sealed class PackConcessionReportViewModel : ReportSearchResultsViewModel<
    ReportPackConcessionFilterDTO, ReportPackConcessionDTO>, IPackConcessionReportViewModel
{
    #region ctor

    /// <summary>
    /// c'tor
    /// </summary>
    [ImportingConstructor]
    public PackConcessionReportViewModel(IAuthorizationService ass) : base(ass) { }

    #endregion ctor

    #region Report Column Header for Export Enum

    /// <summary>
    /// Members are listed in export column order, because ExportColumnOrder returns each member's
    /// ordinal. Date is 0 and Comment is 11, so inserting or reordering members moves columns in
    /// the exported file.
    /// </summary>
    private enum ExportColumnEnum
    {
        Date,
        UniqueCode,
        UserCode,
        GIAI,
        Description,
        SiteLocationName,
        ProcessDesc,
        OperatorName,
        IsActive, 
        ConcessionExpiryDate,
        LockOnConcessionExpiryDate,
        Comment
    }

    #endregion  Report Column Header for Export Enum

    #region Report Override Abstract Methods

    /// <summary>Gets the column order for an export column name.</summary>
    /// <param name="columnName">Column name.</param>
    /// <returns>Order number for the column.</returns>
    protected override int ExportColumnOrder(string columnName)
    {
        ExportColumnEnum columnEnum;

        // The parse is case-sensitive, so a column name must match a member name exactly. Anything
        // else falls back to the base ordering.
        if (Enum.TryParse(columnName, out columnEnum))
        {
            // The ordinal is the position, e.g. GIAI gives 3 and IsActive gives 8.
            return (int)columnEnum;
        }
        // Columns not named in the enum keep whatever order the base class assigns.
        return base.ExportColumnOrder(columnName);
    }

    /// <summary>Gets the name of the report to be exported.
    /// This name can be used when defining the filename for the saved report.</summary>
    /// <returns>Report name string.</returns>
    protected override string GetReportName()
    {
        // The fallback title covers a call made before navigation has created the common data view
        // model.
        if (ReportCommonDataViewModel != null)
            return ReportCommonDataViewModel.ReportTitle;
        else
            return "Item Concession History";
    }

    /// <summary>Gets the header for the export column.</summary>
    /// <param name="columnName">Column name.</param>
    /// <returns>Header equivalent for the column name.</returns>
    protected override string ExportColumnHeader(string columnName)
    {
        ExportColumnEnum columnEnum;

        // Only names that parse to a member get a custom header. Every other name goes to the base
        // header.
        if (Enum.TryParse(columnName, out columnEnum))
        {
            // The order of these cases does not matter; only the enum declaration order controls
            // column placement.
            switch (columnEnum)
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
                case ExportColumnEnum.SiteLocationName:
                    return "SITE LOCATION";
                case ExportColumnEnum.ProcessDesc:
                    return "PROCESSED RAISED";
                case ExportColumnEnum.OperatorName:
                    return "OPERATOR";
                case ExportColumnEnum.IsActive:
                    return "CURRENTLY ACTIVE";
                case ExportColumnEnum.LockOnConcessionExpiryDate:
                    return "LOCK WITH EXPIRES";
                case ExportColumnEnum.ConcessionExpiryDate:
                    return "EXPIRY DATE";
                case ExportColumnEnum.Comment:
                    return "WHO AGREED CONCESSION";
                // This is reached only for a parsed member with no case above, so a member added
                // later keeps the base header until it gets a case.
                default:
                    return base.ExportColumnHeader(columnName);
            }
        }
        else
            return base.ExportColumnHeader(columnName);
    }

    #endregion Report Override Abstract Methods

    #region Report Override Abstract Methods

    /// <summary> The <see cref="OnNavigatedToView"/> call back 
    /// method is called when the view is navigated. </summary>
    /// <param name="navigationContext">The navigation context for the new view.</param>
    /// <param name="callback">arguments</param>
    /// <remarks> This method, is defined as an overriden method.</remarks>
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
        // The common data view model is created after the base navigation handling. Code in the
        // base call therefore still sees the previous value, or null on first navigation.
        base.OnNavigatedToView(navigationContext, callback);
        ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Concession History");
    }

    /// <summary>
    /// Override this method to launch specific report filter view.
    /// </summary>
    protected override void SetFilter()
    {
        // The flag is cleared before the popup opens, so a cancel from an earlier popup does not
        // block this search.
        Filter.IsCancelSearch = false;
        //The Report Filter ViewModel is not create via the common ReportSearchResultsViewModel<TK,TV> base view model
        NavigateToView("PopupRegion", "PackConcessionReportFilterView", null, Filter);
    }

    /// <summary>Creates the default report filter object.</summary>
    /// <param name="callback">Callback to provide the default filter </param>
    protected override void CreateDefaultFilter(Action<ReportPackConcessionFilterDTO> callback)
    {
        // The date default is applied inside the base callback, so it overrides whatever DateFrom
        // the base filter carries before the caller receives it.
        base.CreateDefaultFilter(filter =>
        {
            filter.DateFrom = DateTime.Today;
            callback(filter);
        });

        // These assignments run on Filter once the base call returns, not inside the callback. The
        // site list is reset to the user's default site only, replacing any earlier selection.
        Filter.ProcessingSiteIds = new List<Guid>();
        Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
    }

    /// <summary>
    /// Dispatches a search request to get results.
    /// </summary>
    /// <param name="callback">callback method to be called with ReportPackConcessionResponse result.</param>
    protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackConcessionDTO>> callback)
    {
        // When the popup was cancelled, no request is sent and the callback is never invoked.
        if (!Filter.IsCancelSearch)
        {
            DataService.DispatchRequest<SearchReportPackConcessionRequest, ReportPackConcessionResponse>(
                new SearchReportPackConcessionRequest { EntityFilter = Filter },
                callback);
        }
    }

    #endregion Report Override Abstract Methods

    #region Report Abstract Methods

    /// <summary>
    /// Gets the report viewer so that the report can be bound with data sources etc.
    /// </summary>
    /// <param name="reportViewer">Sets the report view to be associated with the datasources for the report.</param>
    public override void BindDataSources(ReportViewer reportViewer)
    {
        // "Packs" and "ReportData" must match the dataset names defined in the report, or the
        // report finds no data.
        BindDataSource(reportViewer, "Packs", Results);

        // Line two of the title is rebuilt from the current filter on every bind, so it always
        // reflects the latest search range.
        ReportCommonDataViewModel.ReportTitleLine2 =
            ReportCommonDataViewModel.SetDateTimeTitle(
                Filter.DateFrom, Filter.DateTo,
                Filter.TimeFrom, Filter.TimeTo,
            false);

        // The report data source expects a list, so the single common data object is wrapped in a
        // one-element list.
        var dataSources = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };

        BindDataSource(reportViewer, "ReportData", dataSources);
    }

    #endregion Report Abstract Methods

    #region Report View Events

    /// <summary> The <see cref="Title" /> property's name. </summary>
    /// <returns>Returns title string.</returns>
    public override string Title
    {
        get { return "Report Viewer - Item Concession History Report"; }
    }

    /// <summary> The <see cref="ReportName" /> property's name. </summary>
    /// <returns>Returns report name</returns>
    public override string ReportName
    {
        get { return "PackConcessionReport"; }
    }

    /// <summary>
    /// Called when the view is deactivated.
    /// </summary>
    protected override void OnViewDeactivated()
    {
        base.OnViewDeactivated();
    }

    /// <summary>
    /// Called when the view is gets the keyboard focus.
    /// </summary>
    protected override void OnViewGotFocus()
    {
        base.OnViewGotFocus();
        // Visibility is set after the base focus handling when focus is gained, and before it when
        // focus is lost, so the two handlers mirror each other.
        SetVisibility(true);
    }

    /// <summary>
    /// Called when the view is lost keyboard focus.
    /// </summary>
    protected override void OnViewLostFocus()
    {
        SetVisibility(false);
        base.OnViewLostFocus();
    }

    #endregion Report View Events

}

#endregion Public Class ...
}
