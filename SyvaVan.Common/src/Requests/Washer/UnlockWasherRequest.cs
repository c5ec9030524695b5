/*
 * Custom request naming the washer to unlock by its id.
 */
using System;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class UnlockWasherRequest : CustomRequest
    {
        public Guid WasherId { get; set; }
    }
}
