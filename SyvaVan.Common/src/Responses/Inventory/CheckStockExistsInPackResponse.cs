/*
 * Extends BooleanResponse with a list of Guids in PackEntityList and an int named maximumStock.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System;
    using System.Collections.Generic;

    public sealed class CheckStockExistsInPackResponse : BooleanResponse
    {
        public IList<Guid> PackEntityList { get; set; }

        public int maximumStock { get; set; }
    }
}
