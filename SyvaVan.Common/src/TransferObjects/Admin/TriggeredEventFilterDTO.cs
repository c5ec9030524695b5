using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries triggered event filter details.
    /// This DTO encapsulates triggered event filter information.
    /// </summary>
    public sealed class TriggeredEventFilterDTO : FilterTransferObject {
        /// <summary>
        /// Always true, so triggered event lists are always paged.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }
        /// <summary>
        /// When false, inactive events are left out.
        /// </summary>
        public bool IncludeInactive { get; set; }
        /// <summary>
        /// A null value here means no filtering on this field.
        /// </summary>
        public Guid? EventTypeId { get; set; }
        public Guid? ContactId { get; set; }
        
    }
}
