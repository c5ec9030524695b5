/*
 * Shows a despatch trolley delivery note in the report viewer from a DespatchInvoiceFullDTO placed
 * in the region context. OnNavigatedToView fills Model and calls the base navigation only when the
 * "DataInContext" value is "True". Without that value it raises a notification and stops.
 * GenerateLocalReport hands Model to the imported service to build the trolley note. On
 * deactivation, null is published on the event type shared with the invoice, statement and
 * satellite delivery note viewers.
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
    [Export(typeof (IDisplayDespatchTrolleyNoteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchTrolleyNoteViewModel :
        PrintDisplayViewModel<DespatchInvoiceFullDTO>,
        IDisplayDespatchTrolleyNoteViewModel
    {
        private bool _isFocused;

        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        [ImportingConstructor]
        public DisplayDespatchTrolleyNoteViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Setting the same value again does nothing, so no duplicate PropertyChanged is
                // raised.
                if (_isFocused != value)
                {
                    _isFocused = value;

                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A missing or differently cased value fails this ordinal comparison with "True".
            if (GetValueFromContext("DataInContext") == bool.TrueString)
            {
                // Model has to be assigned before the base call so the DTO is already available
                // when navigation continues.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
                return;
            }
            // On this path neither Model nor the base navigation is touched, so the callback is
            // not passed on.
            RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Trolley Delivery Note");

        }
        protected override LocalReportDataViewModel GenerateLocalReport()
        {
            // Report data comes from whatever Model holds when this runs.
            return LocalReportDataService.GenerateDespatchTrolleyNote(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            IsFocused = true;
        }

        public override string ReportName
        {
            get { return "SSD_DES_TrolleyNote"; }
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Trolley Delivery Note"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            // This runs after the base deactivation and clears the shared DespatchInvoiceFullDTO
            // event for all of its subscribers.
            this.EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
