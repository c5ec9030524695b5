namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries a transfer point workstation location details.
    /// This DTO encapsulates transfer point workstation location information.
    /// </summary>
    public sealed class TransferPointWorkstationDTO : TransferObject {
        /// <summary>
        /// This is the location details.
        /// </summary>
        /// <seealso cref="string"/>
        public string Location { get; set; }
        /// <summary>
        /// This flag indicates whether the workstation location is a return location.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsReturnLocation { get; set; }
        /// <summary>
        /// This flag indicates whether the workstation location is a received location.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsReceiveLocation { get; set; }
    }
}
