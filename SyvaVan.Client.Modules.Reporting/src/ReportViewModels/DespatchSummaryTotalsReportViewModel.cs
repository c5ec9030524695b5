namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel.Composition;
  using System.Linq;
  using Microsoft.Practices.Prism.Regions;
  using Microsoft.Reporting.WinForms;
  using SyvaVan.Client.Infrastructure.Services;
  using SyvaVan.Client.Infrastructure.ViewModels;
  using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
  using SyvaVan.Common.Requests.Report;
  using SyvaVan.Common.TransferObjects.Report;

  /// <summary>
  /// The despatch Report view model.
  /// </summary>
  [Export(typeof(IDespatchSummaryTotalsReportViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class DespatchSummaryTotalsReportViewModel : ReportSearchResultsViewModel<ReportDespatchSummaryTotalsFilterDTO, ReportDespatchSummaryTotalsDTO>, IDespatchSummaryTotalsReportViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DespatchSummaryTotalsReportViewModel"/> class.
    /// </summary>
    /// <param name="ass">The ass.</param>
    [ImportingConstructor]
    public DespatchSummaryTotalsReportViewModel(IAuthorizationService ass)
      : base(ass)
    {
    }

    /// <summary>
    /// The export column enum.
    /// </summary>
    private enum ExportColumnEnum
    {
      /// <summary>
      /// The start of month date.
      /// </summary>
      StartOfMonthDate = 0,
      
      /// <summary>
      /// The start of month formatted date.
      /// </summary>
      StartOfMonthFormattedDate,
     
     /// <summary>
      /// The site location name.
      /// </summary>
      SiteLocationName,
     
     /// <summary>
      /// The transfer point name.
      /// </summary>
      TransferPointName,
     
     /// <summary>
      /// The pack type name.
      /// </summary>
      PackTypeName,
      
      /// <summary>
      /// The quantity.
      /// </summary>
      Quantity,
      
      /// <summary>
      /// The instrument quantity.
      /// </summary>
      InstrumentQuantity,
    }

    /// <summary>
    /// The export column order.
    /// </summary>
    /// <param name="columnName">
    /// The column name.
    /// </param>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
    protected override int ExportColumnOrder(string columnName)
    {
      // Enum.TryParse compares names with case sensitivity, so a column name must match an
      // ExportColumnEnum member exactly to take its position.
      ExportColumnEnum exportColumn;
      if (Enum.TryParse(columnName, out exportColumn))
      {
        // The enum values run from 0 to 6 and give the export order. Reordering the members
        // changes the column order of the export.
        return (int)exportColumn;
      }
      else
      {
        // Columns not named in the enum take the position the base class gives them.
        return base.ExportColumnOrder(columnName);
      }
    }

    /// <summary>
    /// The get report name.
    /// </summary>
    /// <returns>
    /// The <see cref="string"/>.
    /// </returns>
    protected override string GetReportName()
    {
      // Before navigation sets ReportCommonDataViewModel, this fallback name is used. After
      // navigation its ReportTitle is used instead.
      return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Despatch Monthly Summary";
    }

    /// <summary>
    /// The export column header.
    /// </summary>
    /// <param name="columnName">
    /// The column name.
    /// </param>
    /// <returns>
    /// The <see cref="string"/>.
    /// </returns>
    protected override string ExportColumnHeader(string columnName)
    {
      ExportColumnEnum exportColumn;
      if (Enum.TryParse(columnName, out exportColumn))
      {
        switch (exportColumn)
        {
          case ExportColumnEnum.StartOfMonthDate:
            // This header labels the StartOfMonth date column as a year and month value.
            return "YYYY-MM";
          case ExportColumnEnum.StartOfMonthFormattedDate:
            return "MONTH";
          case ExportColumnEnum.SiteLocationName:
            return "SITE LOCATION";
          case ExportColumnEnum.TransferPointName:
            return "TRANSFER POINT";
          case ExportColumnEnum.PackTypeName:
            return "ITEM TYPE";
          case ExportColumnEnum.Quantity:
            return "QUANTITY";
          case ExportColumnEnum.InstrumentQuantity:
            return "INSTRUMENT QUANTITY";
          default:
            // Only reached if the enum gains a member that has no header case.
            return base.ExportColumnHeader(columnName);
        }
      }
      else
      {
        return base.ExportColumnHeader(columnName);
      }
    }

    /// <summary>
    /// Method to Execute an action specific to this interface.
    /// </summary>
    /// <returns>The observable collection.</returns>
    protected override ObservableCollection<ReportDespatchSummaryTotalsDTO> GetResultData()
    {
      // Totals are summed per month, site, transfer point and item type, so source rows sharing
      // all four keys collapse into one. Two rows with quantities 3 and 5 for the same key give a
      // single row with quantity 8.
      var groupedData = from x in Results
                        group x by new { x.StartOfMonth, x.SiteLocationName, x.TransferPointName, x.PackTypeName } into g
                        select new ReportDespatchSummaryTotalsDTO
                        {
                          // A fresh Guid is given to each grouped row, so the Id changes every
                          // time the data is regrouped and cannot be used to match rows between
                          // runs.
                          Id = Guid.NewGuid(),
                          StartOfMonth = g.Key.StartOfMonth,
                          SiteLocationName = g.Key.SiteLocationName,
                          TransferPointName = g.Key.TransferPointName,
                          PackTypeName = g.Key.PackTypeName,
                          Quantity = g.Sum(q => q.Quantity),
                          InstrumentQuantity = g.Sum(q => q.InstrumentQuantity)
                        };

      // Transfer point is the only key sorted descending. The other keys sort ascending, with
      // month first.
      var orderedData = from x in groupedData
                        orderby x.StartOfMonth, x.SiteLocationName, x.TransferPointName descending, x.PackTypeName
                        select x;

      // The query is evaluated here. Results are read at this point and not when the grouping
      // above is declared.
      return new ObservableCollection<ReportDespatchSummaryTotalsDTO>(orderedData);
    }
    
    /// <summary>
    /// Method to be called when navigation to the view occurs
    /// </summary>
    /// <param name="navigationContext">
    /// The navigation context.
    /// </param>
    /// <param name="callback">
    /// The callback.
    /// </param>
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      base.OnNavigatedToView(navigationContext, callback);

      // This is created after the base navigation handler runs, so code in the base handler that
      // reads ReportCommonDataViewModel still sees the earlier value.
      ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch Summary Totals");
    }

    /// <summary>
    /// Method to Execute an action specific to this interface.
    /// </summary>
    protected override void SetFilter()
    {
      // The flag is cleared before the popup opens. DispatchSearchRequest only sends a request
      // while it stays false.
      Filter.IsCancelSearch = false;
      NavigateToView("PopupRegion", "DespatchSummaryTotalsReportFilterView", null, Filter);
    }
    
    /// <summary>
    /// The create default filter.
    /// </summary>
    /// <param name="callback">
    /// The callback.
    /// </param>
    protected override void CreateDefaultFilter(Action<ReportDespatchSummaryTotalsFilterDTO> callback)
    {
      base.CreateDefaultFilter(filter =>
      {
        // The default range starts on 1 January of the current local year.
        filter.DateFrom = new DateTime(DateTime.Now.Year, 1, 1);
        callback(filter);
        return;
      });
      // This runs after base.CreateDefaultFilter returns, so it only reaches the filter passed to
      // the lambda if Filter already refers to that same object by then. Any earlier site list is
      // replaced by the user's default site alone.
      this.Filter.ProcessingSiteIds = new List<Guid>();
      this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
    }
    
    /// <summary>
    /// Method to Execute an action specific to this interface.
    /// </summary>
    /// <param name="callback">The callback.</param>
    protected override void DispatchSearchRequest(Action<SyvaVan.Common.Responses.SearchEntityResponse<ReportDespatchSummaryTotalsDTO>> callback)
    {
      // When the search is cancelled, the callback is never invoked.
      if (!Filter.IsCancelSearch)
      {
        DataService.DispatchRequest<GetReportDespatchSummaryTotalsRequest, Common.Responses.Report.ReportDespatchSummaryTotalsResponse>(new GetReportDespatchSummaryTotalsRequest { EntityFilter = Filter }, callback);
      }
    }

    /// <summary>
    /// The bind data sources.
    /// </summary>
    /// <param name="reportViewer">
    /// The report viewer.
    /// </param>
    public override void BindDataSources(ReportViewer reportViewer)
    {
      // The report gets the raw Results, not the grouped totals from GetResultData. Grouping in
      // the report is therefore left to the report definition and the two flags below.
      BindDataSource(reportViewer, "Totals", Results);
      // Booleans pass as "True" or "False" text. The report definition must declare parameters
      // with these exact names.
      ReportParameter showTransferPoints = new ReportParameter("ShowTransferPoints", this.Filter.ShowSeparateTransferPoints.ToString());
      reportViewer.LocalReport.SetParameters(showTransferPoints);
      
      ReportParameter showPackTypes = new ReportParameter("ShowPackTypes", this.Filter.ShowSeparatePackTypes.ToString());
      reportViewer.LocalReport.SetParameters(showPackTypes);
     
      // The second title line shows the month range of the filter and is rebuilt on every bind.
      // ReportCommonDataViewModel must be set already, or this throws.
      ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetMonthlyDateTitle(Filter.DateFrom, Filter.DateTo);
      var reportCommonData = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
      // The common data is wrapped in a one-item list so it can be bound as a data source.
      BindDataSource(reportViewer, "ReportData", reportCommonData);
    }
    
    /// <summary>
    /// Gets the title.
    /// </summary>
    public override string Title
    {
      get
      {
        return "Report Viewer - Despatch Summary Totals Report";
      }
    }
    
    /// <summary>
    /// Gets the report name.
    /// </summary>
    public override string ReportName
    {
      get
      {
        return "DespatchSummaryTotalsReport";
      }
    }
    
    /// <summary>
    /// Method to be called when the view is deactivated
    /// </summary>
    protected override void OnViewDeactivated()
    {
      base.OnViewDeactivated();
    }

    /// <summary>
    /// The on view got focus.
    /// </summary>
    protected override void OnViewGotFocus()
    {
      base.OnViewGotFocus();
      this.SetVisibility(true);
    }

    /// <summary>
    /// The on view lost focus.
    /// </summary>
    protected override void OnViewLostFocus()
    {
      // Visibility is cleared before the base lost-focus handling, which is the reverse of the
      // order used on got focus.
      this.SetVisibility(false);
      base.OnViewLostFocus();
    }
  }
}
