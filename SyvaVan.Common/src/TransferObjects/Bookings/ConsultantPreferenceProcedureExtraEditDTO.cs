/*
 * Describes one requested add, remove or edit of a procedure extra, with description, supplier, an
 * optional default flag and optional parent details. ProcessDescription turns the request type
 * into a label.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceProcedureExtraEditDTO : TransferObject
    {
        public ConsultantPreferenceRequestTypeEnum Process { get; set; }

        public string Description { get; set; }

        public string Supplier { get; set; }

        /// <summary>
        /// Nullable, so null is a third state beside true and false.
        /// </summary>
        public bool? IsDefault { get; set; }

        public bool HasProcedureExtraChildren { get; set; }

        public Guid? ProcedureExtraParentId { get; set; }

        public string ProcedureExtraParentDescription { get; set; }

        public string ProcessDescription
        {
            get
            {
                // Only the three procedure extra request types get labels; the pack request types
                // fall through to "Not Defined".
                switch (this.Process)
                {
                    case ConsultantPreferenceRequestTypeEnum.AddProcedureExtra:
                        return "Add";
                    case ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra:
                        return "Remove";
                    case ConsultantPreferenceRequestTypeEnum.EditProcedureExtra:
                        return "Edit";
                    default:
                        return "Not Defined";
                }
            }
        }
    }
}
