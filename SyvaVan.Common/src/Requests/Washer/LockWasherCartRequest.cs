/*
 * Custom request naming a washer cart by id, with a flag for whether it is loaded into a washer.
 */
using System;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class LockWasherCartRequest : CustomRequest
    {
        public Guid WasherCartId { get; set; }
        public bool IsLoadedIntoWasher { get; set; }
    }
}
