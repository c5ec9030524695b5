using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries look up information.
    /// </summary>
    public class LookupDTO : VersionedObject {
        /// <summary>
        /// This is the look up type.
        /// </summary>        
        /// <seealso cref="LookupTypeEnum"/>
        public LookupTypeEnum LookupType { get; set; }
        ///<sumary>
        /// This is the look up description.
        ///</summary>
        /// <seealso cref="string"/>
        public string Description { get; set; }
        /// <summary>
        /// This is the look up sort. This is used to sort the look up when it is displayed.
        /// </summary>        
        /// <seealso cref="long"/>
        public long SortOrder { get; set; }
        /// <summary>
        /// This flag indicates if the look up is default.
        /// </summary>        
        /// <seealso cref="bool"/>
        public bool IsDefault { get; set; }
        /// <summary>
        /// This flag indicates if the look up is protected.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsProtected { get; set; }
        /// <summary>
        /// This is the unique nam of the look up. It is not required during edit operation either.
        /// </summary>
        public Nullable<LookupNameEnum> Name { get; set; }

        /// <summary>
        /// Builds a reference using Description as its display text.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem() {
            return new ForeignKeyItem(Id, Description, IsActive);
        }
    }
}
