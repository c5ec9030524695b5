namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is an abstract data transfer object that carries procedure details.
    /// This DTO encapsulates procedure information.
    /// </summary>
    public abstract class ProcedureDTO : VersionedObject {
        /// <summary>
        /// This is procedure code.
        /// </summary>
        /// <seealso cref="string"/>
        public string Code { get; set; }
        /// <summary>
        /// This is the procedure description.
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }
    }
}
