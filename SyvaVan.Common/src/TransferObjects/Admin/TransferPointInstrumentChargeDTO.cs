using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using Newtonsoft.Json;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries TransferPointInstrumentCharge information.
    /// This DTO encapsulates TransferPointInstrumentCharge information.
    /// </summary>
    public sealed class TransferPointInstrumentChargeDTO : VersionedObject {

        /// <summary>
        /// This is the product identifier.
        /// </summary>        
        /// <seealso cref="Guid"/>
        public Guid PackItemTypeId { get; set; }
        /// <summary>
        /// This is the product identifier.
        /// </summary>        
        /// <seealso cref="Guid"/>
        public Guid? InstrumentPackItemTypeId { get; set; }
        /// <summary>
        /// This is the lower case count.
        /// </summary>
        /// <seealso cref="int"/>
        public int From { get; set; }
        /// <summary>
        /// This is the upper case count.
        /// </summary>
        /// <seealso cref="int?"/>
        public Nullable<int> To { get; set; }
        /// <summary>
        /// This is the base charge.
        /// </summary>
        /// <seealso cref="float"/>
        public float BaseCharge { get; set; }
        /// <summary>
        /// This is the base instrument charge.
        /// </summary>
        /// <seealso cref="float"/>
        public float InstrumentCharge { get; set; }
        /// <summary>
        /// This is the base component charge.
        /// </summary>
        /// <seealso cref="float"/>
        public float ComponentCharge { get; set; }
        /// <summary>
        /// This t PackItemType Name
        /// </summary>
        /// <seealso cref="string"/>
        public string ItemTypeName { get; set; }
        /// <summary>
        /// This is Pack Item Type Cost Band Description
        /// </summary>
        /// <seealso cref="string"/>
        public string BandDescription { get; set; }
        /// <summary>
        /// Action status indicates what action needed to be taken over the list of transfer point instrument charges in single save/update operation.
        /// </summary>
        /// <seealso cref="string"/>
        public string ActionStatus { get; set; }
        /// <summary>
        /// This is the action type.
        /// </summary>
        /// <seealso cref="ActionTypeEnum"/>
        public Nullable<ActionTypeEnum> Action { get; set; }
    }
}
