using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries some filter parameters for the Supplier object.
    /// This DTO encapsulates Supplier filter information.
    /// </summary>
    public sealed class SupplierFilterDTO : FilterTransferObject {

        /// <summary>
        /// Always true, so supplier searches are always paged.
        /// </summary>
        public override bool IsPagingRequired {
            get {
                return true;
            }
        }

        /// <summary>
        /// This indicates if inactive objects should be included.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IncludeInactive { get; set; }
        
        /// <summary>
        /// This is the Supplier detail name filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string Name { get; set; }
        
        /// <summary>
        /// This is the Supplier visible in theatre filter.
        /// </summary>
        /// <seealso cref="Nullable<bool>"/>
        public Nullable<bool> VisibleInTheatre { get; set; }

        /// <summary>
        /// This is the Supplier lead time filter.
        /// </summary>
        /// <seealso cref="Nullable<int>"/>
        public Nullable<int> LeadTime { get; set; }

        /// <summary>
        /// This is the Supplier short code filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ShortCode { get; set; }
        
        /// <summary>
        /// This is the Supplier contact name filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactName { get; set; }
        
        /// <summary>
        /// This is the Supplier contact address filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactAddress { get; set; }
        
        /// <summary>
        /// This is the Supplier contact number filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactNumber { get; set; }
        
        /// <summary>
        /// This is the Supplier contact email filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactEmail { get; set; }
        
        /// <summary>
        /// This is the Supplier contact website filter.
        /// </summary>
        /// <seealso cref="string"/>
        public string ContactWebSite { get; set; }

        /// <summary>
        /// This indicates whether to include any suppliers that are inactive due to theatre.
        /// </summary>
        public Nullable<bool> IncludeTheatreInactive { get; set; }
    }
}
