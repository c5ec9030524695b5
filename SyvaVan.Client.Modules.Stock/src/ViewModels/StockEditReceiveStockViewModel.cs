/*
 * View model for a dialog that edits the batch reference and production and expiry dates of one
 * ReceiveEditStockItemDTO. The DTO arrives through the navigation region's context and becomes
 * Model. Every bound property reads or writes Model directly. OK validates with
 * ReceiveIssuedStockItemValidator: on failure it shows the errors and stays open, and on success
 * it publishes the edited Model on the event aggregator and navigates back. Cancel publishes null
 * on the same event instead, so a subscriber can tell the two outcomes apart.
 */
using FluentValidation.Results;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Stock.Services;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Linq.Expressions;


namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    //exported as functionality will be requested through the container
    [Export(typeof(IStockEditReceiveStockViewModel))]

    /* KeepAlive = true, indicates to prism framework to keep a strong reference to this view
     * It is good practise to set KeepAlive = false for views with a short life span
     * If several regions point to the same implementation, if one region goes out of scope and there is no strong reference to the view, the view will automatically be removed from the other regions causing unexpected behaviour */
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockEditReceiveStockViewModel : ViewModelWithModel<ReceiveEditStockItemDTO>, IStockEditReceiveStockViewModel
    {
        private readonly IStockDataService _dataService;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;

        [ImportingConstructor]
        public StockEditReceiveStockViewModel(IStockDataService dataService)
        {
            _dataService = dataService;

            //commands 
            _cancelCommand = new DelegateCommand(Cancel);
            // Neither command gets a can-execute check, so both stay enabled; OkSelected does its
            // own validation.
            _okCommand = new DelegateCommand(OkSelected);

            //validator
            Validator = new ReceiveIssuedStockItemValidator();

        }


        #region [ICOMMANDS]

        /// <summary>Cancel command</summary>
        public ICommand CancelCommand { get { return _cancelCommand; } }

        /// <summary>Ok command</summary>
        public ICommand OkCommand { get { return _okCommand; } }

        #endregion

        #region [PROPERTIES]

        public string Title
        {
            get { return "Stock Details"; }
        }

        /// <summary>
        /// These read-only properties dereference Model, so they need OnNavigatedToView to have
        /// assigned it before the view binds to them.
        /// </summary>
        public Guid StockItem
        {
            get { return this.Model.StockId; }
        }

        public string StockDescription
        {
            get { return this.Model.StockDescription; }
        }

        public string StockUniqueCode
        {
            get { return this.Model.UniqueCode; }
        }

        public string Supplier
        {
            get { return this.Model.SupplierName; }
        }

        public string BatchReference
        {
            get { return this.Model.BatchReference; }
            set
            {
                // Notifying only on a real change avoids redundant binding updates when the same
                // value is written back.
                if (this.Model.BatchReference != value)
                {
                    this.Model.BatchReference = value;
                    this.RaisePropertyChanged(() => this.BatchReference);
                }
            }
        }

        public DateTime? ProductionDate
        {
            get { return this.Model.ProductionDate; }
            set
            {
                if (this.Model.ProductionDate != value)
                {
                    this.Model.ProductionDate = value;
                    this.RaisePropertyChanged(() => this.ProductionDate);
                    // Expiry is derived only when none is set yet and ShelfLife is positive. For
                    // example, a ShelfLife of 6 adds six calendar months through AddMonths, which
                    // clamps the day when the target month is shorter. An existing expiry is never
                    // overwritten.
                    if (ProductionDate.HasValue && ExpiryDate == null && Model.ShelfLife != null && Model.ShelfLife > 0)
                    {
                        ExpiryDate = ProductionDate.Value.AddMonths(Model.ShelfLife.Value);
                    }
                    // This is raised even when no expiry was derived. When one was, the ExpiryDate
                    // setter has already raised it once.
                    this.RaisePropertyChanged(() => this.ExpiryDate);
                }
            }
        }

        public DateTime? ExpiryDate
        {
            get { return this.Model.ExpiryDate; }
            set
            {
                if (this.Model.ExpiryDate != value)
                {
                    this.Model.ExpiryDate = value;
                    this.RaisePropertyChanged(() => this.ExpiryDate);
                }
            }
        }



        private void Cancel()
        {
            // A null payload tells subscribers the edit was abandoned, so they should keep their
            // current item.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ReceiveEditStockItemDTO>>().Publish(null);
            GoBack();
        }

        private void OkSelected()
        {
            ValidationResult result = this.Validate();

            // A null result or error list is treated as passing.
            if (result != null && result.Errors != null && result.Errors.Count() > 0)
            {
                // Each failure message goes on its own line under a single heading.
                string message = "Failed validation for the following reason(s):" + Environment.NewLine;
                foreach (ValidationFailure failure in result.Errors)
                {
                    message += failure.ErrorMessage;
                    message += Environment.NewLine;
                }

                // The empty callback and the return keep the dialog open so the user can correct
                // the input.
                this.RaiseNotificationRequest("Error", message, () => { });
                return;
            }

            // The same Model instance that was edited in place is published, not a copy.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ReceiveEditStockItemDTO>>().Publish(this.Model);
            GoBack();
        }
        #endregion

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // The cast with "as" yields null if the context holds another type. It runs before the
            // base call so the base navigation logic sees the new Model.
            Model = navigationContext.NavigationService.Region.Context as ReceiveEditStockItemDTO;
            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
