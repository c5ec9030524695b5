/*
 * Custom request naming the washer to lock by its id.
 */
using System;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class LockWasherRequest : CustomRequest
    {
        public Guid WasherId { get; set; }
    }
}
