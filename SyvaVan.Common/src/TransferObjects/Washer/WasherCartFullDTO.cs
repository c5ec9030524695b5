/*
 * Full washer cart record used for editing. It adds the owning site, load validation settings with
 * their rating and site lists, and optional matching and mixed-program rules.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using System.Collections.Generic;
    using TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects;

    public sealed class WasherCartFullDTO : WasherCartDTO
    {
        public Guid SiteLocationId { get; set; }

        public bool EnableAdditionalLoadValidation { get; set; }

        public List<LookupHeaderDTO> PackRatingValidations { get; set; }

        public List<ForeignKeyItem> SiteValidations { get; set; }

        /// <summary>
        /// The nullable flag allows "not set" to be kept apart from an explicit yes or no.
        /// </summary>
        public bool? AllowMatchingItems { get; set; }

        public bool? AllowMixedProgramTypes { get; set; }
    }
}
