using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Defines the ViewModel for ActiveWasherCartPack
    /// </summary>
    public class ActiveWasherCartPackViewModel : NotificationObject
    {
        private readonly ActiveWasherCartDTO _washerCart;
        private readonly ActiveMachinePackDTO _pack;

        /// <summary>
        /// Initializes a new instance of the ActiveWasherCartPackViewModel class.
        /// </summary>
        /// <param name="washerCart">The washer cart</param>
        /// <param name="pack">The pack</param>
        public ActiveWasherCartPackViewModel(ActiveWasherCartDTO washerCart, ActiveMachinePackDTO pack)
        {
            _washerCart = washerCart;
            _pack = pack;
        }

        /// <summary>
        /// Gets the model
        /// </summary>
        public ActiveMachinePackDTO Model
        {
            get { return _pack; }
        }

        /// <summary>
        /// Gets the barcode of the pack
        /// </summary>
        public string Barcode
        {
            get { return _pack.UniqueCode; }
        }

        /// <summary>
        /// Gets the usercode of the pack
        /// </summary>
        public string UserCode
        {
            get { return _pack.UserCode; }
        }

        /// <summary>
        /// Gets the description of the pack
        /// </summary>
        public string Description
        {
            get { return _pack.Description; }
        }

        /// <summary>
        /// Gets the quantity of the pack
        /// </summary>
        public int Quantity
        {
            get { return _pack.Quantity; }
        }

        /// <summary>
        /// Gets the date the pack was loaded into the washer cart
        /// </summary>
        public string DateLoaded
        {
            // A pack with no load time shows an empty string rather than a default date. Both the
            // date and the time use the current culture's short formats.
            get { return _pack.DateTimeLoaded.HasValue ? _pack.DateTimeLoaded.Value.ToShortDateString() : string.Empty; }
        }

        /// <summary>
        /// Gets the time the pack was loaded into the washer cart
        /// </summary>
        public string TimeLoaded
        {
            get { return _pack.DateTimeLoaded.HasValue ? _pack.DateTimeLoaded.Value.ToShortTimeString() : string.Empty; }
        }

        /// <summary>
        /// Gets the name of the operator who loaded the pack
        /// </summary>
        public string Operator
        {
            get { return _pack.LastOperator; }
        }

        /// <summary>
        /// Checks for equality for this and another ActiveWasherCartPackViewModel
        /// </summary>
        /// <param name="obj">The object to check for equality</param>
        /// <returns>True if the object is equal to this object</returns>
        public override bool Equals(object obj)
        {
            var activeAutoclavesPack = obj as ActiveWasherCartPackViewModel;
            // Equality and the hash come only from the pack DTO, so two rows for the same pack
            // count as equal even if their carts differ. This relies on the DTO's own Equals.
            return activeAutoclavesPack != null && _pack.Equals(activeAutoclavesPack._pack);
        }

        /// <summary>
        /// Gets the hashcode of the ActiveWasherCartPackViewModel
        /// </summary>
        /// <returns>The hashcode</returns>
        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }
    }
}
