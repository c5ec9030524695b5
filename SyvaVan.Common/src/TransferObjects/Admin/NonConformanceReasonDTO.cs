namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries nonconformance reason details.
    /// This DTO encapsulates nonconformance reason information.
    /// </summary>
    public abstract class NonConformanceReasonDTO : VersionedObject {
        /// <summary>
        /// This is the description of the nonconformance reason.
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }
        /// <summary>
        /// This is the unique code used to generate search terms.
        /// </summary>
        /// <seealso cref="string"/>
        public string UniqueCode { get; set; }
    }
}
