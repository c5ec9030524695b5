/*
 * Links a procedure extra to a procedure with a default flag, in two forms. One form is flat; the
 * other also lists child links, but as flat items, so the tree is at most two levels deep.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class ProcedureProcedureExtraWithChildenDTO : TransferObject
    {
        public string ProcedureExtraDescription { get; set; }

        public Guid ProcedureExtraId { get; set; }

        public Guid ProcedureId { get; set; }

        public Boolean IsDefault { get; set; }

        /// <summary>
        /// Not initialised, and its items use the flat type, which has no children list of its own.
        /// </summary>
        public List<ProcedureProcedureExtraDTO> ChildrenProcedureExtras { get; set; }
    }

    public sealed class ProcedureProcedureExtraDTO : TransferObject
    {
        public string ProcedureExtraDescription { get; set; }

        public Guid ProcedureExtraId { get; set; }

        public Guid ProcedureId { get; set; }

        public Boolean IsDefault { get; set; }
    }
}
