/*
 * Builds the daily machine report for either autoclaves or washers, chosen by the MachineType
 * navigation parameter. Navigation reads that parameter and creates the header title, and the
 * default filter sets the user's default site and the matching machine type. SetFilter is empty,
 * so the filter searched with is the one the default builds. Each search result is one machine
 * cycle carrying its own content list. BindDataSources flattens these into one DMRLocalViewModel
 * row per content item, so the report receives a flat Machines table alongside the ReportData
 * header.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// ViewModel for the DailyMachineReport view
    /// </summary>
    [Export(typeof(IDailyMachineReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DailyMachineReportViewModel : ReportSearchResultsViewModel<ReportDailyMachineFilterDTO, ReportDailyMachineDTO>, IDailyMachineReportViewModel
    {
        #region Fields
        /// <summary>
        /// Holds the raw MachineType navigation value until CreateDefaultFilter runs, which
        /// overwrites it with "Washer" for anything other than "Autoclave".
        /// </summary>
        private String _machineType;
        #endregion

        #region Construction

        /// <summary>
        /// Constructor with DI values
        /// </summary>
        [ImportingConstructor]
        public DailyMachineReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _machineType = GetValueFromContext("MachineType");
            // Gives "Daily Report for Autoclaves" or "Daily Report for Washers". It is built before
            // the base navigation runs the search, whose answer is bound with it; the washer
            // fallback in CreateDefaultFilter only changes _machineType after this title is built.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Daily Report for " + _machineType + "s");
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void SetFilter()
        {
            
        }

        protected override void CreateDefaultFilter(Action<ReportDailyMachineFilterDTO> callback)
        {
            base.CreateDefaultFilter((ReportDailyMachineFilterDTO filter) =>
            {
                filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
                // Only the exact, case-sensitive string "Autoclave" selects autoclaves. Any other
                // value, including a missing one, selects washers, so "autoclave" gives a washer
                // report.
                if (_machineType == "Autoclave")
                {
                    filter.MachineType = TrackedEntityTypeEnum.Autoclave;
                }
                else
                {
                    filter.MachineType = TrackedEntityTypeEnum.Washer;
                    _machineType = "Washer";
                }
                callback(filter);
            });
        }

        /// <summary>
        /// Always true, and the filter it searches with is the one CreateDefaultFilter builds,
        /// since SetFilter does nothing.
        /// </summary>
        public override Boolean PerformInitialSearch
        {
            get
            {
                return true;
            }
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportDailyMachineDTO>> callback)
        {
            // Sends the search on every call, with no IsCancelSearch check.
            this.DataService.DispatchRequest(new SearchReportDailyMachineRequest { EntityFilter = this.Filter }, callback);
        }

        public override void BindDataSources(Microsoft.Reporting.WinForms.ReportViewer reportViewer)
        {
            List<DMRLocalViewModel> reportList = new List<DMRLocalViewModel>();
            // A machine with three content items produces three rows that repeat its cycle fields.
            // A machine with an empty ContentList still produces one row backed by a blank content
            // DTO, so every cycle appears. ContentList must not be null.
            foreach (ReportDailyMachineDTO machine in Results)
            {
                if (machine.ContentList.Count>0)
                {
                    for (int i = 0; i<machine.ContentList.Count; i++)
                    {
                        reportList.Add(new DMRLocalViewModel(machine, machine.ContentList[i]));
                    }
                }
                else
                {
                    reportList.Add(new DMRLocalViewModel(machine, new ReportDailyMachineContentDTO()));
                }
            }
            base.BindDataSource(reportViewer, "Machines", reportList);
            // The date line always shows today at both ends with no times, regardless of any dates
            // on the filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(DateTime.Now.Date, DateTime.Now.Date, null, null, false);
           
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
                return "Report Viewer - Daily Machine Report";
            }
        }

        public override string ReportName
        {
            get
            {
                return "DailyMachineReport";
            }
        }


        #endregion

        #region INotifyingViewAware Implementation

        /// <summary>
        /// Event raised when the view gets focus
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();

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

        #region Private Sub Classes
        /// <summary>
        /// Joins one machine cycle with one of its content items into a flat report row.
        /// Machine-level properties read from the cycle and item-level ones from the content, so
        /// all rows of one cycle share the machine-level values.
        /// </summary>
        public sealed class DMRLocalViewModel : NotificationObject
        {
            #region Properties
            
            private ReportDailyMachineDTO _machine;
            private ReportDailyMachineContentDTO _content;

            #endregion

            #region Constructor

            public DMRLocalViewModel(ReportDailyMachineDTO machine, ReportDailyMachineContentDTO content)
            {
                _machine = machine;
                _content = content;
            }

            #endregion

            public Boolean IsExtraProcess
            {
                get
                {
                    return _machine.IsExtraProcess;
                }
            }

            public String CycleType
            {
                get  
                {
                    // Extra-process cycles are labelled "EXTRA PROCESS" in place of their program
                    // type name.
                    if (_machine.IsExtraProcess) return "EXTRA PROCESS";
                    return _machine.ProgramTypeName;
                } 
            }
            
            public String MachineName
            {
                get { return _machine.MachineName; }
            }

            public Int64 CycleNumber
            {
                get { return _machine.CycleNumber; }
            }

            public String LoadOperatorName
            {
                get { return _machine.LoadOperatorName; }
            }

            public DateTime? LoadDate
            {
                // Passes the nullable load date through, giving null when the cycle has none.
                get { DateTime? ldate = _machine.LoadDate;
                if(ldate.HasValue) return ldate.Value;
                return null;
                }
            }

            public String UnloadOperatorName
            {
                get { return _machine.UnloadOperatorName; }
            }

            public DateTime UnloadDate
            {
                get { return _machine.UnloadDate; }
            }

            public String UniqueCode
            {
                get { return _content.UniqueCode; }
            }

            public String UserCode
            {
                get { return _content.UserCode; }
            }

            public String Description
            {
                get { return _content.Description; }
            }

            public String LotNumber
            {
                get { return _content.LotNumber; }
            }

            public String State
            {
                get { return _content.State; }
            }
            
            public Int64 Quantity
            {
                get { return _content.Quantity; }
            }

            public String Type
            {
                // The content type is exposed as its string form for the report.
                get { return _content.Type.ToString(); }
            }

        }
        #endregion
    }
}
