/*
 * Adds the owning site and an optional rule on mixing program types to the base trolley.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public sealed class AutoclaveTrolleyFullDTO : AutoclaveTrolleyDTO
    {
        public Guid SiteLocationId { get; set; }
        public bool? AllowMixedProgramTypes { get; set; }
    }
}
