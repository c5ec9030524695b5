using System;
using System.Linq;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries the transfer point details.
    /// This DTO encapsulates transfer point information.
    /// </summary>
    public abstract class TransferPointDTO : VersionedObject {
        /// <summary>
        /// This is the transfer point location details.
        /// </summary>
        /// <seealso cref="string"/>
        public string Location { get; set; }
        /// <summary>
        /// This is the global location number of the transfer point.
        /// </summary>
        /// <seealso cref="string"/>
        public string GlobalLocationNumber { get; set; }
        /// <summary>
        /// This is the transfer point phone number.
        /// </summary>
        /// <seealso cref="string"/>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// This flag indicates whether transfer (for the despatch process) is enabled.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool TransferEnabled { get; set; }
        /// <summary>
        /// This is the cost centre description.
        /// </summary>
        /// <seealso cref="string"/>
        public string CostCentre { get; set; }
        /// <summary>
        /// This is the user code prefix. It makes the username code unique.
        /// </summary>
        /// <seealso cref="string"/>
        public string UserCodePrefix { get; set; }
        /// <summary>
        /// This is the texture delivery (transport) charge incurred when sending packs or transferring from one site to another.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        
        public float? DeliveryCharge { get; set; }
        /// <summary>
        /// This is the texture extra charge incurred when sending packs or transferring from one site to another. It is an optional charge.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? ExtraCharge { get; set; }
        /// <summary>
        /// This is the texture low volume order charge that can be permanent.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? PermPriorityCharge { get; set; }
        /// <summary>
        /// This is the texture low volume order charge that can be temporary.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? TempPriorityCharge { get; set; }
        /// <summary>
        /// This is the percentage low volume order charge that can be permanent.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? PermPriorityChargePercent { get; set; }
        /// <summary>
        /// This is the percentage low volume order charge that can be temporary.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? TempPriorityChargePercent { get; set; }
        /// <summary>
        /// This is a multiplier that alters the SMV accordingly for packs sent to the transfer point.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? SMVMod { get; set; }
        /// <summary>
        /// This is a multiplier that alters the cost accordingly for packs sent to the transfer point.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? CostMod { get; set; }
        /// <summary>
        /// This is the unit of charge per minute for every pack.
        /// </summary>
        /// <seealso cref="Nullable<float>"/>
        public float? CostPerMin { get; set; }
        /// <summary>
        /// This flag indicates whether the stock SMV is to be included in the (despatch) label.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeStockSMV { get; set; }
        /// <summary>
        /// This flag indicates whether the SMV of the tray containing the stock is to be included in the (despatch) label.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeTraySMV { get; set; }
        /// <summary>
        /// This flag indicates whether the stock cost is to be included in the (despatch) label.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeStockCost { get; set; }
        /// <summary>
        /// This flag indicates whether the cost of the tray containing the stock is to be included in the (despatch) label.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeTrayCost { get; set; }
        /// <summary>
        /// This flag indicates whether VAT should be included.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool AddVat { get; set; }
        /// <summary>
        /// This flag indicates whether SLA is enabled.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsSLA { get; set; }
        /// <summary>
        /// Charge by tray quantity flag 
        /// </summary>
        /// <seealso cref="bool"/>
        public bool? IncludeTrayQuantityCharge { get; set; }
        /// <summary>
        /// This is tray charge for lower quantity of pack type 
        /// </summary>
        /// <seealso cref="float"/>
        public float? InstrumentQuantityCharge { get; set; }
        /// <summary>
        /// This is tray charge for higher quantity of pack type 
        /// </summary>
        /// <seealso cref="float"/>
        public float? InstrumentQuantityHigherCharge { get; set; }
        /// <summary>
        /// This is component charge for lower quantity of pack type 
        /// </summary>
        /// <seealso cref="float"/>
        public float? ComponentQuantityCharge { get; set; }
        /// <summary>
        /// This is component charge for higher quantity of pack type 
        /// </summary>
        /// <seealso cref="float"/>
        public float? ComponentQuantityHigherCharge { get; set; }
        /// <summary>
        /// This is quantity threshold to trigger higher quantity charge for tray and component based on pack type / component
        /// </summary>
        /// <seealso cref="int"/>
        public int? PackQuantityHigherChargeTrigger { get; set; }

        /// <summary>
        /// This is the foreground colour code.
        /// </summary>
        public string ColourCodeForeground { get; set; }
        /// <summary>
        /// This is the background colour code.
        /// </summary>
        public string ColourCodeBackground { get; set; }
        /// <summary>
        /// Builds a reference using Location as its display text. Charges and flags are not
        /// carried. A null Location gives null display text.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem() {
            return new ForeignKeyItem(Id, Location, IsActive);
        }
    }
}
