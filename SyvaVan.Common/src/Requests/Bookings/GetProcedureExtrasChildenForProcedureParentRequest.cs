/*
 * List request adding a ProcedureExtraParentId Guid; when unset it holds Guid.Empty, not null.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using System;

    public sealed class GetProcedureExtrasChildenForProcedureParentRequest : GetEntityListRequest
    {
        #region Properties

        public Guid ProcedureExtraParentId { get; set; }

        #endregion
    }
}
