/*
 * Records the packs returned from theatre on one trolley, with an offline flag and the update time
 * as text.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class TheatreReturnDTO
    {
        public string TrolleyCode { get; set; }
        public List<TheatreReturnPackDTO> Packs { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
