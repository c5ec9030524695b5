/*
 * Edits the quantity of one stock sub-component and reports the saved result to other listeners.
 * Editing begins in OnNavigateToViewForEditing, which takes the passed DTO as the model. OnSaved
 * keeps the saved entity until OnGoBack publishes it through a SubComponentChangedEvent and clears
 * it. If OnSaved has not run since the last go-back, the published payload is null.
 */
namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using Infrastructure.Events;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism.Regions;
    using Common.Responses;
    using Common.TransferObjects.Inventory;

    [Export(typeof (IEditSubComponentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class EditSubComponentViewModel : AddEditChildViewModel<StockFullDTO>, IEditSubComponentViewModel
    {
        #region Fields

        /// <summary>
        /// Quantity recorded when editing starts; it is assigned only in
        /// OnNavigateToViewForEditing.
        /// </summary>
        private int _originalQuantity;

        private StockFullDTO _subComponent;

        #endregion

        #region Constructors and Destructors

        [ImportingConstructor]
        public EditSubComponentViewModel()
        {
        }

        #endregion

        #region Public Properties

        public string Description
        {
            get
            {
                return Model.Description;
            }
        }

        public int Quantity
        {
            get
            {
                // A model with no quantity shows as 0.
                return Model.Quantity.GetValueOrDefault();
            }
            set
            {
                // The nullable-to-int comparison treats null as different from every value, so
                // setting 0 on a null quantity still stores 0 and raises the change.
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        #endregion

        #region Methods

        protected override void CreateDefaultModel()
        {
            // A new sub-component starts with an empty id and a quantity of 1.
            Model = new StockFullDTO
                        {
                            Id = Guid.Empty,
                            Quantity = 1
                        };
        }

        protected override void OnNavigateToViewForEditing(StockFullDTO child, Action callback)
        {
            Model = child;
            Title = "Enter Quantity";
            _originalQuantity = Model.Quantity.GetValueOrDefault();

            callback();
        }

        protected override void OnSaved(StockFullDTO entity)
        {
            _subComponent = entity;

            base.OnSaved(entity);
        }

        /// <summary>
        /// The event is published before the field is cleared and the base navigation runs, so
        /// listeners get the entity saved during this edit.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            EventAggregator.GetEvent<SubComponentChangedEvent>().Publish(_subComponent);
            _subComponent = null;
            base.OnGoBack(canContinue);
        }

        #endregion
    }
}
