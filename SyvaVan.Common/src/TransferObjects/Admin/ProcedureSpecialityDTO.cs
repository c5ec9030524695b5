namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries procedure speciality details.
    /// This DTO encapsulates procedure speciality information.
    /// </summary>
    public class ProcedureSpecialityDTO : TransferObject {
        /// <summary>
        /// This is the procedure speciality name.
        /// </summary>
        /// <seealso cref="string"/>
        public string Name { get; set; }
    }
}
