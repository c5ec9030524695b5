/*
 * Groups several consultant preference ids with a list of pack edits and a list of procedure extra
 * edits; each edit carries its own request type.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferenceMultiEditDTO : TransferObject
    {
        public IList<Guid> ConsultantPreferenceIds { get; set; }

        public IList<ConsultantPreferencePackEditDTO> Packs { get; set; }

        public IList<ConsultantPreferenceProcedureExtraEditDTO> ProcedureExtras { get; set; }
    }
}
