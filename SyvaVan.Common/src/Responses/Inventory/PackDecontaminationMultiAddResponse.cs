/*
 * Returns a List of Guid values in DecontaminationIds on a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System;
    using System.Collections.Generic;

    public sealed class PackDecontaminationMultiAddResponse : CustomResponse
    {
        public List<Guid> DecontaminationIds { get; set; }
    }
}
