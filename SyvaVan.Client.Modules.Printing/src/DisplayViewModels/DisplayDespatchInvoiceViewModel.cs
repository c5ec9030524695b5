/*
 * Shows a despatch invoice in the report viewer from a DespatchInvoiceFullDTO held in the region
 * context. When "DataInContext" is "True", OnNavigatedToView stores that DTO in Model and then
 * continues with the base navigation; otherwise it only raises an "Unable To Print" notification.
 * GenerateLocalReport turns Model into report data through the imported service. When the view is
 * deactivated, a null DTO is published on an event that the other despatch viewers also use.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    [Export(typeof(IDisplayDespatchInvoiceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchInvoiceViewModel : 
        PrintDisplayViewModel<DespatchInvoiceFullDTO>,
        IDisplayDespatchInvoiceViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayDespatchInvoiceViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // The property is raised only when its value changes, so InitViewData's repeated
                // true assignments stay silent.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The match is exact and case-sensitive against "True"; any other value, including a
            // missing one, leaves Model untouched and skips the base navigation.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // Model is assigned before the base navigation runs, so it already holds the
                // invoice by then.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
                return;

            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Invoice");
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // Model is read at call time, so it holds whatever the last successful navigation
            // stored.
            return LocalReportDataService.GenerateDespatchInvoice(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return "SSD_DES_Invoice"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Invoice"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Prism's event aggregator returns one event instance per payload type. Every
            // subscriber to CompositePresentationEvent<DespatchInvoiceFullDTO> therefore gets this
            // null, and the statement, satellite delivery note and trolley note viewers publish on
            // the same event when they close.
            this.EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
