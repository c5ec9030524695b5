/*
 * Bundles a pack's identity and non-conformance reason and reference with its media. Images come
 * as entries that carry file bytes, and documents as entries without bytes.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class NonConformanceMediaFilesDTO : TransferObject
    {
        // When returned by NonConformanceMediaLogic
        public string PackDescription { get; set; }

        public string PackUniqueCode { get; set; }

        public string PackUserCode { get; set; }

        public string PackGIAI { get; set; }

        /// <summary>
        /// Lot number as a plain int.
        /// </summary>
        public int LotNumber { get; set; }

        public string NonConformanceReasonDescription { get; set; }

        public string NCReferenceCode { get; set; }

        /// <summary>
        /// Images use NonConformanceMediaWithStreamDTO and so carry FileStream bytes. DocumentList
        /// uses the base type, which has no byte content.
        /// </summary>
        public List<NonConformanceMediaWithStreamDTO> ImageList { get; set; }

        public List<NonConformanceMediaDTO> DocumentList { get; set; }
    }
}
