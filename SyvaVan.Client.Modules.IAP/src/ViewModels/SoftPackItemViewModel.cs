/*
 * Holds one soft pack line item as bindable state: stock and linen identity, codes and
 * description, quantity, linen cycle counts, batch and supplier data, and a sort position. Every
 * property follows one pattern: the getter returns a private field, and the setter writes it and
 * raises PropertyChanged through the inherited Prism helper only when the new value differs. No
 * rules link the values; quantity, cycles and batch fields are stored exactly as assigned.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Deriving from NotificationObject supplies RaisePropertyChanged, which every setter here
    /// calls so bound views refresh.
    /// </summary>
    public sealed class SoftPackItemViewModel : NotificationObject
    {
        #region Fields

        /// <summary>
        /// StockId is nullable, so an item can have no stock record; the other identifiers are
        /// plain Guids that default to Guid.Empty.
        /// </summary>
        private Guid? _stockId;
        private int _quantity;
        private int _linenCycle;
        private int _maxCycles;

        private string _batchNumber;
        private DateTime? _expiryDate;
        private string _uniqueCode;
        private string _userCode;
        private string _description;
        private string _supplier;
        private Guid _batchSupplierId;
        private Guid _batchId;
        private Guid _linenId;
        private bool _batchRequired;
        private int _sortOrder;

        #endregion
        #region Constructor
        /// <summary>
        /// Sets nothing: until assigned, strings and nullables are null, numbers are 0, Guids are
        /// Guid.Empty and BatchRequired is false.
        /// </summary>
        public SoftPackItemViewModel()
        {
        }
        #endregion

        #region Properties
        public Guid? StockId
        {
            get { return _stockId; }
            set
            {
                // The lifted != treats null and null as equal, so setting null again raises
                // nothing, while going from null to a Guid or back raises one event.
                if (_stockId != value)
                {
                    _stockId = value;
                    // The lambda form takes the property name from the expression, so the event
                    // name follows a rename of the property.
                    RaisePropertyChanged(() => StockId);
                }
            }
        }
        public string UniqueCode
        {
            get { return _uniqueCode; }
            set
            {
                // String != compares content ordinally, so an equal string from another instance
                // raises nothing, but a change only in letter case does raise.
                if (_uniqueCode != value)
                {
                    _uniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }
        public string UserCode
        {
            get { return _userCode; }
            set
            {
                if (_userCode != value)
                {
                    _userCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// No range check: 0, negative values and any other int are stored and announced as given.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        public int LinenCycle
        {
            get { return _linenCycle; }
            set
            {
                if (_linenCycle != value)
                {
                    _linenCycle = value;
                    RaisePropertyChanged(() => LinenCycle);
                }
            }
        }
        /// <summary>
        /// MaxCycles is not compared with LinenCycle; a LinenCycle of 12 with MaxCycles 10 is
        /// stored without complaint.
        /// </summary>
        public int MaxCycles
        {
            get { return _maxCycles; }
            set
            {
                if (_maxCycles != value)
                {
                    _maxCycles = value;
                    RaisePropertyChanged(() => MaxCycles);
                }
            }
        }
        public Guid LinenId
        {
            get
            {
                return _linenId;
            }
            set
            {
                if (_linenId != value)
                {
                    _linenId = value;
                    RaisePropertyChanged(() => LinenId);
                }
            }
        }
        public string BatchNumber
        {
            get
            {
                return _batchNumber;
            }
            set
            {
                if (_batchNumber != value)
                {
                    _batchNumber = value;
                    RaisePropertyChanged(() => BatchNumber);
                }
            }
        }
        public string Supplier
        {
            get
            {
                return _supplier;
            }
            set
            {
                if (_supplier != value)
                {
                    _supplier = value;
                    RaisePropertyChanged(() => Supplier);
                }
            }
        }
        public DateTime? ExpiryDate
        {
            get
            {
                return _expiryDate;
            }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different
                // DateTimeKind counts as unchanged and raises nothing.
                if (_expiryDate != value)
                {
                    _expiryDate = value;
                    RaisePropertyChanged(() => ExpiryDate);
                }
            }
        }

        public Guid BatchSupplierId
        {
            get
            {
                return _batchSupplierId;
            }
            set
            {
                if (_batchSupplierId != value)
                {
                    _batchSupplierId = value;
                    RaisePropertyChanged(() => BatchSupplierId);
                }
            }
        }
        public Guid BatchId
        {
            get
            {
                return _batchId;
            }
            set
            {
                if (_batchId != value)
                {
                    _batchId = value;
                    RaisePropertyChanged(() => BatchId);
                }
            }
        }

        /// <summary>
        /// A plain flag; setting it neither clears nor demands BatchNumber, BatchId or ExpiryDate.
        /// </summary>
        public bool BatchRequired
        {
            get
            {
                return _batchRequired;
            }
            set
            {
                if (_batchRequired != value)
                {
                    _batchRequired = value;
                    RaisePropertyChanged(() => BatchRequired);
                }
            }
        }
        /// <summary>
        /// Nothing in this class sorts by this value; it is only stored and announced.
        /// </summary>
        public int SortOrder 
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    RaisePropertyChanged(() => SortOrder);
                }
            }
        }
        #endregion Properties
    }
}
