/*
 * Turns data transfer objects into Microsoft Reporting LocalReport objects through
 * LocalReportDataService and sends them to PrintDirectService, then publishes a completion event
 * through the Prism event aggregator. Label printing also needs the label and report page sizes:
 * GetLabelPrintSize asks the dispatcher for the report's label setting and stores both sizes in
 * instance fields, which the next label Print call reads. The collection methods build their
 * report lists in BuildChecklistCollection and BuildLabelCollection; BuildLabelCollection also
 * records the first label report name in _labelName for the later size lookup. Reports are
 * released and disposed inside the callback passed to Print, so they stay alive until Print
 * invokes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Client.Infrastructure.Util;

namespace SyvaVan.Client.Modules.Printing.DataServices
{
  /// <summary>
  /// Exported to MEF under IDirectPrintService. Its imports are property-injected, so the import
  /// properties are only usable once composition has filled them. The size fields and _labelName
  /// are per instance and are overwritten by each call, so each method reads them straight after
  /// setting them.
  /// </summary>
  [Export(typeof(IDirectPrintService))]
  public class DirectPrintService : IDirectPrintService
  {
    #region Local variables

    /// <summary>
    /// Physical label size (LabelWidth × LabelHeight) from the last successful GetLabelPrintSize.
    /// If a lookup fails or the report has no label setting, it keeps its previous value, or
    /// Size.Empty if it was never set.
    /// </summary>
    private Size _labelSettingSize;
    /// <summary>
    /// Report page size (ReportWidth × ReportHeight) from the same lookup as _labelSettingSize,
    /// with the same rule about keeping stale or empty values.
    /// </summary>
    private Size _labelReportSize;
    /// <summary>
    /// Report name of the first label report added by the latest BuildLabelCollection call. It is
    /// reset to empty at the start of every call, so after a call that added nothing it is empty
    /// when the size lookup reads it.
    /// </summary>
    private string _labelName;

    #endregion

    #region Import

    /// <summary>
    /// Builds every report. Each Generate method returns an object with a LocalReport to print and
    /// the ReportName that GetLabelPrintSize uses to look up label dimensions.
    /// </summary>
    [Import]
    public ILocalReportDataService LocalReportDataService { get; set; }

    /// <summary>
    /// Prints one report or, by ref, a sequence of reports. The label overloads add a flag and the
    /// two label sizes. The last argument is the completion callback, where every method here does
    /// its event publishing and report cleanup.
    /// </summary>
    [Import]
    public IEmbeddedPrintDirectService PrintDirectService { get; set; }

    /// <summary>
    /// Used only by GetLabelPrintSize, to fetch a report definition by name.
    /// </summary>
    [Import]
    public IDispatcherService DataService { get; set; }

    /// <summary>
    /// Carries the completion events that tell listeners a print job has finished. Most publish
    /// either the printed DTO or null for batch jobs.
    /// </summary>
    [Import(AllowRecomposition = false)]
    protected IEventAggregator EventAggregator { get; set; }

    /// <summary>
    /// Used only by PrintMediaFile, to choose the default laser printer and to decide whether a
    /// printer means "print to screen".
    /// </summary>
    [Import]
    public IPrinterService PrinterService { get; set; }

    /// <summary>
    /// Used only by PrintMediaFile, to show images in the "PopupRegion" popup instead of printing
    /// them.
    /// </summary>
    [Import(AllowRecomposition = false)]
    protected IRegionManager RegionManager { get; set; }

    #endregion

    /// <summary>
    /// Empty because MEF sets all dependencies through the imported properties after construction.
    /// Do not use those properties here, because they have not been assigned yet.
    /// </summary>
    [ImportingConstructor]
    public DirectPrintService()
    {
    }

    #region Implementation IPrintService

    /// <summary>
    /// Prints one checklist. The group-stock and ad hoc flags go to the generator unchanged. When
    /// printing completes, the callback publishes the same DTO on PrintingChecklistCompletedEvent
    /// and then frees the report.
    /// </summary>
    public void PrintChecklist(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false,
      bool isGroupStock = false, bool isAdhocRequest = false)
    {
      var report = LocalReportDataService.GenerateChecklist(data, isGroupStock: isGroupStock, isAdhocRequest: isAdhocRequest);

      // The callback releases the report's sandbox app domain before disposing it. It also clears
      // the captured data variable so the closure no longer holds the DTO.
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Builds one checklist report per DTO and sends them as a single print job. Each report is
    /// printed `copies` times, by Print itself rather than by repeating entries. For a batch, the
    /// completion event carries null rather than any single DTO.
    /// </summary>
    public void PrintChecklists(IList<MainLabelDataSourceDTO> dataList, string printer, int copies,
      bool hidePrintDialog = false, bool isGroupStock = false, bool isAdhocRequest = false)
    {
      IList<LocalReport> localReports = new List<LocalReport>();
      var reportName = string.Empty;

      foreach (var dataItem in dataList)
      {
        var report = LocalReportDataService.GenerateChecklist(dataItem, isGroupStock: isGroupStock, isAdhocRequest: isAdhocRequest);
        localReports.Add(report.LocalReport);
        reportName = report.ReportName;
      }

      // The ref overload needs an IEnumerable variable. The callback still loops over the original
      // localReports list, so cleanup does not depend on anything Print may assign back through
      // the ref.
      IEnumerable<LocalReport> reports = localReports;
      PrintDirectService.Print(ref reports, printer, copies, hidePrintDialog, () =>
      {
        // Null tells subscribers that a multi-item job finished and that no single DTO is
        // attached.
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Same flow as PrintChecklist, but for a soft-pack DTO. The completion event is the checklist
    /// event with a null payload, because the payload type is MainLabelDataSourceDTO-based and this
    /// data is not.
    /// </summary>
    public void PrintSoftPackChecklist(SoftPackLabelDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateSoftPackChecklist(data);
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Prints one tray flyer sheet. It reuses PrintingChecklistCompletedEvent with the DTO as
    /// payload, so subscribers cannot tell a flyer sheet from a checklist by the event alone.
    /// </summary>
    public void PrintTrayFlyerSheet(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateTrayFlyerSheet(data);
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Batch form of PrintTrayFlyerSheet: one flyer sheet per DTO, one print job, and a null
    /// payload on completion.
    /// </summary>
    public void PrintTrayFlyerSheets(IList<MainLabelDataSourceDTO> dataList, string printer, int copies,
      bool hidePrintDialog = false)
    {
      IList<LocalReport> localReports = new List<LocalReport>();
      var reportName = string.Empty;

      foreach (var dataItem in dataList)
      {
        var report = LocalReportDataService.GenerateTrayFlyerSheet(dataItem);
        localReports.Add(report.LocalReport);
        reportName = report.ReportName;
      }

      IEnumerable<LocalReport> reports = localReports;
      PrintDirectService.Print(ref reports, printer, copies, hidePrintDialog, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Test print of every checklist layout in clList against every DTO, producing dataList.Count ×
    /// clList.Count reports. For example, 2 DTOs and 3 layouts give 6 reports, ordered DTO by DTO.
    /// </summary>
    public void PrintChecklistsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies,
      IList<ReportHeaderDTO> clList, bool appendLabelName = false)
    {
      var localReports = new List<LocalReport>();
      var reportName = string.Empty;

      foreach (var dataItem in dataList)
      {
        // The original description is captured once per DTO, so each layout's prefix replaces the
        // previous one instead of stacking onto it.
        var description = dataItem.Description;
        foreach (var clItem in clList)
        {
          // Comment1 is set to the current layout name before generation, so each generated
          // checklist can carry the name of the layout being tested.
          dataItem.Comment1 = clItem.ReportName;
          // With appendLabelName, "Layout - Description" is produced. Otherwise the original
          // description is written back.
          dataItem.Description = appendLabelName ? $"{clItem.ReportName} - {description}" : description;
          
          var report = LocalReportDataService.GenerateChecklist(dataItem, clItem.ReportName);
          localReports.Add(report.LocalReport);
          reportName = report.ReportName;
        }
      }

      IEnumerable<LocalReport> reports = localReports;
      // The dialog flag is fixed to false here, whatever the caller would prefer.
      PrintDirectService.Print(ref reports, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Tray flyer counterpart of PrintChecklistsTest: every layout in tfsList against every DTO,
    /// with the optional layout-name prefix built from the captured original description.
    /// </summary>
    public void PrintTrayFlyerSheetsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> tfsList, bool appendLabelName = false)
    {
      var localReports = new List<LocalReport>();
      var reportName = string.Empty;

      foreach (var dataItem in dataList)
      {
        var description = dataItem.Description;
        foreach (var tfsItem in tfsList)
        {
          dataItem.Description = appendLabelName ? $"{tfsItem.ReportName} - {description}" : description;
          
          var report = LocalReportDataService.GenerateTrayFlyerSheet(dataItem, tfsItem.ReportName);
          localReports.Add(report.LocalReport);
          reportName = report.ReportName;
        }
      }
      
      IEnumerable<LocalReport> reports = localReports;
      PrintDirectService.Print(ref reports, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Prints one main label. lotNumber is passed through to the generator and may be null.
    /// GetLabelPrintSize must run before Print because Print receives the size fields by value at
    /// the moment it is called.
    /// </summary>
    public void PrintMainLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false,
      bool isSupplementary = false, int? lotNumber = null)
    {
      var report = LocalReportDataService.GenerateMainLabel(data, isSupplementary, lotNumber: lotNumber);

      // Looks up label dimensions by this report's name and stores them in _labelSettingSize and
      // _labelReportSize for the Print call that follows.
      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Batch main labels. Sizes are looked up only once, from the last generated report's name, so
    /// all labels in the job share that report's label setting. With an empty dataList, the name is
    /// empty and the lookup uses "".
    /// </summary>
    public void PrintMainLabels(IList<MainLabelDataSourceDTO> dataList, string printer, int copies,
      bool hidePrintDialog = false, bool isSupplementary = false)
    {
      IList<LocalReport> localReports = new List<LocalReport>();
      var reportName = string.Empty;

      foreach (var dataItem in dataList)
      {
        var report = LocalReportDataService.GenerateMainLabel(dataItem, isSupplementary);
        localReports.Add(report.LocalReport);
        reportName = report.ReportName;
      }

      GetLabelPrintSize(reportName);

      IEnumerable<LocalReport> reports = localReports;
      PrintDirectService.Print(ref reports, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Test print of main label layouts, grouped by LabelSettingType so that each print job uses a
    /// single label size. Example: mlList with types A, B, A gives groups [A, B]. B is built and
    /// printed first, then A, each as its own Print call.
    /// </summary>
    public void PrintMainLabelsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> mlList, bool appendLabelName = false)
    {
      // Distinct keeps first-occurrence order. Groups are processed from the last index down to 0,
      // so group 0 is always handed to Print last.
      var groupsOfLabelSettingTypes = mlList.Select(x => x.LabelSettingType).Distinct().ToList();
      // The loop counter is copied into groupIndex further down because the callback runs later
      // and must see the value for this group.
      for (var i = groupsOfLabelSettingTypes.Count - 1; i >= 0; i--)
      {
        var style = groupsOfLabelSettingTypes[i];
        var localReports = new List<LocalReport>();
        var reportName = string.Empty;

        foreach (var dataItem in dataList)
        {
          var description = dataItem.Description;

          // Only layouts of the current group are generated, so every report in one job shares a
          // LabelSettingType.
          foreach (var mainLabel in mlList.Where(x => x.LabelSettingType == style))
          {
            dataItem.Description = appendLabelName ? $"{mainLabel.ReportName} - {description}" : description;

            var report = LocalReportDataService.GenerateMainLabel(dataItem, false, mainLabel.ReportName);
            localReports.Add(report.LocalReport);
            reportName = report.ReportName;
          }
          
          // Restores the DTO's description after its layouts are generated, so the next group
          // starts from the caller's original text.
          dataItem.Description = description;
        }

        // Runs once per group, using the last report name built in that group. The sizes are read
        // into the Print arguments immediately, so the next group can overwrite the fields without
        // changing the earlier job.
        GetLabelPrintSize(reportName);

        IEnumerable<LocalReport> reports = localReports;
        // Only the job for group 0 publishes PrintingLabelCompletedEvent; other groups' callbacks
        // only dispose their own reports.
        var groupIndex = i;
        PrintDirectService.Print(ref reports, printer, copies, false, true, _labelSettingSize, _labelReportSize, () =>
        {
          if (groupIndex == 0)
          {
            EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
            dataList = null;
          }

          foreach (var localreport in localReports)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        });
      }
    }

    /// <summary>
    /// Single secondary label, with the same size lookup and cleanup steps as PrintMainLabel.
    /// </summary>
    public void PrintSecondaryLabel(MainLabelDataSourceDTO data, string printer, int copies,
      bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateSecondaryLabel(data);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Secondary-label version of PrintMainLabelsTest: one print job per LabelSettingType group,
    /// from the highest group index down, and the completion event only from group 0.
    /// </summary>
    public void PrintSecondaryLabelsTest(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> slList, bool appendLabelName = false)
    {
      var groupsOfLabelSettingTypes = slList.Select(x => x.LabelSettingType).Distinct().ToList();
      for (var i = groupsOfLabelSettingTypes.Count - 1; i >= 0; i--)
      {
        var style = groupsOfLabelSettingTypes[i];
        var localReports = new List<LocalReport>();
        var reportName = string.Empty;

        // This is a deferred query, so it is filtered again for every DTO in the loop below. It
        // always yields the same layouts for the current style.
        var secondaryLabelList = slList.Where(x => x.LabelSettingType == style);

        foreach (var dataItem in dataList)
        {
          var description = dataItem.Description;
          
          foreach (var secondaryLabel in secondaryLabelList)
          {
            dataItem.Description = appendLabelName ? $"{secondaryLabel.ReportName} - {description}" : description;
            
            var report = LocalReportDataService.GenerateSecondaryLabel(dataItem, secondaryLabel.ReportName);
            localReports.Add(report.LocalReport);
            reportName = report.ReportName;
          }
          
          // Puts the original description back once all of this DTO's layouts in the group are
          // generated.
          dataItem.Description = description;
        }

        GetLabelPrintSize(reportName);

        IEnumerable<LocalReport> reports = localReports;
        var groupIndex = i;
        PrintDirectService.Print(ref reports, printer, copies, false, true, _labelSettingSize, _labelReportSize, () =>
        {
          if (groupIndex == 0)
          {
            EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
            dataList = null;
          }

          foreach (var localreport in localReports)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        });
      }
    }

    /// <summary>
    /// Single free-format label, following the same pattern: generate, look up the size by report
    /// name, print, then publish the DTO and dispose.
    /// </summary>
    public void PrintFreeFormatLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateFreeFormatLabel(data);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Single heavy label, same pattern as PrintFreeFormatLabel.
    /// </summary>
    public void PrintHeavyLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateHeavyLabel(data);
      
      GetLabelPrintSize(report.ReportName);
      
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Single missing-item label, same pattern as PrintFreeFormatLabel.
    /// </summary>
    public void PrintMissingItemLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateMissingItemLabel(data);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Single priority label, same pattern as PrintFreeFormatLabel.
    /// </summary>
    public void PrintPriorityLabel(MainLabelDataSourceDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GeneratePriorityLabel(data);
      
      GetLabelPrintSize(report.ReportName);
      
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// All barcodes go into one report built from the whole sequence. It is printed once (copies
    /// fixed at 1), and completion publishes null.
    /// </summary>
    public void PrintBarcodeLabels(IEnumerable<PrintBarcodeDTO> dataList, string printer, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateBarcodeLabels(dataList);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, 1, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Name tags for all operators in one report, printed once with the label sizes of that report.
    /// </summary>
    public void PrintNameTagLabels(IEnumerable<OperatorHeaderDTO> dataList, string printer, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateNameTagLabels(dataList);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, 1, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// All tray tags in one report; the caller's copies value goes to Print.
    /// </summary>
    public void PrintTrayTagLabels(IEnumerable<PackTagLabelDTO> dataList, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateTrayTagLabels(dataList);
      
      GetLabelPrintSize(report.ReportName);
      
      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Prints the full tag sequence once per layout in tagList, giving tagList.Count reports, each
    /// covering every DTO.
    /// </summary>
    public void PrintTrayTagsTest(IList<PackTagLabelDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> tagList, bool appendLabelName = false)
    {
      var localReports = new List<LocalReport>();
      var reportName = string.Empty;
      
      // Holds each UniqueCode's description as it was before any prefixing. With duplicate codes,
      // only the first DTO's description is kept, and all DTOs sharing that code get it.
      var descriptionLateBinding = new Dictionary<string, string>();
      foreach (var data in dataList)
      {
        if (!descriptionLateBinding.ContainsKey(data.UniqueCode))
        {
          descriptionLateBinding.Add(data.UniqueCode, data.Description);
        }
      }
      
      // Descriptions are rewritten before each layout's report is generated, so every report is
      // built from the DTOs as they stand at that point.
      foreach (var tagsLabel in tagList)
      {
        if (appendLabelName)
        {
          // Each pass starts from the stored original, so the prefix is "CurrentLayout - Original"
          // rather than a chain of earlier prefixes.
          foreach (var data in dataList)
          {
            var description = descriptionLateBinding[data.UniqueCode];
            data.Description = $"{tagsLabel.ReportName} - {description}";
          }
        }
        
        var report = LocalReportDataService.GenerateTrayTagLabels(dataList, tagsLabel.ReportName);
        localReports.Add(report.LocalReport);
        reportName = report.ReportName;
      }

      // One size lookup, based on the last layout's report name, serves the whole multi-layout
      // job.
      GetLabelPrintSize(reportName);

      IEnumerable<LocalReport> reports = localReports;
      PrintDirectService.Print(ref reports, printer, copies, false, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;

        foreach (var localreport in localReports)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      });
    }

    /// <summary>
    /// Prints one item action label. On completion it publishes the DTO on the generic
    /// CompositePresentationEvent for ItemActionLabelDTO rather than on a named event class.
    /// </summary>
    public void PrintItemActionLabel(ItemActionLabelDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateItemActionLabel(data);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Prints the checklists and tray flyer sheets for one DTO. In duplex mode, each document type
    /// becomes one report, and its count is passed to Print as copies. Otherwise,
    /// BuildChecklistCollection repeats each report in the list and the list is printed once. Every
    /// path publishes PrintingChecklistCompletedEvent with the DTO exactly once, including when
    /// nothing is printed.
    /// </summary>
    public void PrintChecklistCollection(MainLabelDataSourceDTO data, string printer, int noChecklist, int noFlyerSheet,
      bool isGroupStock, bool duplexPrintMode = false, int? lotNumber = null, bool checkForSetChecking = false)
    {
      // Each count is reduced to 0 or 1 so that each list holds at most one report. The real
      // counts are then given to Print as copies. For example, noChecklist 3 builds one checklist
      // that Print prints 3 times.
      if (duplexPrintMode)
      {
        //print checklist
        IEnumerable<LocalReport> checklistReportList = BuildChecklistCollection(data, noChecklist > 0 ? 1 : 0, 0, isGroupStock, lotNumber, checkForSetChecking);

        //print tray flyer sheet
        IEnumerable<LocalReport> tfsReportList = BuildChecklistCollection(data, 0, noFlyerSheet > 0 ? 1 : 0, isGroupStock, lotNumber);

        //print each tray flyer sheet
        if (tfsReportList.Any())
        {
          // Flyer sheets print first. The checklist job is started only from inside the flyer
          // job's callback, so the two jobs are issued one after the other.
          PrintDirectService.Print(ref tfsReportList, printer, noFlyerSheet, true, () =>
          {
            foreach (var localreport in tfsReportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
            
            // If there is no checklist, completion is published right after the flyer job's
            // cleanup, so listeners still receive exactly one event.
            if (checklistReportList.Any())
            {
              PrintDirectService.Print(ref checklistReportList, printer, noChecklist, true, () =>
              {
                EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
                data = null;

                foreach (var localreport in checklistReportList)
                {
                  localreport.ReleaseSandboxAppDomain();
                  localreport.Dispose();
                }
              });
            }
            else
            {
              EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
              data = null;
            }
          });
        }
        else if (checklistReportList.Any())
        {
          PrintDirectService.Print(ref checklistReportList, printer, noChecklist, true, () =>
          {
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
            data = null;

            foreach (var localreport in checklistReportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          // Both counts were zero and there is nothing to print, but the event still fires so that
          // callers waiting on it are released.
          EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
          data = null;
        }
      }
      else
      {
        // With noChecklist 2 and noFlyerSheet 1, the list holds [checklist, checklist, flyer]: the
        // same LocalReport instance repeated, in that order.
        var reportList = BuildChecklistCollection(data, noChecklist, noFlyerSheet, isGroupStock, lotNumber, checkForSetChecking);
        if (reportList.Count > 0)
        {
          IEnumerable<LocalReport> reports = reportList;
          // Copies is 1 because the repetition is already in the list.
          PrintDirectService.Print(ref reports, printer, 1, true, () =>
          {
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
            data = null;

            foreach (var localreport in reportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          // The list is empty here, so the cleanup loop does nothing; only the event matters.
          EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
          data = null;

          foreach (var localreport in reportList)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Number of DTOs or lots counted before the collected reports are flushed to a print job,
    /// which keeps each job and its undisposed reports bounded.
    /// </summary>
    private static readonly int PRINT_BATCH_SIZE = 10;
    
    /// <summary>
    /// Checklists and flyer sheets for many DTOs, flushed in batches. A batch is sent when the
    /// counter reaches PRINT_BATCH_SIZE, before the current DTO's reports are added. With 25 DTOs,
    /// the jobs hold DTOs 1–9, then 10–19, and a final job has 20–25.
    /// </summary>
    public void PrintChecklistsCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int noChecklist,
      int noFlyerSheet, bool isGroupStock, bool duplexPrintMode = false)
    {
      var reportList = new List<LocalReport>();
      var i = 0;

      if (duplexPrintMode)
      {
        foreach (var data in dataList)
        {
          i++;
          // The counter resets to 0 and the current DTO is added afterwards. That is why the first
          // batch covers 9 DTOs and every later full batch covers 10.
          if (i >= PRINT_BATCH_SIZE)
          {
            i = 0;
            if (reportList.Count > 0)
            {
              IEnumerable<LocalReport> batchReports = reportList;
              // Keeps a separate reference to the full batch before reportList is replaced, so the
              // callback disposes exactly the reports of this batch.
              var batchList = reportList;

              //clear it
              reportList = new List<LocalReport>();
              PrintDirectService.Print(ref batchReports, printer, 1, true, () =>
              {
                // Batch callbacks publish the loop's current DTO, the one whose arrival triggered
                // the flush, and the final job publishes null.
                EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
                foreach (var localreport in batchList)
                {
                  localreport.ReleaseSandboxAppDomain();
                  localreport.Dispose();
                }
              });
            }
          }
          
          // Duplex mode builds checklists and flyer sheets in two calls. Both use the full counts,
          // so the repetition sits in the list as in the non-duplex branch, and the order per DTO
          // is checklists, then flyer sheets.
          if (noChecklist > 0)
          {
            //print checklist
            var localReport = BuildChecklistCollection(data, noChecklist, 0, isGroupStock);
            reportList.AddRange(localReport);
          }

          if (noFlyerSheet > 0)
          {
            //print tray flyer sheet(s)
            var localReport = BuildChecklistCollection(data, 0, noFlyerSheet, isGroupStock);
            reportList.AddRange(localReport);
          }
        }

        // The remainder after the last flush. If there is none, the null completion event is still
        // published.
        if (reportList.Count > 0)
        {
          IEnumerable<LocalReport> reports = reportList;
          PrintDirectService.Print(ref reports, printer, 1, true, () =>
          {
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
            dataList = null;

            foreach (var localreport in reportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
          dataList = null;
        }
      }
      else
      {
        // Non-duplex batching. It follows the same counter and flush rules as the duplex branch
        // but builds each DTO's reports with one BuildChecklistCollection call.
        foreach (var data in dataList)
        {
          i++;
          if (i >= PRINT_BATCH_SIZE)
          {
            i = 0;
            if (reportList.Count > 0)
            {
              IEnumerable<LocalReport> batchReports = reportList;
              var batchList = reportList;

              //clear it
              reportList = new List<LocalReport>();
              PrintDirectService.Print(ref batchReports, printer, 1, true, () =>
              {
                EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
                foreach (var localreport in batchList)
                {
                  localreport.ReleaseSandboxAppDomain();
                  localreport.Dispose();
                }
              });
            }
          }
          
          // Adds noChecklist checklist entries followed by noFlyerSheet flyer entries for this
          // DTO.
          var localReport = BuildChecklistCollection(data, noChecklist, noFlyerSheet, isGroupStock);
          reportList.AddRange(localReport);
        }
        
        if (reportList.Count > 0)
        {
          IEnumerable<LocalReport> reports = reportList;
          PrintDirectService.Print(ref reports, printer, 1, true, () =>
          {
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
            dataList = null;

            foreach (var localreport in reportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(null);
          dataList = null;
        }
      }
    }

    /// <summary>
    /// Builds every requested label for one DTO into one list and prints it once. The label size
    /// comes from the first label report BuildLabelCollection added, which it leaves in _labelName.
    /// Each label type is repeated by its count, so Print is called with 1 copy.
    /// </summary>
    public void PrintLabelCollection(MainLabelDataSourceDTO data, string printer, int noMainLabel, int noSecondaryLabel,
      int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels, bool isSupplementary,
      int? lotNumber = null)
    {
      var reportList = BuildLabelCollection(data, noMainLabel, noSecondaryLabel, noHeavy, noPriority, noFreeFormat,
        noMissing, printItemActionLabels, isSupplementary, lotNumber);
      
      if (reportList.Count > 0)
      {
        // Has to follow BuildLabelCollection, because that call is what sets _labelName.
        GetLabelPrintSize(_labelName);

        IEnumerable<LocalReport> reports = reportList;
        PrintDirectService.Print(ref reports, printer, 1, true, true, _labelSettingSize, _labelReportSize, () =>
        {
          EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
          data = null;

          foreach (var localreport in reportList)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        });
      }
      else
      {
        // Nothing was requested. The DTO is still published so that listeners see a completed job.
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(data);
        data = null;

        foreach (var localreport in reportList)
        {
          localreport.ReleaseSandboxAppDomain();
          localreport.Dispose();
        }
      }
    }

    /// <summary>
    /// Prints checklists and flyer sheets for every lot from fromLotNumber up to data.Lot
    /// inclusive, flushing in batches like PrintChecklistsCollection. For example, fromLotNumber 3
    /// and Lot 5 print lots 3, 4 and 5. If fromLotNumber is greater than Lot, nothing is built and
    /// only the completion event fires.
    /// </summary>
    public void PrintChecklistCollectionMultiLot(MainLabelDataSourceDTO data, string printer, int fromLotNumber,
      int noChecklist, int noFlyerSheet, bool isGroupStock, bool duplexPrintMode = false)
    {
      // The upper bound is read once, before the loop, from the original DTO.
      var toLotNumber = data.Lot;
      var i = 0;
      if (duplexPrintMode)
      {
        var checklistReportList = new List<LocalReport>();
        var tfsReportList = new List<LocalReport>();
        
        // fromLotNumber itself serves as the loop variable and takes the value of each lot in
        // turn.
        for (; fromLotNumber <= toLotNumber; fromLotNumber++)
        {
          i++;
          if (i >= PRINT_BATCH_SIZE)
          {
            i = 0;

            // Intermediate duplex batch. The flyer job goes first, and the batch's checklist job
            // is started from its callback. The batch's checklist reports are not disposed in that
            // nested callback.
            if (tfsReportList.Any())
            {
              IEnumerable<LocalReport> batchTfsReports = tfsReportList;
              var batchTfsList = tfsReportList;
              var batchChecklistList = checklistReportList;
              tfsReportList = new List<LocalReport>();
              checklistReportList = new List<LocalReport>();
              PrintDirectService.Print(ref batchTfsReports, printer, noFlyerSheet, true, () =>
              {
                foreach (var localreport in batchTfsList)
                {
                  localreport.ReleaseSandboxAppDomain();
                  localreport.Dispose();
                }

                if (batchChecklistList.Any())
                {
                  IEnumerable<LocalReport> batchChecklistReports = batchChecklistList;
                  // Checklist copies come from noChecklist, because each lot contributed at most
                  // one checklist report.
                  PrintDirectService.Print(ref batchChecklistReports, printer, noChecklist, true, () =>
                  {
                  });
                }
              });
            }
            else if (checklistReportList.Any())
            {
              IEnumerable<LocalReport> batchChecklistReports = checklistReportList;
              checklistReportList = new List<LocalReport>();
              PrintDirectService.Print(ref batchChecklistReports, printer, noChecklist, true, () =>
              {
              });
            }
          }

          //keep data for next print
          var printData = (data.Clone() as MainLabelDataSourceDTO);

          //print checklist
          var checklistReport =
            BuildChecklistCollection(printData, noChecklist > 0 ? 1 : 0, 0, isGroupStock, fromLotNumber);
          // Each lot is built from its own clone of the DTO, with the lot number passed
          // explicitly, so data itself is never modified. Checklists and flyer sheets are 0-or-1
          // per lot, and the counts are applied as Print copies.
          checklistReportList.AddRange(checklistReport);

          //print tray flyer sheet
          var tfsReport = BuildChecklistCollection(printData, 0, noFlyerSheet > 0 ? 1 : 0, isGroupStock, fromLotNumber);
          // This uses the same clone as the checklist, so both documents for a lot share its data.
          tfsReportList.AddRange(tfsReport);
        }

        //print each tray flyer sheet
        if (tfsReportList.Any())
        {
          // Final duplex job: flyer sheets, then the checklists from the callback. It publishes
          // PrintingChecklistCompletedEvent, while the non-duplex branch publishes
          // PrintingMultiChecklistCompletedEvent.
          IEnumerable<LocalReport> tfsReports = tfsReportList;
          PrintDirectService.Print(ref tfsReports, printer, noFlyerSheet, true, () =>
          {
            foreach (var localreport in tfsReportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }

            if (checklistReportList.Any())
            {
              IEnumerable<LocalReport> checklistReports = checklistReportList;
              PrintDirectService.Print(ref checklistReports, printer, noChecklist, true, () =>
              {
                EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
                data = null;

                foreach (var localreport in checklistReportList)
                {
                  localreport.ReleaseSandboxAppDomain();
                  localreport.Dispose();
                }
              });
            }
            else
            {
              EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
              data = null;
            }
          });
        }
        else if (checklistReportList.Any())
        {
          IEnumerable<LocalReport> checklistReports = checklistReportList;
          PrintDirectService.Print(ref checklistReports, printer, noChecklist, true, () =>
          {
            EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
            data = null;

            foreach (var localreport in checklistReportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          EventAggregator.GetEvent<PrintingChecklistCompletedEvent>().Publish(data);
          data = null;
        }
      }
      else
      {
        // Non-duplex: each lot's entries are repeated in the list by the full counts, and every
        // job prints with 1 copy.
        var reportList = new List<LocalReport>();
        for (; fromLotNumber <= toLotNumber; fromLotNumber++)
        {
          i++;
          if (i >= PRINT_BATCH_SIZE)
          {
            i = 0;
            if (reportList.Count > 0)
            {
              IEnumerable<LocalReport> batchReports = reportList;

              //clear it
              reportList = new List<LocalReport>();
              // Intermediate batches are printed with an empty callback, so only the final job
              // publishes and disposes.
              PrintDirectService.Print(ref batchReports, printer, 1, true, () =>
              {
              });
            }
          }

          //keep data for next print
          var printData = (data.Clone() as MainLabelDataSourceDTO);
          
          // Appends noChecklist checklists, then noFlyerSheet flyer sheets, for this lot.
          var localReport = BuildChecklistCollection(printData, noChecklist, noFlyerSheet, isGroupStock, fromLotNumber);
          reportList.AddRange(localReport);
        }
        
        if (reportList.Count > 0)
        {
          IEnumerable<LocalReport> reports = reportList;
          // The copies are already built into the list, so Print is called with 1.
          PrintDirectService.Print(ref reports, printer, 1, true, () =>
          {
            // The multi-lot completion event, published once with the original DTO.
            EventAggregator.GetEvent<PrintingMultiChecklistCompletedEvent>().Publish(data);
            data = null;

            foreach (var localreport in reportList)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          EventAggregator.GetEvent<PrintingMultiChecklistCompletedEvent>().Publish(data);
          data = null;

          foreach (var localreport in reportList)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        }
      }
    }
    
    /// <summary>
    /// Label counterpart of PrintChecklistCollectionMultiLot. It builds every requested label for
    /// each lot from data.Lot's range on a clone, flushes in batches of PRINT_BATCH_SIZE, and
    /// publishes PrintingMultiLabelCompletedEvent once at the end.
    /// </summary>
    public void PrintLabelCollectionMultiLot(MainLabelDataSourceDTO data, string printer, int fromLotNumber,
      int noMainLabel, int noSecondaryLabel, int noHeavy, int noPriority, int noFreeFormat, int noMissing,
      bool printItemActionLabels,
      bool isSupplementary)
    {
      // The inclusive upper lot bound, taken from the DTO before any cloning.
      var toLotNumber = data.Lot;
      var reportList = new List<LocalReport>();
      var i = 0;
      // Ensures the label size is looked up only once for the whole run; every later batch reuses
      // the stored sizes.
      var labelSizeSet = false;
      
      for (; fromLotNumber <= toLotNumber; fromLotNumber++)
      {
        i++;
        if (i >= PRINT_BATCH_SIZE)
        {
          i = 0;
          if (reportList.Count > 0)
          {
            // On the first flush, _labelName comes from the most recent BuildLabelCollection call,
            // which is for the lot just before the flush.
            if (!labelSizeSet)
            {
              GetLabelPrintSize(_labelName);
              labelSizeSet = true;
            }
            
            IEnumerable<LocalReport> batchReports = reportList;
            var batchList = reportList;

            //clear it
            reportList = new List<LocalReport>();
            PrintDirectService.Print(ref batchReports, printer, 1, true, true, _labelSettingSize, _labelReportSize, () =>
            {
              foreach (var localreport in batchList)
              {
                localreport.ReleaseSandboxAppDomain();
                localreport.Dispose();
              }
            });
          }
        }

        //keep data for next print
        var printData = (data.Clone() as MainLabelDataSourceDTO);

        // Each clone carries the lot number explicitly. BuildLabelCollection passes the lot only
        // to main and secondary labels, while the other label types are generated from the cloned
        // DTO as it is.
        var localReport = BuildLabelCollection(printData, noMainLabel, noSecondaryLabel, noHeavy, noPriority,
          noFreeFormat, noMissing, printItemActionLabels, isSupplementary, fromLotNumber);
        reportList.AddRange(localReport);
      }
      
      if (reportList.Count > 0)
      {
        // This is reached only if no batch was flushed, so the lookup uses the label name from the
        // last lot built.
        if (!labelSizeSet)
        {
          GetLabelPrintSize(_labelName);
        }

        IEnumerable<LocalReport> reports = reportList;
        PrintDirectService.Print(ref reports, printer, 1, true, true, _labelSettingSize, _labelReportSize, () =>
        {
          EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Publish(data);
          data = null;

          foreach (var localreport in reportList)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        });
      }
      else
      {
        EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Publish(data);
        data = null;
      }
    }

    /// <summary>
    /// Labels for many DTOs, flushed in batches like PrintChecklistsCollection. Per DTO, the
    /// optional label types are enabled only when the DTO qualifies, so the requested counts act as
    /// maximums.
    /// </summary>
    public void PrintLabelsCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int noMainLabel,
      int noSecondaryLabel, int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels,
      bool isSupplementary)
    {
      var reportList = new List<LocalReport>();
      int i = 0;
      bool labelSizeSet = false;

      foreach (var data in dataList)
      {
        i++;
        if (i >= PRINT_BATCH_SIZE)
        {
          i = 0;
          if (reportList.Count > 0)
          {
            if (!labelSizeSet)
            {
              GetLabelPrintSize(_labelName);
              labelSizeSet = true;
            }
            
            IEnumerable<LocalReport> batchReports = reportList;
            var batchList = reportList;

            //clear it
            reportList = new List<LocalReport>();
            PrintDirectService.Print(ref batchReports, printer, 1, true, true, _labelSettingSize, _labelReportSize, () =>
            {
              foreach (var localreport in batchList)
              {
                localreport.ReleaseSandboxAppDomain();
                localreport.Dispose();
              }
            });
          }
        }
        
        // A heavy label is printed only for DTOs flagged Heavy. For example, noHeavy 2 gives 2
        // heavy labels on a heavy DTO and 0 on any other.
        var printHeavy = data.Heavy ? noHeavy : 0;
        var printPriority = data.PriorityType != PackPriorityEnum.None ? noPriority : 0;
        // Free-format labels need non-blank FreeFormatLabel text.
        var printFreeFormat = !string.IsNullOrWhiteSpace(data.FreeFormatLabel) ? noFreeFormat : 0;
        // Missing-item labels need a trackable DTO with at least one item whose MissingQuantity is
        // above 0. Null Items counts as none.
        var printMissing = (!data.IsTrackable || data.Items == null || !data.Items.Any(x => x.MissingQuantity > 0)) ? 0 : noMissing;
        // Item action labels need the flag and a non-empty ItemActionLabels list;
        // BuildLabelCollection then adds one report per entry.
        var printItemActions = printItemActionLabels && data.ItemActionLabels != null && data.ItemActionLabels.Any();
        
        // No lot number is passed, so BuildLabelCollection uses each DTO's own Lot.
        var localReport = BuildLabelCollection(data, noMainLabel, noSecondaryLabel, printHeavy, printPriority, printFreeFormat, printMissing, printItemActions, isSupplementary);
        reportList.AddRange(localReport);
      }
      
      // The size is looked up once, at the first flush or here, from _labelName as left by the
      // build that ran just before it.
      if (reportList.Count > 0)
      {
        if (!labelSizeSet)
        {
          GetLabelPrintSize(_labelName);
        }

        IEnumerable<LocalReport> reports = reportList;
        PrintDirectService.Print(ref reports, printer, 1, true, true, _labelSettingSize, _labelReportSize, () =>
        {
          EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Publish(null);
          dataList = null;

          foreach (var localreport in reportList)
          {
            localreport.ReleaseSandboxAppDomain();
            localreport.Dispose();
          }
        });
      }
      else
      {
        EventAggregator.GetEvent<PrintingMultiLabelCompletedEvent>().Publish(null);
        dataList = null;
      }
    }
    
    /// <summary>
    /// Test print of heavy, priority, free-format and missing-item layouts. Jobs are grouped by
    /// LabelSettingType as in PrintMainLabelsTest, and a DTO gets a layout type only if it
    /// qualifies, using the same rules as PrintLabelsCollection.
    /// </summary>
    public void PrintLabelsTestCollection(IList<MainLabelDataSourceDTO> dataList, string printer, int copies, IList<ReportHeaderDTO> labelList,
      bool appendLabelName = false)
    {
      // Groups are ordered by first occurrence and processed from the last index to 0.
      var groupsOfLabelSettingTypes = labelList.Select(x => x.LabelSettingType).Distinct().ToList();
      for (var i = groupsOfLabelSettingTypes.Count - 1; i >= 0; i--)
      {
        var style = groupsOfLabelSettingTypes[i];
        
        var localReports = new List<LocalReport>();
        var reportName = string.Empty;

        // These deferred queries select, for the current style, the layouts of each report type.
        // Layouts of other report types in labelList are ignored.
        var heavyList = labelList.Where(x => x.ReportType == ReportTypeEnum.HeavyLabel && x.LabelSettingType == style);
        var priorityList = labelList.Where(x => x.ReportType == ReportTypeEnum.PriorityLabel && x.LabelSettingType == style);
        var freeFormatList = labelList.Where(x => x.ReportType == ReportTypeEnum.FreeFormatLabel && x.LabelSettingType == style);
        var missingItemsLabelList = labelList.Where(x => x.ReportType == ReportTypeEnum.MissingItemsLabel && x.LabelSettingType == style);
        
        foreach (var dataItem in dataList)
        {
          var description = dataItem.Description;
          // Only heavy DTOs get the heavy layouts; each layout produces one report with the
          // optional name prefix.
          if (dataItem.Heavy && heavyList != null)
          {
            foreach (var heavy in heavyList)
            {
              dataItem.Description = appendLabelName ? $"{heavy.ReportName} - {description}" : description;
              
              var report = LocalReportDataService.GenerateHeavyLabel(dataItem, heavy.ReportName);
              localReports.Add(report.LocalReport);
              reportName = report.ReportName;
            }
          }
          
          if (dataItem.PriorityType != PackPriorityEnum.None && priorityList != null)
          {
            foreach (var priority in priorityList)
            {
              dataItem.Description = appendLabelName ? $"{priority.ReportName} - {description}" : description;
              
              var report = LocalReportDataService.GeneratePriorityLabel(dataItem, priority.ReportName);
              localReports.Add(report.LocalReport);
              reportName = report.ReportName;  
            }
          }

          if (!string.IsNullOrWhiteSpace(dataItem.FreeFormatLabel) && freeFormatList != null)
          {
            foreach (var freeFormat in freeFormatList)
            {
              dataItem.Description = appendLabelName ? $"{freeFormat.ReportName} - {description}" : description;
              
              var report = LocalReportDataService.GenerateFreeFormatLabel(dataItem, freeFormat.ReportName);
              localReports.Add(report.LocalReport);
              reportName = report.ReportName;
            }
          }

          // Missing-item layouts need a trackable DTO with a non-null Items list containing a
          // positive MissingQuantity.
          if (dataItem.IsTrackable && dataItem.Items != null)
          {
            if (dataItem.Items.Any(x => x.MissingQuantity > 0) && missingItemsLabelList != null)
            {
              foreach (var missingItem in missingItemsLabelList)
              {
                dataItem.Description = appendLabelName ? $"{missingItem.ReportName} - {description}" : description;
                
                var report = LocalReportDataService.GenerateMissingItemLabel(dataItem, missingItem.ReportName);
                localReports.Add(report.LocalReport);
                reportName = report.ReportName;
              }
            }
          }
          
          // Restores the DTO's description after all its layouts in this group are built.
          dataItem.Description = description;
        }

        // A group can end up empty when no DTO qualifies for its layouts. In that case no job is
        // sent and no size lookup is made.
        if (localReports.Count > 0)
        {
          GetLabelPrintSize(reportName);

          IEnumerable<LocalReport> reports = localReports;
          // Captures the group index for the callback, so that only group 0 publishes completion.
          var groupIndex = i;
          PrintDirectService.Print(ref reports, printer, 1, false, true, _labelSettingSize, _labelReportSize, () =>
          {
            if (groupIndex == 0)
            {
              EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
              dataList = null;
            }

            foreach (var localreport in localReports)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          });
        }
        else
        {
          // If the last group processed, index 0, was empty, completion is published here instead.
          // The cleanup loop runs over an empty list.
          if (i == 0)
          {
            EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
            dataList = null;

            foreach (var localreport in localReports)
            {
              localreport.ReleaseSandboxAppDomain();
              localreport.Dispose();
            }
          }
        }
      }
    }

    /// <summary>
    /// Full-page document, so it uses the non-label Print overload with no size lookup. Completion
    /// publishes null on the generic event for this DTO type.
    /// </summary>
    public void PrintDecontaminationCert(PrintDecontaminationFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDecontaminationCert(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same document pattern as PrintDecontaminationCert, with a null payload on the
    /// NonConformancePrintDTO event.
    /// </summary>
    public void PrintNonConformanceCoverSheet(NonConformancePrintDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateNonConformanceCoverSheet(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<NonConformancePrintDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// All stock tags in one report. codeToPrint chooses what the generator encodes. The size
    /// lookup uses this report's name.
    /// </summary>
    public void PrintStockTagLabels(IEnumerable<StockTagLabelPrintDTO> dataList, StockPrintCodeEnum codeToPrint,
      string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GenerateStockTagLabels(dataList, codeToPrint);

      GetLabelPrintSize(report.ReportName);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, true, _labelSettingSize, _labelReportSize, () =>
      {
        EventAggregator.GetEvent<PrintingLabelCompletedEvent>().Publish(null);
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Despatch invoice, printed as a full-page document. This and the despatch document methods
    /// below all publish null on the DespatchInvoiceFullDTO event.
    /// </summary>
    public void PrintDespatchInvoice(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchInvoice(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same flow as PrintDespatchInvoice, for the delivery note report.
    /// </summary>
    public void PrintDespatchDeliveryNote(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchDeliveryNote(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same flow as PrintDespatchInvoice, for the statement report.
    /// </summary>
    public void PrintDespatchStatement(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchStatement(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same flow as PrintDespatchInvoice, for the trans delivery note report.
    /// </summary>
    public void PrintDespatchTransDeliveryNote(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchTransDeliveryNote(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same flow as PrintDespatchInvoice, for the transfer note report.
    /// </summary>
    public void PrintDespatchTransferNote(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchTransferNote(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Same flow as PrintDespatchInvoice, for the trolley note report.
    /// </summary>
    public void PrintDespatchTrolleyNote(DespatchInvoiceFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateDespatchTrolleyNote(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Prints the transfer note and only cleans up; no completion event is published.
    /// </summary>
    public void PrintTransferNote(TransferPrintDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateTransferNote(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Stock pick list, with the same callback behaviour as PrintTransferNote: cleanup only, no
    /// event.
    /// </summary>
    public void PrintStockPickList(StockIssueFullDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateStockPickList(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// All issue notes in one report; cleanup only, no completion event.
    /// </summary>
    public void PrintStockIssueNotes(IList<PrintIssuedStockNoteDTO> dataList, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateStockIssueNotes(dataList);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Prints a pack image through the document overload and publishes null on
    /// MediaPrintingCompletedEvent when done.
    /// </summary>
    public void PrintPackImage(PackImagePrintDTO data, string printer, int copies, bool hidePrintDialog = false)
    {
      var report = LocalReportDataService.GeneratePackImage(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, hidePrintDialog, () =>
      {
        EventAggregator.GetEvent<MediaPrintingCompletedEvent>().Publish(null);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Sends a media file either to the screen or to a printer. Images become a PackImagePrintDTO
    /// and are shown in a popup or printed as a report. Other file types go to DocumentHelper,
    /// which opens or prints the file stream by name.
    /// </summary>
    public void PrintMediaFile(MediaFileDTO data, string printer, int copies)
    {
      // A null or empty printer falls back to the default laser printer, so the print-to-screen
      // check below always receives a name.
      if (string.IsNullOrEmpty(printer))
        printer = PrinterService.DefaultLaserPrinter;

      bool is_print_to_screen = PrinterService.IsPrintToScreen(printer);
      // Only images go through the report path. Every other file type takes the DocumentHelper
      // branch.
      if (data.FileType == ImageAndDocumentTypeEnum.Image)
      {
        var printData =
          new PackImagePrintDTO
          {
            PackImage = data.FileStream
          };

        if (is_print_to_screen)
        {
          // The query carries only a DataInContext flag. The image itself travels on the region's
          // Context, which is set before RequestNavigate.
          var navigationParameters = new UriQuery();
          navigationParameters.Add("DataInContext", true.ToString());

          // Assumes a region named "PopupRegion" is registered; indexing Regions by a missing name
          // fails here.
          RegionManager.Regions["PopupRegion"].Context = printData;
          RegionManager.RequestNavigate("PopupRegion",
            new Uri("DisplayPackImageView" + navigationParameters, UriKind.Relative));
        }
        else
          this.PrintPackImage(printData, printer, 1, hidePrintDialog: false);
      }
      else
      {
        // For non-image files, the completion event is published before the document is opened or
        // printed, not after.
        EventAggregator.GetEvent<MediaPrintingCompletedEvent>().Publish(data);
        if (is_print_to_screen)
          DocumentHelper.OpenDocument(data.FileStream, data.FileName);
        else
          DocumentHelper.PrintDocument(data.FileStream, data.FileName, printer);
      }
    }

    /// <summary>
    /// Location document. isItemModule goes to the generator, and completion publishes the DTO on
    /// PrintingLocationDocumentCompletedEvent.
    /// </summary>
    public void PrintLocationDocument(LocatePackResultDTO data, string printer, int copies, bool isItemModule)
    {
      var report = LocalReportDataService.GenerateLocationDocument(data, isItemModule);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        EventAggregator.GetEvent<PrintingLocationDocumentCompletedEvent>().Publish(data);
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Loan kit paperwork; cleanup only, no completion event.
    /// </summary>
    public void PrintLoanKitPaperwork(LoanKitPaperworkDataSourceDTO data, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateLoanKitPaperwork(data);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        data = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    /// <summary>
    /// Booking pick list for all entries in one report; cleanup only, no completion event.
    /// </summary>
    public void PrintBookingPickList(IList<BookingPickListDTO> dataList, string printer, int copies)
    {
      var report = LocalReportDataService.GenerateBookingPickList(dataList);

      PrintDirectService.Print(report.LocalReport, printer, copies, false, () =>
      {
        dataList = null;
        report.LocalReport.ReleaseSandboxAppDomain();
        report.LocalReport.Dispose();
      });
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Fetches the report definition by name through the dispatcher. It overwrites both size fields
    /// only when the request succeeds and a LabelSetting exists. Otherwise, the fields keep
    /// whatever an earlier call left, so the next Print can receive another report's sizes or
    /// Size.Empty.
    /// </summary>
    private void GetLabelPrintSize(string reportName)
    {
      var response = DataService.DispatchRequest<GetReportByReportNameRequest, ReportResponse>(
                            new GetReportByReportNameRequest { Name = reportName });

      // Entity is read only after IsSuccess is checked. A failed response therefore never reaches
      // Entity.
      if (response.IsSuccess && response.Entity.LabelSetting != null)
      {
        _labelSettingSize = new Size(response.Entity.LabelSetting.LabelWidth, response.Entity.LabelSetting.LabelHeight);
        _labelReportSize = new Size(response.Entity.LabelSetting.ReportWidth, response.Entity.LabelSetting.ReportHeight);
      }
    }

    /// <summary>
    /// Generates at most one checklist and one flyer sheet, then adds each LocalReport instance to
    /// the list as many times as its count. With counts 0 and 0, the result is an empty list.
    /// </summary>
    private List<LocalReport> BuildChecklistCollection(MainLabelDataSourceDTO data, int noChecklist, int noFlyerSheet,
      bool isGroupStock, int? lotNumber = null, bool checkForSetChecking = false)
    {
      var reportList = new List<LocalReport>();

      // A null lot falls back to the DTO's own Lot, so the multi-lot callers can override it per
      // iteration.
      if (!lotNumber.HasValue)
        lotNumber = data.Lot;

      if (noChecklist > 0)
      {
        var checklistReport = LocalReportDataService.GenerateChecklist(data, isGroupStock: isGroupStock,
            lotNumber: lotNumber, checkForSetChecking: checkForSetChecking);
        // The same instance is added repeatedly. The list length is the number of copies, while
        // the number of distinct reports is one.
        for (var i = 0; i < noChecklist; i++)
          reportList.Add(checklistReport.LocalReport);
      }

      if (noFlyerSheet > 0)
      {
        var tfsReport = LocalReportDataService.GenerateTrayFlyerSheet(data, lotNumber: lotNumber);
        // The flyer sheet receives the lot number but not the group-stock or set-checking flags.
        for (var i = 0; i < noFlyerSheet; i++)
          reportList.Add(tfsReport.LocalReport);
      }

      return reportList;
    }

    /// <summary>
    /// Generates each requested label type once and repeats its LocalReport instance by the count.
    /// Item action labels instead get one report per entry. The order is: main, secondary, heavy,
    /// priority, free-format, missing, item action.
    /// </summary>
    private List<LocalReport> BuildLabelCollection(MainLabelDataSourceDTO data, int noMainLabel, int noSecondaryLabel,
      int noHeavy, int noPriority, int noFreeFormat, int noMissing, bool printItemActionLabels, bool isSupplementary,
      int? lotNumber = null)
    {
      var reportList = new List<LocalReport>();

      // Reset on every call. The first label type that produces a report then fixes the name used
      // for the caller's size lookup, normally the main label when it is requested.
      _labelName = string.Empty;
      
      if (!lotNumber.HasValue)
        lotNumber = data.Lot;

      if (noMainLabel > 0)
      {
        var mainLabelReport = LocalReportDataService.GenerateMainLabel(data, isSupplementary, lotNumber: lotNumber);
        // Only the first generated label type sets the name, so in one job every later label type
        // prints with the main or first label's sizes.
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = mainLabelReport.ReportName;
        
        for (var i = 0; i < noMainLabel; i++)
          reportList.Add(mainLabelReport.LocalReport);
      }

      if (noSecondaryLabel > 0)
      {
        var secondaryLabelReport = LocalReportDataService.GenerateSecondaryLabel(data, lotNumber: lotNumber);
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = secondaryLabelReport.ReportName;
        
        for (var i = 0; i < noSecondaryLabel; i++)
          reportList.Add(secondaryLabelReport.LocalReport);
      }

      if (noHeavy > 0)
      {
        var heavyLabelReport = LocalReportDataService.GenerateHeavyLabel(data);
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = heavyLabelReport.ReportName;
        
        for (var i = 0; i < noHeavy; i++)
          reportList.Add(heavyLabelReport.LocalReport);
      }

      if (noPriority > 0)
      {
        var priorityLabelReport = LocalReportDataService.GeneratePriorityLabel(data);
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = priorityLabelReport.ReportName;
        
        for (var i = 0; i < noPriority; i++)
          reportList.Add(priorityLabelReport.LocalReport);
      }

      if (noFreeFormat > 0)
      {
        var cfLabelReport = LocalReportDataService.GenerateFreeFormatLabel(data);
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = cfLabelReport.ReportName;
        
        for (var i = 0; i < noFreeFormat; i++)
          reportList.Add(cfLabelReport.LocalReport);
      }

      if (noMissing > 0)
      {
        var missingLabelReport = LocalReportDataService.GenerateMissingItemLabel(data);
        if (string.IsNullOrWhiteSpace(_labelName))
          _labelName = missingLabelReport.ReportName;
        
        for (var i = 0; i < noMissing; i++)
          reportList.Add(missingLabelReport.LocalReport);
      }

      // Item action labels ignore the lot number and the supplementary flag. Each entry of
      // ItemActionLabels is generated and added once.
      if (printItemActionLabels && data.ItemActionLabels != null && data.ItemActionLabels.Any())
      {
        foreach (var itemActionLabel in data.ItemActionLabels)
        {
          var itemDetailLabelReport = LocalReportDataService.GenerateItemActionLabel(itemActionLabel);
          reportList.Add(itemDetailLabelReport.LocalReport);
          if (string.IsNullOrWhiteSpace(_labelName))
            _labelName = itemDetailLabelReport.ReportName;
        }
      }

      return reportList;
    }

    #endregion
  }
}
