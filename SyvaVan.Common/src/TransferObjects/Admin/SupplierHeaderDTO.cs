namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries Supplier details.
    /// </summary>
    public sealed class SupplierHeaderDTO : SupplierDTO {
        /// <summary>
        /// This is the reason for deactivating the Supplier (if there is any).
        /// </summary>
        /// <seealso cref="string"/>
        public string TheatreDeactivationReason { get; set; }
        /// <summary>
        /// This is the flag to see whether the supplier has been used elsewhere in the database.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool SupplierInUse { get; set; }
    }
}
