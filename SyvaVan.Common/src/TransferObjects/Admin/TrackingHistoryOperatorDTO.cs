using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// Operator entry in tracking history. Being an ActivatableObject, it carries the base active
    /// flag alongside the name and status.
    /// </summary>
    public sealed class TrackingHistoryOperatorDTO : ActivatableObject {

        /// <summary>
        /// This is name of the operator.
        /// </summary>
        /// <seealso cref="string"/>
        public string FullName { get; set; }
        /// <summary>
        /// This is the operator status.
        /// </summary>
        /// <seealso cref="TrackedEntityStatusEnum"/>
        public TrackedEntityStatusEnum Status { get; set; }
        
    }
}
