/*
 * Sealed list request that adds one area location id.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStoreLocationsByAreaLocationRequest : GetEntityListRequest { 
        /// <summary>
        /// A non-nullable Guid, so if unset it arrives as Guid.Empty rather than null.
        /// </summary>
        public Guid AreaLocationId { get; set; } 
    }
}
