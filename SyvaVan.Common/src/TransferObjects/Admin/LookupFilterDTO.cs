using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries some filter parameters for the look up object.
    /// This DTO encapsulates look up filter.
    /// </summary>
    public sealed class LookupFilterDTO : FilterTransferObject {
        /// <summary>
        /// This indicates if inactive lookupss should be included.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeInactive { get; set; }
        /// <summary>
        /// Description filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }
        /// <summary>
        /// This is the lookup type.
        /// </summary>
        /// <seealso cref="LookupTypeEnum"/>
        public LookupTypeEnum Type { get; set; }
    }
}
