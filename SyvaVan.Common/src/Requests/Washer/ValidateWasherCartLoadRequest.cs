/*
 * Custom request pairing a washer id with the pack detail ids to check against it; the list is
 * null unless set.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class ValidateWasherCartLoadRequest : CustomRequest
    {
        public Guid WasherId { get; set; }
        public IList<Guid> PackDetailIds { get; set; }
    }
}
