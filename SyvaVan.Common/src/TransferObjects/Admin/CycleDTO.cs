using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries cycle information.
    /// This DTO encapsulates cycle information.
    /// </summary>
    public class CycleDTO : TransferObject {

        /// <summary>
        /// This is the cycle number.
        /// </summary>
        /// <seealso cref="int"/>
        public int CycleNo { get; set; }
        /// <summary>
        /// This is the id of the load.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid LoadId { get; set; }
    }
}
