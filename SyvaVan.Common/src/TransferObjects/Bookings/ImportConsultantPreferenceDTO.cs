/*
 * A batch of parsed preference import rows, with a flag for appending to existing data.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class ImportConsultantPreferenceDTO : TransferObject
    {
        public IList<ImportConsultantPreferenceLineDTO> Data { get; set; }

        public bool AppendToExisting { get; set; }
    }
}
