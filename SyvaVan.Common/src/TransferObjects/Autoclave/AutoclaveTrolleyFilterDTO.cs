/*
 * Query criteria for trolleys by site, name and whether inactive ones are included.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class AutoclaveTrolleyFilterDTO : FilterTransferObject
    {
        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }
        public String Name { get; set; }
        /// <summary>
        /// Holds several statuses at once, unlike the single-status flags in other filters.
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusList { get; set; }    
    }
}
