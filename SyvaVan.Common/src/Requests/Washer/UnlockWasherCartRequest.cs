/*
 * Custom request naming the washer cart to unlock by its id.
 */
using System;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class UnlockWasherCartRequest : CustomRequest
    {
        public Guid WasherCartId { get; set; }
    }
}
