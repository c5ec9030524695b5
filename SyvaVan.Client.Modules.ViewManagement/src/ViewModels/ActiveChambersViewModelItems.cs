/*
 * Wraps a washer chamber DTO and an active pack DTO as bindable rows for the active chambers
 * screen. Each row also holds the washer it belongs to, for values that come from the washer
 * rather than the row. Equality and hash codes pass straight through to the wrapped DTOs.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public class ActiveChamberViewModel : NotificationObject
    {
        private readonly WasherChamberDTO _chamber;
        private readonly ActiveWasherDTO _washer;

        /// <summary>
        /// The washer supplies UnloadToWashArea, which decides the permission needed to cancel or
        /// fail this chamber.
        /// </summary>
        public ActiveChamberViewModel(WasherChamberDTO chamber, ActiveWasherDTO washer)
        {
            _chamber = chamber;
            _washer = washer;
        }

        public WasherChamberDTO Model
        {
            get { return _chamber; }
        }

        public String WasherName
        {
            get { return _chamber.WasherName; }
        }

        public Int32 ChamberNumber
        {
            // Returns the display number, while the stored ChamberNumber stays on Model for
            // requests.
            get { return _chamber.DisplayChamberNumber; }
        }

        public String Type
        {
            get { return _chamber.Type.ToString(); }
        }

        public Int32 NumberOfItems
        {
            get { return _chamber.QuantityCount; }
        }

        public String CartName
        {
            get { return _chamber.CartName; }
        }

        public String CartCode
        {
            get { return _chamber.CartCode; }
        }

        public Boolean UnloadToWashArea
        {
            get { return _washer.UnloadToWashArea; }
        }

        #region Overrides
        public override bool Equals(object obj)
        {
            var vm = obj as ActiveChamberViewModel;
            // The cast to Object forces a reference null check, so a null or a different type
            // returns false.
            if ((Object)vm == null)
                return false;

            // Two rows are equal when their wrapped chamber DTOs are equal, whichever washer each
            // row holds.
            return _chamber.Equals(vm._chamber);
        }

        public override int GetHashCode()
        {
            // Model returns _chamber, so this hash agrees with Equals.
            return Model.GetHashCode();
        }
        #endregion
    }

    public class ActiveChambersPackViewModel : NotificationObject
    {
        private readonly ActiveMachinePackDTO _pack;
        private readonly ActiveWasherDTO _washer;

        /// <summary>
        /// The washer is needed only for its ChamberNumberDisplayOffset.
        /// </summary>
        public ActiveChambersPackViewModel(ActiveMachinePackDTO pack, ActiveWasherDTO washer)
        {
            _pack = pack;
            _washer = washer;
        }

        public ActiveMachinePackDTO Model
        {
            get { return _pack; }
        }

        public Int32? ChamberNumber
        {
            get
            {
                var num = _pack.ChamberNumber;
                var offset = _washer.ChamberNumberDisplayOffset;

                // Subtracting the washer's offset turns the stored number into the one shown; for
                // example, stored 12 with offset 10 shows 2.
                return num - offset;
            }
        }

        public String Code
        {
            get { return _pack.UniqueCode; }
        }

        public String UserCode
        {
            get { return _pack.UserCode; }
        }

        public String GIAI
        {
            get { return _pack.GIAI; }
        }

        public String Description
        {
            get { return _pack.Description; }
        }

        public Int32 Quantity
        {
            get { return _pack.Quantity; }
        }

        public String DateLoaded
        {
            get
            {
                // A pack with no load time shows an empty cell; otherwise the date is formatted by
                // the current culture's short date pattern.
                return _pack.DateTimeLoaded.HasValue
                           ? _pack.DateTimeLoaded.Value.ToShortDateString()
                           : String.Empty;
            }
        }

        public String TimeLoaded
        {
            get
            {
                // Uses the same empty-string rule as DateLoaded, formatted with the culture's
                // short time pattern.
                return _pack.DateTimeLoaded.HasValue
                           ? _pack.DateTimeLoaded.Value.ToShortTimeString()
                           : String.Empty;
            }
        }

        public String Operator
        {
            get { return _pack.LastOperator; }
        }

        #region Overrides
        public override bool Equals(object obj)
        {
            var vm = obj as ActiveChambersPackViewModel;
            if ((Object)vm == null)
                return false;

            // Equality follows the wrapped pack DTO, matching GetHashCode below.
            return _pack.Equals(vm._pack);
        }

        public override int GetHashCode()
        {
            return _pack.GetHashCode();
        }
        #endregion
    }
}
