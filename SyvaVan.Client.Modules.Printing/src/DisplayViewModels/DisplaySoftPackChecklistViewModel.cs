/*
 * Shows a soft pack checklist report for one SoftPackLabelDTO in a report viewer region. It has no
 * fetch path: navigation accepts only a model already placed in the region context, signalled by
 * the DataInContext value "True", and otherwise raises a notification and stops.
 * GenerateLocalReport builds the checklist from that model, and deactivation publishes a null
 * MainLabelDataSourceDTO event.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// Soft Pack Checklist viewmodel
    /// </summary>
    [Export(typeof(IDisplaySoftPackChecklistViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplaySoftPackChecklistViewModel : PrintDisplayViewModel<SoftPackLabelDTO>, IDisplaySoftPackChecklistViewModel
    {
        #region field

        private bool _isFocused;

        #endregion // fields

        #region properties and dependencies
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        /// <summary>
        /// Raises a change notification only on an actual change; InitViewData sets it to true
        /// after the base initialisation.
        /// </summary>
        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        #endregion // properties and dependencies

        #region constructor

        [ImportingConstructor]
        public DisplaySoftPackChecklistViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion // constructor

        #region methods

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // The second argument passed to the report service is null.
            return LocalReportDataService.GenerateSoftPackChecklist(Model, null);
        }
        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Compared ordinally and case-sensitively with bool.ToString(), "True"; only that
            // exact value lets navigation continue.
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                // Model is assigned before base navigation so the base handler runs with the data
                // already in place.
                Model = GetDataFromRegionContext<SoftPackLabelDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }


            else
            {
                // On this path base.OnNavigatedToView is never called, so the navigation callback
                // does not run and only the notification appears.
                RaiseNotificationRequest("Unable To Dsiplay",
                                                "Soft Pack Checklist details not found.");
            }
        }
        public override string ReportName
        {
            get { return LocalReportDataService.GetSoftPackChecklistName(); }
        }

        public override string Title
        {
            get { return "Report Viewer - Soft Pack Checklist"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            // After base deactivation, a null payload is published on the MainLabelDataSourceDTO
            // event.
            EventAggregator.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>()
                .Publish(null);
        }
        #endregion
    }

}
