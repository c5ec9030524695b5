/*
 * Filters theatre products by an optional product type id and a description, on an
 * ActivateFilterObject base.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreProductFilterDTO : ActivateFilterObject
    {
        public Guid? ProductType { get; set; }
        public string Description { get; set; }
    }
}
