using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ConsultantPreferencePreferredPackDTO : TransferObject
    {
        /// <summary>
        /// AlternativePacks starts empty. Pack is not created, so it is null until set.
        /// </summary>
        public ConsultantPreferencePreferredPackDTO()
        {
            this.AlternativePacks = new List<ConsultantPreferencePackDTO>();
        }

        public bool IsStandby { get; set; }
        public ConsultantPreferencePackDTO Pack { get; set; }
        public List<ConsultantPreferencePackDTO> AlternativePacks { get; set; }
        /// <summary>
        /// A public field, not a property, so code that reflects over properties only will not see
        /// it.
        /// </summary>
        public Guid ConsultantPreferenceId;
    }
}
