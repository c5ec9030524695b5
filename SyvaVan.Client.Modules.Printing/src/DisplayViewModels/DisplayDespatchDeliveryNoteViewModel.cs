/*
 * Shows a despatch delivery note in the report viewer, taken only from an invoice already placed
 * in the region context. Without that data it raises a notification and stops, so neither the base
 * handler nor the callback runs. The chosen invoice becomes Model, and GenerateLocalReport passes
 * it to the local report data service. The report name is a fixed string. On deactivation, null is
 * published on the event for this invoice type, the same event type the despatch transfer note
 * viewer publishes on.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.Printing.DisplayViewModels
{
    /// <summary>
    /// KeepAlive false makes Prism drop this view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(IDisplayDespatchDeliveryNoteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchDeliveryNoteViewModel : PrintDisplayViewModel<DespatchInvoiceFullDTO>, IDisplayDespatchDeliveryNoteViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayDespatchDeliveryNoteViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // Raises PropertyChanged only when the stored value actually differs.
                if (_isFocused != value)
                {
                    _isFocused = value;
                    RaisePropertyChanged(() => IsFocused);
                }
            }
        }
        #endregion

        #region Navigation handlers
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            //check if data in context
            if (GetValueFromContext("DataInContext") == true.ToString())
            {
                // There is no request by id here: the text "True" under DataInContext is the only
                // route to a displayed note.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Delivery Note");
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            // Builds the delivery note from Model, which is set only on the context path above.
            return LocalReportDataService.GenerateDespatchDeliveryNote(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            // Fixed name, independent of Model.
            get { return "SSD_DES_DeliveryNote"; }
        }

        public override string Title
        {
            get {return "Report Viewer - Despatch Delivery Note"; }
        }

        protected override void OnViewDeactivated()
        {
            // Base deactivation runs before null is published to subscribers of the invoice event.
            base.OnViewDeactivated();

            //Release the model from global context.
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
