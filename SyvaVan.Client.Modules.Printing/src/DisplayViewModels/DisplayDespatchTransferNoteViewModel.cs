/*
 * Shows a despatch transfer delivery note in the report viewer, using an invoice already placed in
 * the region context. If DataInContext is not "True", a notification is raised and the base
 * handler and callback are skipped. The invoice becomes Model, and GenerateLocalReport passes it
 * to the local report data service. The report name is fixed. On deactivation, null goes out on
 * the same invoice event type that the delivery note viewer uses.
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
    /// Not kept alive: Prism removes the view from its region on deactivation.
    /// </summary>
    [Export(typeof(IDisplayDespatchTransferNoteViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DisplayDespatchTransferNoteViewModel : PrintDisplayViewModel<DespatchInvoiceFullDTO>, IDisplayDespatchTransferNoteViewModel
    {
        [Import]
        protected ILocalReportDataService LocalReportDataService { get; set; }

        private bool _isFocused;
        #region Constructor

        [ImportingConstructor]
        public DisplayDespatchTransferNoteViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        #endregion

        #region Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                // The equality check keeps repeated assignments of the same value silent.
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
                // Model is assigned before the base handler runs, with the caller's callback
                // passed through unchanged.
                Model = GetDataFromRegionContext<DespatchInvoiceFullDTO>();
                base.OnNavigatedToView(navigationContext, callback);
            }
            else
            {
                // Reached whenever the flag text is anything but "True", including when it is
                // absent; the callback is not invoked.
                RaiseNotificationRequest("Unable To Print", "Details not found to print Despatch Transfer Delivery Note");
            }
        }
        #endregion

        protected override Infrastructure.ViewModels.ReportData.LocalReportDataViewModel GenerateLocalReport()
        {
            // Same invoice type as the delivery note viewer, but sent to the transfer note
            // generator.
            return LocalReportDataService.GenerateDespatchTransferNote(Model);
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Set the viewer to focus
            IsFocused = true;
        }


        public override string ReportName
        {
            // Constant name; it does not depend on Model.
            get { return "SSD_DES_TransferNote"; }
        }

        public override string Title
        {
            get {return "Report Viewer - Despatch Transfer Delivery Note"; }
        }

        protected override void OnViewDeactivated()
        {
            // Runs base deactivation, then clears subscribers of the invoice event by publishing
            // null.
            base.OnViewDeactivated();

            //Release the model from global context.
            EventAggregator.GetEvent<CompositePresentationEvent<DespatchInvoiceFullDTO>>().Publish(null);
        }
    }
}
