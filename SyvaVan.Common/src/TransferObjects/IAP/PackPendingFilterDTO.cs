/*
 * Filter narrowed optionally by site location. A null value leaves the location unset.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class PackPendingFilterDTO : FilterTransferObject
    {
        public Guid? SiteLocationId { get; set; }
    }
}
