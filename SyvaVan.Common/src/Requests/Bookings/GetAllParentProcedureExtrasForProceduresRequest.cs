/*
 * List request carrying a ProcedureIds list of Guids, which is null until assigned rather than
 * empty.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;
    using System.Collections.Generic;

    public sealed class GetAllParentProcedureExtrasForProceduresRequest : GetEntityListRequest
    {
        #region Properties

        public List<Guid> ProcedureIds { get; set; }

        #endregion
    }
}
