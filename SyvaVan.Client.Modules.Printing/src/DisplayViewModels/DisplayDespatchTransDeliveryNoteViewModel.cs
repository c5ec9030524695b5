/*
 * Shows a despatch satellite delivery note in the report viewer, using a DespatchInvoiceFullDTO
 * found in the region context. When "DataInContext" is exactly "True", OnNavigatedToView stores
 * the DTO in Model and continues with the base navigation. Any other value raises a notification
 * and stops there. GenerateLocalReport asks the imported service to build the delivery note from
 * Model. Deactivation publishes null on the DespatchInvoiceFullDTO event used by the other
 * despatch viewers.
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
    [Export(typeof(IDisplayDespatchTransDeliveryNoteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchTransDeliveryNoteViewModel : 
        PrintDisplayViewModel<DespatchInvoiceFullDTO>,
        IDisplayDespatchTransDeliveryNoteViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayDespatchTransDeliveryNoteViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Guarding on equality keeps PropertyChanged to real transitions, for example
                // false to true once per initialisation.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Only the exact string "True" counts; the region context is not read at all
            // otherwise.
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // The base navigation is called only after Model is set, and the early return
                // keeps the notification below from also firing.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
                return;

            }
            RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Satellite Delivery Note");
        }

        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // The service method is named differently from the title text, but it is the one this
            // viewer uses to build its report.
            return LocalReportDataService.GenerateDespatchTransDeliveryNote(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            // This fixed name is what the base viewer receives as the report to show for this
            // delivery note.
            get { return "SSD_DES_SatelliteDeliveryNote"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Satellite Delivery Note"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // Publishing null after the base deactivation tells every subscriber to this event
            // type that no invoice DTO is current.
            this.EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
