/*
 * Describes one requested change to a preferred or alternative pack, with the pack's details, a
 * standby flag and nested alternative pack edits of the same type. ProcessDescription turns the
 * request type into a short label.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferencePackEditDTO : TransferObject
    {
        public ConsultantPreferenceRequestTypeEnum Process { get; set; }

        public string Code { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string TrayType { get; set; }

        public string Speciality { get; set; }

        public Guid PackId { get; set; }

        public bool IsStandby { get; set; }

        public string DefaultTransferPoint { get; set; }

        /// <summary>
        /// Not initialised, so null unless assigned; entries can nest further because the type
        /// repeats.
        /// </summary>
        public List<ConsultantPreferencePackEditDTO> AlternativePacks { get; set; }

        public string ProcessDescription
        {
            get
            {
                // AddPreferred gives "Add (Standby)" when IsStandby is true and "Add" otherwise,
                // both removals give "Remove", and any value without a case, such as the procedure
                // extra request types, gives "Not Defined".
                switch (Process)
                {
                    case ConsultantPreferenceRequestTypeEnum.AddPreferred:
                        return IsStandby ? "Add (Standby)" : "Add";
                    case ConsultantPreferenceRequestTypeEnum.RemovePreferred:
                    case ConsultantPreferenceRequestTypeEnum.RemoveAlternative:
                        return "Remove";
                    case ConsultantPreferenceRequestTypeEnum.EditPreferred:
                        return "Edit";
                    // IsStandby is not read here, so an alternative with the flag set still reads
                    // "Add".
                    case ConsultantPreferenceRequestTypeEnum.AddAlternative:
                        return "Add";
                    default:
                        return "Not Defined";
                }
            }
        }
    }
}
