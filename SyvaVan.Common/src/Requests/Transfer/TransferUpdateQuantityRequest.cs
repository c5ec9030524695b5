/*
 * Custom request pairing one entity id with an integer quantity.
 */
using System;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class TransferUpdateQuantityRequest : CustomRequest
    {
        public Guid EntityId { get; set; }
        public int Quantity { get; set; }
    }
}
