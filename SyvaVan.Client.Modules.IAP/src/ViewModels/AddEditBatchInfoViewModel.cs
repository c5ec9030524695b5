/*
 * Edit form for a single soft-pack item batch (supplier, batch number and expiry date) whose
 * properties read and write straight through to the SoftPackItemBatchDTO model. On navigation the
 * form asks the lookups service for suppliers, then fills fields from navigation parameters. The
 * supplier name on the model is resolved from the supplier list both when a supplier is picked and
 * when the list arrives, so either order ends with the name set. Saving publishes the model on the
 * event aggregator and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IAddEditBatchInfoViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddEditBatchInfoViewModel : AddEditRecordViewModel<SoftPackItemBatchDTO>, IAddEditBatchInfoViewModel
    {
        /// <summary>
        /// Source of the supplier lookup list; GetSuppliers answers through the BatchReceived
        /// callback.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Has no setter; BatchReceived replaces it and raises the change notification itself.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _supplierList;

        [ImportingConstructor]
        public AddEditBatchInfoViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // Its rules decide IsValid, which gates both CanSave and Save.
            this.Validator = new BatchInfoValidator();
        }

        public Guid SelectedSupplier
        {
            get { return this.Model.SupplierId; }
            set
            {
                // The equality guard suppresses redundant notifications and supplier-name lookups
                // when the same id is set again.
                if (this.Model.SupplierId != value)
                {
                    this.Model.SupplierId = value;
                    this.RaisePropertyChanged(() => this.SelectedSupplier);
                    // Keeps Model.SupplierName in step with the new id whenever the supplier list
                    // is already loaded.
                    this.OnSupplierSelectionChanged();
                }
            }
        }

        public string BatchNumber
        {
            get { return this.Model.BatchNumber; }
            set
            {
                if (this.Model.BatchNumber != value)
                {
                    this.Model.BatchNumber = value;
                    this.RaisePropertyChanged(() => this.BatchNumber);
                }
            }
        }

        public DateTime ExpiryDate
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

        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get { return _supplierList; }
        }

        #region Private Methods
        /// <summary>
        /// Copies the matching supplier's Description into Model.SupplierName; does nothing while
        /// the list is null or when no entry has the selected id, so the previous name stays.
        /// </summary>
        private void OnSupplierSelectionChanged()
        {
            if (this.SupplierList != null)
            {
                var curId = this.SelectedSupplier;
                var forItem = this.SupplierList.Where(s => s.Id == this.SelectedSupplier).FirstOrDefault();
                if (forItem != null)
                {
                    this.Model.SupplierName = forItem.Description;
                }
            }
        }
        #endregion

        public override bool CanSave()
        {
            return this.IsValid;
        }

        public override void Save()
        {
            // Checked again here because Save can be called without going through CanSave.
            if (this.IsValid)
            {
                // Subscribers to BatchInfoUpdateEvent receive this same model instance.
                this.EventAggregator.GetEvent<BatchInfoUpdateEvent>().Publish(this.Model);
                this.GoBack();
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.InitViewData();
            base.OnNavigatedToView(navigationContext, callback);
            // The supplier request is started before the parameters are applied; the name lookup
            // runs on whichever of BatchReceived or the SelectedSupplier setter happens last.
            _dataService.GetSuppliers(this.BatchReceived);
            var queryParams = navigationContext.Parameters;
            var supplierId = queryParams["SupplierId"].ToString();
            var expiryDate = queryParams["ExpiryDate"].ToString();
            var batchNumber = queryParams["BatchNumber"].ToString();
            // Empty parameters leave the existing model values; non-empty ones go through the
            // setters so bindings are notified.
            if (!string.IsNullOrEmpty(supplierId)) {
                // Guid.Parse throws FormatException on text that is not a valid GUID.
                this.SelectedSupplier = Guid.Parse(supplierId);
            }
            if (!string.IsNullOrEmpty(expiryDate))
            {
                // DateTime.Parse interprets the text with the current culture and throws
                // FormatException if it cannot.
                this.ExpiryDate = DateTime.Parse(expiryDate);
            }
            if (!string.IsNullOrEmpty(batchNumber))
            {
                this.BatchNumber = batchNumber;
            }
        }

        #region Abstract Methods Implementation
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        protected override void CreateDefaultModel()
        {
            this.Model = new SoftPackItemBatchDTO();
            // A new batch defaults to expire one day after today, e.g. DateTime.Today at midnight
            // plus one day.
            this.Model.ExpiryDate = DateTime.Today.AddDays(1);
            // Raised because the model was assigned directly rather than through the ExpiryDate
            // setter.
            this.RaisePropertyChanged(() => this.ExpiryDate);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Save publishes an event instead of using the request path these members belong to.
            throw new NotSupportedException();
        }

        protected override void DispatchSaveRequest(Action<SoftPackItemBatchDTO> onSaved)
        {
            throw new NotSupportedException();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Only the id is stored here; the other fields come from the navigation parameters in
            // OnNavigatedToView.
            this.Model.Id = id;
        }
        #endregion

        #region Data Callbacks
        private void BatchReceived(IList<ForeignKeyItem> list)
        {
            // The list is copied into a new collection, so later changes to the service's list are
            // not seen.
            _supplierList = new ObservableCollection<ForeignKeyItem>(list);
            this.RaisePropertyChanged(() => this.SupplierList);
            // Resolves the supplier name when the selected id was set before the list had arrived.
            this.OnSupplierSelectionChanged();
        }
        
        #endregion

    }
}
