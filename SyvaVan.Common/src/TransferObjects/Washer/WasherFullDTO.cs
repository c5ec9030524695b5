/*
 * The full washer record on top of WasherDTO. It adds the site location, cycle reset details with
 * the original number, and cart and program options. It also holds a washer type enum beside the
 * base type id, external machine data, and validation lists for pack ratings and sites.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class WasherFullDTO : WasherDTO
    {
		public Guid SiteLocationId { get; set; }
        public bool IsCycleNumberReset { get; set; }
        public int OriginalCycleNumber { get; set; }
        public bool AllowMultipleCartLoad { get; set; }
        public bool SelectProgramType { get; set; }
        public bool CycleImageRequired { get; set; }
        
        // Used internally
        public string SaveProcess { get; set; }
        public LookupNameEnum WasherType { get; set; }

        // Used for Hygiena / SSD integration
        public string ExternalMachineReference { get; set; }
        public bool HasExternalValidationFailed { get; set; }

        public List<LookupHeaderDTO> PackRatingValidations { get; set; }
        public List<ForeignKeyItem> SiteValidations { get; set; }
        /// <summary>
        /// Nullable, so it has three states: allowed, not allowed, or unset.
        /// </summary>
        public bool? AllowMatchingItems { get; set; }
        public bool EnableAdditionalLoadValidation { get; set; }
    }
}
