/*
 * Lets the user edit one patient product line and the theatre product it points to. Opening for
 * editing clones the incoming item, sets its cost and quantity from the product type's flags, and
 * queues a load of the supplier list. Saving copies cost, supplier and quantity onto the theatre
 * product. A save request is sent only when the product is new or its cost or supplier differs,
 * and then the inherited SaveCommand runs. Inactive products are activated by a separate request,
 * and cancelling publishes null on the PatientProductDTO event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Collections.ObjectModel;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;

using SyvaVan.Common;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Requests.Theatre;

using SyvaVan.Client.Modules.Theatre.Services;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Exported through its interface for MEF; KeepAlive=false lets the region drop this view model
    /// once its view is navigated away from.
    /// </summary>
    [Export(typeof(ITheatrePatientProductAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive=false)]
    public class TheatrePatientProductAddEditViewModel : AddEditChildViewModel<PatientProductDTO>, ITheatrePatientProductAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// Backing store for the supplier choices, replaced as a whole each time
        /// InitTheatreSupplier's load completes.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _supplierList;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public TheatrePatientProductAddEditViewModel(ITheatreDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;
            // The save command's enablement comes from CanSave, so anything that changes the
            // product name must call RaiseCanExecuteChanged on it.
            _saveTheatreProductCommand = new DelegateCommand(SaveTheatreProduct, CanSave);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Newness is judged by the theatre product's Id, not the patient product's, and an empty
        /// Guid means it has not been stored yet.
        /// </summary>
        public bool IsNew { get { return Model.TheatreProduct.Id == Guid.Empty; } }
        /// <summary>
        /// These flags read through Model.TheatreProduct.TheatreProductType, so both must be set
        /// before the view binds to them.
        /// </summary>
        public bool IsEnableLotNumber { get { return Model.TheatreProduct.TheatreProductType.IsEnableLotNumber; } }
        public bool IsEnableQuantity { get { return Model.TheatreProduct.TheatreProductType.IsEnableQuantity; } }
        public bool IsEnableSupplier { get { return Model.TheatreProduct.TheatreProductType.IsEnableSupplier; } }
        public bool IsEnableCost { get { return Model.TheatreProduct.TheatreProductType.IsEnableCost; } }

        #region ITheatrePatientProductAddEditViewModel - Theatre Product Entity attributes

        public string Name
        {
            // The getter tolerates a missing TheatreProduct, but the setter dereferences it, so
            // writing Name needs a loaded product.
            get { return Model.TheatreProduct != null ? Model.TheatreProduct.Name : string.Empty; }
            set
            {
                if(Model.TheatreProduct.Name != value)
                {
                    Model.TheatreProduct.Name = value;
                    RaisePropertyChanged(() => Name);
                    // Name is the only input CanSave checks, so save availability is refreshed
                    // here.
                    _saveTheatreProductCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion

        /// <summary>
        /// Quantity lives on the patient product and reaches the theatre product only when
        /// SaveTheatreProduct decides to send a save request.
        /// </summary>
        public int Quantity
        {
            get { return Model.Quantity; }
            set
            {
                if(Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }                
            }
        }

        /// <summary>
        /// Cost is compared with the theatre product's own cost in SaveTheatreProduct to decide
        /// whether a save request is needed.
        /// </summary>
        public decimal? Cost
        {
            get { return Model.Cost; }
            set
            {
                if (Model.Cost != value)
                {
                    Model.Cost = value;
                    RaisePropertyChanged(() => Cost);
                }
            }
        }

        public string Batch
        {
            get { return Model.Batch; }
            set
            {
                if(Model.Batch != value)
                {
                    Model.Batch = value;
                    RaisePropertyChanged(() => Batch);
                }
            }
        }

        /// <summary>
        /// A supplier differing from the theatre product's supplier is the other trigger for a save
        /// request.
        /// </summary>
        public Guid? SupplierId
        {
            get { return Model.SupplierId; }
            set
            {
                if(Model.SupplierId != value)
                {
                    Model.SupplierId = value;
                    RaisePropertyChanged(() => SupplierId);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get { return _supplierList; }
            set
            {
                if(_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        /// <summary>
        /// Constant true, with no setter and no change notification.
        /// </summary>
        public bool IsDescriptionFocused
        {
            get { return true; }
        }

        #endregion

        #region Commands

        public ICommand SaveTheatreProductCommand
        {
            get { return _saveTheatreProductCommand; }
        }

        #endregion

        #region Command Implementation

        /// <summary>
        /// Does nothing unless IsValid. For example, an existing product whose cost stays 5.00 with
        /// the same supplier skips the request and runs SaveCommand at once. If the cost changes to
        /// 7.50, the product is updated and saved, and SaveCommand runs only in the reply.
        /// </summary>
        private void SaveTheatreProduct()
        {
            if (IsValid)
            {
                // Captured before the request because the reply replaces Model.TheatreProduct, and
                // the stored entity's Id would make IsNew false inside the callback.
                bool isNew = IsNew;
                if (isNew || Model.TheatreProduct.Cost != Model.Cost || Model.TheatreProduct.SupplierId != Model.SupplierId)
                {
                    Model.TheatreProduct.Cost = Model.Cost;
                    Model.TheatreProduct.SupplierId = Model.SupplierId;
                    // Quantity is copied only inside this branch, so a change to quantity alone
                    // sends no save request.
                    Model.TheatreProduct.Quantity = Model.Quantity;

                    DataService.DispatchRequest<SaveTheatreProductRequest, SaveTheatreProductResponse>(new SaveTheatreProductRequest()
                    {
                        Entity = Model.TheatreProduct
                    },
                    (response) =>
                    {
                        // The returned entity replaces the local one, so a new product picks up
                        // its stored Id here.
                        Model.TheatreProduct = response.Entity;
                        // A new product can be activated only after this reply, because only then
                        // does it have an Id to send.
                        if (isNew && Model.TheatreProduct != null && !Model.TheatreProduct.IsActive)
                        {
                            DataService.DispatchRequest<ActivateTheatreProductRequest, EmptyResponse>(new ActivateTheatreProductRequest()
                            {
                                EntityId = Model.TheatreProduct.Id,
                            },
                            (activateResponse) => { });
                        }
                        // The inherited save runs after the reply, so it sees the entity returned
                        // by the server.
                        SaveCommand.Execute();
                    });
                }
                else // Model has not changed
                {
                    SaveCommand.Execute();
                }

                // This runs straight after dispatching, without waiting for the save reply above.
                // It only handles an already stored product; a new one is activated in the save
                // reply once it has its stored Id.
                if(!isNew && Model.TheatreProduct != null && !Model.TheatreProduct.IsActive)
                {
                    // The empty callback ignores the activation reply.
                    DataService.DispatchRequest<ActivateTheatreProductRequest, EmptyResponse>(new ActivateTheatreProductRequest()
                    {
                        EntityId = Model.TheatreProduct.Id,
                    },
                    (response) => { });
                }
            }
        }

        /// <summary>
        /// Requires a name with at least one non-whitespace character; "   " or null disables
        /// saving. Dereferences Model.TheatreProduct, so a product must be loaded.
        /// </summary>
        public override bool CanSave()
        {
            return !string.IsNullOrWhiteSpace(Model.TheatreProduct.Name);
        }

        private readonly ITheatreDataService _theatreDataService;

        #endregion

        #region Inherited View Lifetime Behaviours

        /// <summary>
        /// Adding is refused with InvalidOperationException; this view works only on an existing
        /// item passed in for editing.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Default model with an empty Id and quantity 1.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PatientProductDTO()
            {
                Id   = Guid.Empty,
                Quantity = 1,
            };
        }

        private readonly DelegateCommand _saveTheatreProductCommand;

        /// <summary>
        /// Builds the title from the product type when one is named. It then works on a clone of
        /// child, cast with as, rather than on child itself.
        /// </summary>
        protected override void OnNavigateToViewForEditing(PatientProductDTO child, Action callback)
        {
            Title = "Enter Item Details";
            if(!string.IsNullOrWhiteSpace(child.TheatreProduct.TheatreProductType.ProductType))
                Title += " for " + child.TheatreProduct.TheatreProductType.ProductType;

            Model = child.Clone() as PatientProductDTO;

            // When cost entry is enabled and the product has no cost, both values become 0.00.
            // This way the comparison in SaveTheatreProduct starts equal instead of null against
            // null. Otherwise the product's cost, possibly null, is copied to the line.
            if(IsEnableCost && Model.TheatreProduct.Cost == null)
            {
                // Ensure that the cost is not null
                Model.Cost = Model.TheatreProduct.Cost = 0.0M;
            }
            else
            {
                Model.Cost = Model.TheatreProduct.Cost;
            }

            // Any quantity on the incoming item is discarded: 0 when quantity entry is enabled, 1
            // when it is not, on both line and product.
            if (IsEnableQuantity)
            {
                Model.Quantity = Model.TheatreProduct.Quantity = 0;
            }else
            {
                Model.Quantity = Model.TheatreProduct.Quantity = 1;
            }

            InitTheatreSupplier();

            // Model has just been replaced, so save enablement is recomputed against the new name.
            _saveTheatreProductCommand.RaiseCanExecuteChanged();

            // Called once the supplier load is queued, not once it has finished.
            callback();
        }

        protected void InitTheatreSupplier()
        {
            // When the supplier list arrives, it is wrapped in an ObservableCollection before the
            // selection is set, so the chosen Id has a matching item to bind to. The extra
            // RaisePropertyChanged fires even when the setter saw no change. If the product has no
            // supplier, SupplierId keeps the clone's value.
            AddAsyncInitAction<IList<ForeignKeyItem>>(_theatreDataService.GetTheatreSupplierList, (list) =>
            {
                SupplierList = new ObservableCollection<ForeignKeyItem>(list);

                if (Model.TheatreProduct.SupplierId.HasValue)
                {
                    SupplierId = Model.TheatreProduct.SupplierId; RaisePropertyChanged(() => SupplierId);
                }
            }
            );
        }

        protected override void OnGoBack(bool canContinue)
        {
            base.OnGoBack(canContinue);
        }

        protected override void OnCancelButtonSelected()
        {
            base.OnCancelButtonSelected();
            // After the base cancel handling, null is published so subscribers to this event
            // receive no item.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientProductDTO>>().Publish(null);
        }

        #endregion
    }
}
