namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries consultant details.
    /// This DTO encapsulates consultants who provided a procedure.
    /// </summary>
    public abstract class ConsultantDTO : VersionedObject {
        /// <summary>
        /// This is the consultant reference number.
        /// </summary>
        /// <seealso cref="string"/>
        public string Reference { get; set; }
        /// <summary>
        /// This is the consultant first name.
        /// </summary>
        /// <seealso cref="string"/>
        public string FirstName { get; set; }
        /// <summary>
        /// This is the consultant last name.
        /// </summary>
        /// <seealso cref="string"/>
        public string LastName { get; set; }
    }
}
