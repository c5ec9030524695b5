using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries RepairServiceLocation information.
    /// </summary>
    public abstract class RepairServiceLocationDTO : VersionedObject {
        /// <summary>
        /// This is the short code of the RepairServiceLocation.
        /// </summary>
        /// <seealso cref="string"/>
        public string ShortCode { get; set; }
        /// <summary>
        /// This is the description of the RepairServiceLocation.
        /// </summary>
        /// <seealso cref="string"/>
        public string Name { get; set; }
        /// <summary>
        /// This is the RepairServiceLocation contact information.
        /// </summary>
        /// <seealso cref="ContactFullDTO"/>
        public ContactFullDTO Contact { get; set; }
    }
}
