/*
 * Base shape for a consultant preference, tying a procedure, consultant and hospital together with
 * a variant string; the full and header forms derive from it.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceDTO : VersionedObject
    {
        public ProcedureHeaderDTO Procedure { get; set; }

        public ConsultantHeaderDTO Consultant { get; set; }

        public ForeignKeyItem Hospital { get; set; }

        public String Variant { get; set; }
    }
}
