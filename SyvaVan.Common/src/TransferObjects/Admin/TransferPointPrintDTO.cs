namespace SyvaVan.Common.TransferObjects.Admin {

    /// <summary>
    /// This is a data transfer object that carries information specific to printouts for the selected transfer point.
    /// This DTO encapsulates information specific to printouts for the selected transfer point
    /// </summary>
    public sealed class TransferPointPrintDTO : TransferObject {

        /// <summary>
        /// This is the number of invoice copies.
        /// </summary>
        /// <seealso cref="int"/>
        public int NoOfInvoices { get; set; }

        /// <summary>
        /// This is the number of statement copies.
        /// </summary>
        /// <seealso cref="int"/>
        public int NoOfStatements { get; set; }

        /// <summary>
        /// This is the number of delivery notes.
        /// </summary>
        /// <seealso cref="int"/>
        public int NoOfDeliveryNotes { get; set; }

        /// <summary>
        /// This is the number of transfer notes.
        /// </summary>
        /// <seealso cref="int"/>
        public int NoOfTransferNotes { get; set; }
        /// <summary>
        /// This is the number of trolley notes.
        /// </summary>
        /// <seealso cref="int"/>
        public int NoOfTrolleyNotes { get; set; }
    }
}
