using System;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This class encapsulates all look up information.
    /// </summary>
    public sealed class LookupFullDTO : LookupDTO {
        /// <summary>
        /// This is the base type identifier.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Guid? BaseTypeId { get; set; }

        /// <summary>
        /// Copies the LookupDTO fields into a header. BaseTypeId is not copied. Any field added to
        /// LookupDTO is lost from the header unless it is added here too.
        /// </summary>
        public LookupHeaderDTO ToLookupHeader() {
            // Built fresh each call, so setting properties on the header leaves this object
            // unchanged.
            return new LookupHeaderDTO {
                Id = this.Id,
                Description = Description,
                LookupType = LookupType,
                SortOrder = SortOrder,
                IsDefault = IsDefault,
                IsProtected = IsProtected,
                Name = Name,
                IsActive = IsActive,
                LastUpdateDate = LastUpdateDate
            };
        }
    }
}
