/*
 * Shows and saves the print settings of a transfer: the chosen laser printer and the number of
 * delivery-note copies, both held on the TransferDTO model. Editing loads the transfer by id
 * through GetTransferRequest, while adding starts from an empty TransferDTO. Saving sends the
 * model with SaveTransferRequest. OnSaved then publishes the saved transfer, takes it as the
 * model, navigates back, and asks TransferPrintService to print the note only when at least one
 * copy was requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Transfer;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferPrintViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferPrintViewModel : AddEditRecordViewModel<TransferDTO>, ITransferPrintViewModel
    {
        List<DespatchInvoicePackDTO> _invoicePackDetails;
        DespatchInvoiceDTO _invoicePrint;

        [Import]
        public ITransferPrintService TransferPrintService { get; set; }

        #region Construction

        [ImportingConstructor]
        public TransferPrintViewModel()
        {
            _invoicePrint = new DespatchInvoiceDTO();
            _invoicePackDetails = new List<DespatchInvoicePackDTO>();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Available laser outputs for the printer picker, read from the printer service on each
        /// get.
        /// </summary>
        public IEnumerable<string> LaserPrinters
        {
            get {  return this.PrinterService.LaserOutputs;  }
        }

        public string DefaultLaserPrinterValue
        {
            // Defaults lazily: the first read with no printer chosen writes the service's default
            // laser printer into the model. The saved model therefore carries a printer even if
            // the user never touches the picker.
            get 
            {
                if (Model.SelectedPrinter == null)
                {
                    Model.SelectedPrinter = this.PrinterService.DefaultLaserPrinter;
                }
                return Model.SelectedPrinter; 
            }
            set
            {
                // The value lives on the model rather than in a field; the equality check avoids
                // redundant change notifications.
                if (Model.SelectedPrinter != value)
                {
                    Model.SelectedPrinter = value;
                    RaisePropertyChanged(() => DefaultLaserPrinterValue);
                }
            }
        }

        public int DeliveryNoteCopies
        {
            get { return this.Model.DeliveryCopies; }
            // Stored on the model so it is saved with the transfer; OnSaved later uses it to
            // decide whether to print.
            set
            {
                if (this.Model.DeliveryCopies != value)
                {
                    this.Model.DeliveryCopies = value;
                    RaisePropertyChanged(() => DeliveryNoteCopies);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The title includes the loaded transfer's UniqueCode, so this relies on Model already
            // being set.
            base.Title = "Printing for Transfer Reference: " + this.Model.UniqueCode;
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            base.Title = "Printing for Transfer";
        }

        protected override void CreateDefaultModel()
        {
            this.Model = new TransferDTO();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The model is replaced with the fetched entity before the callback runs, so the base
            // class continues only after the data arrives.
            base.DataService.DispatchRequest<GetTransferRequest, TransferResponse>(new GetTransferRequest() { EntityId = id }, (response) =>
            {
                this.Model = response.Entity;
                callback.Invoke();
            });
        }

        protected override SyvaVan.Common.Enums.PermissionEnum GetSavePermission()
        {
            return PermissionEnum.EditOrAddTransfer;
        }

        protected override void DispatchSaveRequest(Action<TransferDTO> onSaved)
        {
            base.DataService.DispatchRequest<SaveTransferRequest, TransferResponse>(new SaveTransferRequest() { Entity = this.Model }, (response) =>
            {
                // Hands the entity returned by the server, not the local model, to the saved
                // handler.
                onSaved.Invoke(response.Entity);
            });
        }

        protected override void OnSaved(TransferDTO response)
        {
            // Subscribers to TransferDTO events receive the saved entity. The model then takes the
            // server copy, so the print step below uses its Id and copy count.
            base.EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<TransferDTO>>().Publish(response);
            base.Model = response;

            base.GoBack();

            //print if any copies
            if (base.Model.DeliveryCopies > 0)
            {
                // Printing is requested by Id after navigating back. For example, DeliveryCopies
                // of 2 triggers printing, while 0 skips it entirely.
                this.TransferPrintService.PrintTransferNote(this.Model.Id);
            }
        }

        #endregion
    }
}
