using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using FluentValidation;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.Validation.IAP;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IRegisterLinenViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class RegisterLinenViewModel :
        AddEditRecordViewModel<LinenDTO>, IRegisterLinenViewModel
    {


        #region Fields

        /// <summary>
        /// Data service that will be used to
        /// fetch look up data and fill
        /// choices in the view 
        /// </summary>
        private readonly ILookupsDataService _dataService;


        /// <summary>
        /// List of items from which 
        /// the supplier can be chosen
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _supplierList;


        #endregion


        #region Constructors

        /// <summary>
        /// Makes a new instance of the view model
        /// </summary>
        [ImportingConstructor]
        public RegisterLinenViewModel(ILookupsDataService dataService)
        {

            _dataService = dataService;
            // Validation rules for this screen come from RegisterLinenValidator, and IsValid
            // follows them.
            this.Validator = new RegisterLinenValidator();

        }

        #endregion


        #region Bound Properties

        public Guid SupplierId
        {
            get
            {
                return this.Model.SupplierId;
            }
            set
            {
                if (this.Model.SupplierId != value)
                {
                    this.Model.SupplierId = value;

                    RaisePropertyChanged(() => this.SupplierId);

                    // Runs only when the id really changes, so rebinding the same supplier does
                    // not look up the name again.
                    OnSupplierSelectionChanged();
                }
            }
        }

        public string UniqueCode
        {
            get
            {
                return this.Model.UniqueCode;
            }
            set
            {
                if (this.Model.UniqueCode != value)
                {
                    this.Model.UniqueCode = value;
                    RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }

        public string Description
        {
            get
            {
                return this.Model.Description;
            }
            set
            {
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public string FlagMessage
        {
            get
            {
                return this.Model.FlagMessage;
            }
            set
            {
                if (this.Model.FlagMessage != value)
                {
                    this.Model.FlagMessage = value;
                    RaisePropertyChanged(() => this.FlagMessage);
                }
            }
        } 

        public int MaxCycles
        {
            get
            {
                return this.Model.MaxCycles;
            }
            set
            {
                if (this.Model.MaxCycles != value)
                {
                    this.Model.MaxCycles = value;
                    RaisePropertyChanged(() => this.MaxCycles);
                }
            }
        }

        public int Cycle
        {
            get
            {
                return this.Model.Cycle;
            }
            set
            {
                if (this.Model.Cycle != value)
                {
                    this.Model.Cycle = value;
                    RaisePropertyChanged(() => this.Cycle);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get
            {
                return _supplierList;
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Sets supplier name according to
        /// the info given in the list
        /// </summary>
        private void OnSupplierSelectionChanged()
        {
            // The supplier list may still be null if SupplierId is bound before the lookup data
            // has loaded. In that case the name is filled in later, once the list is set.
            if (this.SupplierList != null)
            {
                var sid = this.SupplierId;
                // When no entry matches the chosen id, SupplierName keeps its previous value and
                // is not cleared.
                var supplier =
                    this.SupplierList.Where(s => s.Id == this.SupplierId).FirstOrDefault();
                if (supplier != null)
                {
                    this.Model.SupplierName = supplier.Description;
                }
            }
        }

        #endregion


        #region Public Methods 

        public override bool CanSave()
        {
            // The save command stays disabled while any validation rule fails.
            return this.IsValid;
        }

        public override void Save()
        {
            // Save does not persist anything itself. A valid item is flagged and handed back through
            // OnGoBack, and an invalid one leaves the user on the screen.
            if (this.IsValid)
            {
                this.Model.IsUpdateSoftPackItem = true;
                GoBack();
            }
        }

        /// <summary>
        /// Handles what should happen when this
        /// view is moved away from.
        /// </summary> 
        protected override void OnGoBack(bool canContinue)
        {
            // Publishes the model on every way back, including a cancel, so the caller's one-shot
            // subscription ends; only a model flagged by Save (IsUpdateSoftPackItem) is to be
            // stored. The local list is not updated here; the calling screen takes the item from
            // this event.
            EventAggregator.GetEvent<UpdateLinenEvent>().Publish(this.Model);
            base.OnGoBack(canContinue);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Lookup data is prepared before the base class dispatches to adding or editing, so
            // the supplier choices are in place by then.
            InitViewData();
            base.OnNavigatedToView(navigationContext, callback);
            // The suppliers load once the model is in place, as dg reapplies the chosen one.
            _dataService.GetSuppliers(dg);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        #endregion


        #region Protected Methods

        protected override void CreateDefaultModel()
        {
            this.Model = new LinenDTO();
            // New items start with one allowed cycle rather than zero.
            this.Model.MaxCycles = 1;
        }

        protected override void OnNavigateToViewForEditing(Guid id, System.Action callback)
        {
            // Only the id is carried over when editing, and the other fields stay as the model
            // already holds them.
            this.Model.Id = id;
        }

        #endregion

        /// <summary>
        /// Stores the lookup result as a new collection, so later changes to the caller's list are
        /// not seen here. It then reapplies the current supplier, because SupplierId may have been
        /// set before the list arrived and its name could not be resolved then.
        /// </summary>
        private void dg(IList<ForeignKeyItem> list)
        {
            _supplierList = new System.Collections.ObjectModel.ObservableCollection<ForeignKeyItem>(list);
            RaisePropertyChanged(() => this.SupplierList);
            OnSupplierSelectionChanged();
        }
    }
}
