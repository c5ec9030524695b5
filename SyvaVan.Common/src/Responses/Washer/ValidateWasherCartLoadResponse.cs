/*
 * Returns the pack detail ids that failed washer cart load validation.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ValidateWasherCartLoadResponse : CustomResponse
    {
        public IList<Guid> InvalidPackDetailIds { get; set; }
    }
}
