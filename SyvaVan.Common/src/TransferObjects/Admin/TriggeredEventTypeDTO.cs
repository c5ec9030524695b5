using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries a triggered event type details.
    /// This DTO encapsulates triggered event information.
    /// </summary>
    public sealed class TriggeredEventTypeDTO : VersionedObject {
        /// <summary>
        /// This is the triggered event type.
        /// </summary>
        /// <seealso cref="TriggeredEventTypeEnum"/>
        public TriggeredEventTypeEnum EventType { get; set; }
        /// <summary>
        /// This is the description of the triggered event type.
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }
        /// <summary>
        /// This indicates if this triggered event type is to be restricted by 
        /// site location.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool RestrictBySiteLocation { get; set; }
        /// <summary>
        /// This indicates if this triggered event type is to be restricted by 
        /// transfer point.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool RestrictByTransferPoint { get; set; }
    }
}
