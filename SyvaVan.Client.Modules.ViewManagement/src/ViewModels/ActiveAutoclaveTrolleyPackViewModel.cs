namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using Microsoft.Practices.Prism.ViewModel;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Defines an <see cref="ActiveAutoclaveTrolleyPackViewModel"/> object.
    /// </summary>
    public class ActiveAutoclaveTrolleyPackViewModel: NotificationObject
    {
         /// <summary>
         /// The trolley reference is kept but no member here reads it.
         /// </summary>
         private readonly ActiveAutoclaveTrolleyDTO _autoclaveTrolley;
         private readonly ActiveMachinePackDTO _pack;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveAutoclaveTrolleyPackViewModel"/> class.
        /// </summary>
        /// <param name="autoclaveTrolley">The autoclaveTrolley.</param>
        /// <param name="pack">The pack.</param>
        public ActiveAutoclaveTrolleyPackViewModel(ActiveAutoclaveTrolleyDTO autoclaveTrolley, ActiveMachinePackDTO pack)
        {
            _autoclaveTrolley = autoclaveTrolley;
            _pack = pack;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        public ActiveMachinePackDTO Model
        {
            get { return _pack; }
        }

        /// <summary>
        /// Gets the barcode.
        /// </summary>
        public string Barcode
        {
            // The barcode shown is the pack's UniqueCode.
            get { return _pack.UniqueCode; }
        }

        /// <summary>
        /// Gets the user code.
        /// </summary>
        public string UserCode
        {
            get { return _pack.UserCode; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get { return _pack.Description; }
        }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        public int Quantity
        {
            get { return _pack.Quantity; }
        }

        /// <summary>
        /// Gets the date loaded.
        /// </summary>
        public string DateLoaded
        {
            get
            {
                // A pack with no load time shows empty date and time cells instead of a default
                // date.
                if (_pack.DateTimeLoaded.HasValue)
                {
                    // ToShortDateString and ToShortTimeString follow the current culture, so the
                    // text format depends on the machine's regional settings.
                    return _pack.DateTimeLoaded.Value.ToShortDateString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the time loaded.
        /// </summary>
        public string TimeLoaded
        {
            get
            {
                if (_pack.DateTimeLoaded.HasValue)
                {
                    return _pack.DateTimeLoaded.Value.ToShortTimeString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the operator.
        /// </summary>
        public string Operator
        {
            get { return _pack.LastOperator; }
        }

        /// <summary>
        /// Two rows are equal when they wrap equal packs. The trolley is ignored, so the same pack
        /// on different trolleys compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ActiveAutoclaveTrolleyPackViewModel model = obj as ActiveAutoclaveTrolleyPackViewModel;
            return (model != null && _pack.Equals(model._pack));
        }

        /// <summary>
        /// The hash code follows the pack so it stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }
    }
}
