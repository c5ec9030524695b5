/*
 * Shows the machine cycle content report: the view model opens a filter popup, sends a search for
 * the active machine type, and turns the results into report rows. Search first stamps the filter
 * with washer or autoclave load records according to the active module. The base search then
 * reaches DispatchSearchRequest, which sends nothing while the filter is marked cancelled.
 * BindDataSources flattens each machine cycle and its content list into MCCRLocalViewModel rows,
 * one per content item, and binds them with a single header record for the report viewer.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using Microsoft.Practices.Prism.ViewModel;
   using Microsoft.Practices.Prism.Regions;
   using Infrastructure.Services;
   using Common.Requests.Report;
   using Common.Responses;
   using Common.Responses.Report;
   using Common.TransferObjects.Report;
   using Common.Validation;
   using Infrastructure.ViewModels;
   using Infrastructure.ViewModels.ReportData;
   using SyvaVan.Common.Enums;
   using FluentValidation;
   
   using Microsoft.Reporting.WinForms;

    [Export(typeof(IMachineCycleContentReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class MachineCycleContentReportViewModel : ReportSearchResultsViewModel<ReportMachineCycleContentFilterDTO, ReportMachineCycleContentDTO>, IMachineCycleContentReportViewModel
   {
 
      /// <summary>
      /// Default constructor
      /// </summary>
      [ImportingConstructor]
      public MachineCycleContentReportViewModel(IAuthorizationService ass)
          : base(ass)
      {
      }

      public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
      {
          base.OnNavigatedToView(navigationContext, callback);
         // Assign header information
          this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Machine Cycle Content Report");
      }
      
      /// <summary>
      /// Send a request to display the filter
      /// </summary>
      protected override void SetFilter()
      {
        // Cleared before the popup opens so a search started from it is not skipped by
        // DispatchSearchRequest; the popup receives this Filter instance as its navigation
        // parameter.
        this.Filter.IsCancelSearch = false;
        this.NavigateToView("PopupRegion", "MachineCycleContentReportFilterView", null, this.Filter);
      }
 
      /// <summary>
      /// Create and default the filter
      /// </summary>
      protected override void CreateDefaultFilter(Action<ReportMachineCycleContentFilterDTO> callback)
      {
          // Passes the base default filter through unchanged.
          base.CreateDefaultFilter(
              delegate(ReportMachineCycleContentFilterDTO filter)
              {
                  callback(filter);
              });
      }
      
      /// <summary>
      /// Dispatch the search request.
      /// </summary>
      protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportMachineCycleContentDTO>> callback)
      {
        // When cancelled, no request is sent and the callback is never called; otherwise the
        // callback is cast to the response-specific action type the request is dispatched with.
        if (!this.Filter.IsCancelSearch)
           this.DataService.DispatchRequest(new SearchReportMachineCycleContentRequest { EntityFilter = this.Filter }, (Action<ReportMachineCycleContentResponse>)callback);
      }

      /// <summary>
      /// Bind specific data sources
      /// </summary>
      /// <param name="reportViewer">The report viewer to bind to</param>        
      public override void BindDataSources(ReportViewer reportViewer)
      {
          // One row per content item, and a machine with no contents still gets a single row; for
          // example, one cycle with 3 items and one with none give 4 rows.
          List<MCCRLocalViewModel> mccrList = new List<MCCRLocalViewModel>();

          foreach (var machine in Results)
          {
              if (machine.ContentList.Count > 0)
              {
                  for (int i = 0; i < machine.ContentList.Count; i++)
                  {
                      mccrList.Add(new MCCRLocalViewModel(machine, machine.ContentList[i]));
                  }
              }
              else
              {
                  // The blank detail keeps a cycle with no contents visible in the report.
                  mccrList.Add(new MCCRLocalViewModel(machine, new ReportMachineCycleDetailDTO()));
              }
          }
          this.BindDataSource(reportViewer, "Machines", mccrList);

          // The header view model is wrapped in a one-item list so it binds the same way as the
          // row data.
          List<ReportCommonDataViewModel> commonDataViewModel = new List<ReportCommonDataViewModel>();
          commonDataViewModel.Add(this.ReportCommonDataViewModel);

          this.BindDataSource(reportViewer, "ReportData", commonDataViewModel);
      }
      
      /// <summary>
      /// Gets the title of this view.
      /// </summary>
      public override string Title
      {
          get { return "Report Viewer - Machine Cycle Content Report"; }
      }

      public override string ReportName
      {
          get { return "MachineCycleContentReport"; }
      }
      protected override void OnViewDeactivated()
      {
          base.OnViewDeactivated();
      }

      /// <summary>
      /// Show the Region
      /// </summary>
      protected override void OnViewGotFocus()
      {
        base.OnViewGotFocus();
         
        // Shown only after the base handler has run.
        SetVisibility(true);
      }

      /// <summary>
      /// Hide the Region
      /// </summary>
      protected override void OnViewLostFocus()
      {
        // Hidden before the base handler runs, the reverse of the got-focus order.
        SetVisibility(false);

        base.OnViewLostFocus();
      }
      protected override void Search()
      {
          // MachineType is set from the active module before the base search; with no module, or
          // another module, it keeps whatever value it had.
          if (this.AuthorizationService.ActiveModule.HasValue)
          {
              if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.WasherModule)
              {
                  this.Filter.MachineType = TrackedEntityTypeEnum.WasherLoadRecord;
              }
              else if (this.AuthorizationService.ActiveModule.Value == ModuleEnum.SterilisingModule)
              {
                  this.Filter.MachineType = TrackedEntityTypeEnum.AutoclaveLoadRecord;
              }
          }
          base.Search();
      }
   }

   /// <summary>
   /// Flat report row pairing one machine cycle with one of its content items; the cycle fields
   /// repeat on every row of the same cycle.
   /// </summary>
   public sealed class MCCRLocalViewModel : NotificationObject
   {
       private ReportMachineCycleContentDTO _machine;
       private ReportMachineCycleDetailDTO _content;

       /// <summary>
       /// Keeps references to both objects and every property reads them on demand, so later
       /// changes to the DTOs show through.
       /// </summary>
       public MCCRLocalViewModel(ReportMachineCycleContentDTO machine, ReportMachineCycleDetailDTO content)
       {
           _machine = machine;
           _content = content;
       }

       public bool IsExtraProcess
       {
           get { return _machine.IsExtraProcess; }
       }

       public string MachineName
       {
           get { return _machine.MachineName; }
       }
        public long CycleNumber
       {
           get { return _machine.CycleNumber; }
       }
        public string LoadOperatorName
       {
           get { return _machine.LoadOperatorName; }
       }
        public DateTime? LoadDate
       {
           // Returns the cycle's load date, or null when none is set.
           get { return _machine.LoadDate != null ? _machine.LoadDate : (DateTime?)null; }
       }
        public string UnloadOperatorName
       {
           get { return _machine.UnloadOperatorName; }
       }
        public DateTime UnloadDate
       {
           get { return _machine.UnloadDate; }
       }

       public string UniqueCode
       {
           get { return _content.UniqueCode; }
       }

       public string UserCode
       {
           get { return _content.UserCode; }
       }

       public string Description
       {
           get { return _content.Description; }
       }

       public string LotNumber
       {
           get { return _content.LotNumber; }
       }

       public string State
       {
           get { return _content.State; }
       }

       public long Quantity
       {
           get { return _content.Quantity; }
       }

       public string Type
       {
           // Text form of the content item's Type, for display in the report.
           get { return _content.Type.ToString(); }
       }
   }
}
