using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries Supplier information.
    /// </summary>
    public abstract class SupplierDTO : VersionedObject {
        /// <summary>
        /// This is the short code of the Supplier.
        /// </summary>
        /// <seealso cref="string"/>
        public string ShortCode { get; set; }
        /// <summary>
        /// This is the description of the Supplier.
        /// </summary>
        /// <seealso cref="string"/>
        public string Name { get; set; }
        /// <summary>
        /// This is the Supplier contact information.
        /// </summary>
        /// <seealso cref="ContactFullDTO"/>
        public ContactFullDTO Contact { get; set; }
        /// <summary>
        /// This is the Supplier lead time.
        /// </summary>
        /// <seealso cref="int"/>
        public int LeadTime { get; set; }
        /// <summary>
        /// This is the Supplier visible theatre flag.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool VisibleInTheatre { get; set; }

        /// <summary>
        /// Builds a reference using Name, not ShortCode, as its display text.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem() {
            return new ForeignKeyItem(Id, Name, IsActive);
        }
    }
}
