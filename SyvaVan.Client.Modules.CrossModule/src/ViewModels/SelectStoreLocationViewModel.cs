/*
 * Row model for one receive-stock record in the store-location picker, holding whether it is
 * primary, alternative or neither. Setting IsPrimary or IsAlternative keeps the two exclusive and
 * derives IsSelected, which has no setter of its own. A new primary gets a required quantity of 1,
 * and leaving primary or becoming an alternative sets it to 0. Because the setters change the
 * related fields directly, each one raises change notifications for all four flags together.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public class SelectStoreLocationViewModel : NotificationObject
    {
        private ReceiveStockHeaderDTO _receiveStock;
        private bool _isSelected;
        private bool _isPrimary;
        private bool _isAlternative;
        private int _requiredQuantity;

        [Import]
        protected IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Every row starts unselected, with neither flag set and a quantity of 0.
        /// </summary>
        public SelectStoreLocationViewModel(ReceiveStockHeaderDTO dto)
        {
            _receiveStock = dto;
            _isSelected = false;
            _isAlternative = false;
            _isPrimary = false;
            _requiredQuantity = 0;
        }
        #region Properties


        public ReceiveStockHeaderDTO ReceiveStock
        {
            get
            {
                return _receiveStock;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
        }

        /// <summary>
        /// The quantity is only shown for primary rows, which are the only rows whose quantity is
        /// issued.
        /// </summary>
        public bool IsQuantityVisible
        {
            get
            {
                return IsPrimary;
            }
        }
        #endregion

        public bool IsPrimary
        {
            get
            {
                return _isPrimary;
            }
            set
            {
                if (_isPrimary != value)
                {
                    _isPrimary = value;
                    // Becoming primary clears the alternative flag through its field, so that
                    // setter's side effects do not run. Any earlier quantity is replaced by 1, and
                    // callers that want another value set it afterwards.
                    if (_isPrimary)
                    {
                        _isSelected = true;
                        _isAlternative = false;
                        this.RequiredQuantity = 1;
                    }
                    else
                    {
                        // Turning primary off deselects the row and zeroes its quantity; the
                        // alternative flag is already false at this point because the two are kept
                        // exclusive.
                        _isSelected = false;
                        this.RequiredQuantity = 0;
                    }

                    // All four notifications are raised because the other fields were changed
                    // directly, not through their setters.
                    this.RaisePropertyChanged(() => this.IsSelected);
                    this.RaisePropertyChanged(() => this.IsPrimary);
                    this.RaisePropertyChanged(() => this.IsAlternative);
                    this.RaisePropertyChanged(() => this.IsQuantityVisible);
                }
            }
        }

        public bool IsAlternative
        {
            get
            {
                return _isAlternative;
            }
            set
            {
                if (_isAlternative != value)
                {
                    _isAlternative = value;
                    // An alternative row is selected but has a quantity of 0, and primary is
                    // cleared through its field without resetting the quantity again.
                    if (_isAlternative)
                    {
                        _isSelected = true;
                        _isPrimary = false;
                        this.RequiredQuantity = 0;
                    }
                    else
                    {
                        // Turning alternative off deselects the row but leaves its quantity
                        // unchanged.
                        _isSelected = false;
                    }

                    this.RaisePropertyChanged(() => this.IsSelected);
                    this.RaisePropertyChanged(() => this.IsPrimary);
                    this.RaisePropertyChanged(() => this.IsAlternative);
                    this.RaisePropertyChanged(() => this.IsQuantityVisible);

                }
            }
        }

        public int RequiredQuantity
        {
            get
            {
                return _requiredQuantity;
            }
            set
            {
                // Notifies only on a real change, so setting the same quantity again raises
                // nothing.
                if (_requiredQuantity != value)
                {
                    _requiredQuantity = value;
                    this.RaisePropertyChanged(() => this.RequiredQuantity);
                }
            }
        }
   }
}
