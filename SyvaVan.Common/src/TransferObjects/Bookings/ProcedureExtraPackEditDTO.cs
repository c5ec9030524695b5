/*
 * Describes one pack change in a multi-edit, holding the pack's identifying details, an optional
 * nested list of alternative packs, and a read-only label derived from Process.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ProcedureExtraPackEditDTO : TransferObject
    {
        public ConsultantPreferenceRequestTypeEnum Process { get; set; }
        public string Code { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string TrayType { get; set; }
        public string Speciality { get; set; }
        public Guid PackId { get; set; }
        public string DefaultTransferPoint { get; set; }
        /// <summary>
        /// Uses the same type, so each alternative can hold its own alternatives; it is null unless
        /// assigned.
        /// </summary>
        public List<ProcedureExtraPackEditDTO> AlternativePacks { get; set; }

        public string ProcessDescription
        {
            get
            {
                // Any Process value without a case below keeps this fallback label.
                string processDescription = "Not Defined";
                switch (this.Process)
                {
                    // Preferred and alternative variants share a label, so AddPreferred and
                    // AddAlternative both yield "Add".
                    case ConsultantPreferenceRequestTypeEnum.AddPreferred:
                    case ConsultantPreferenceRequestTypeEnum.AddAlternative:
                        processDescription = "Add";
                        break;
                    // Only EditPreferred maps to "Edit" in this switch.
                    case ConsultantPreferenceRequestTypeEnum.EditPreferred:
                        processDescription = "Edit";
                        break;
                    case ConsultantPreferenceRequestTypeEnum.RemovePreferred:
                    case ConsultantPreferenceRequestTypeEnum.RemoveAlternative:
                            processDescription = "Remove";
                            break;
                }
                return processDescription;
            }
        }
    }
}
