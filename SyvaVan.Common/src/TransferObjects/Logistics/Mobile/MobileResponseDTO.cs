/*
 * Reply to the mobile side with an optional Id, a code, an offline flag and the update time as
 * text; it has no TransferObject base.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class MobileResponseDTO
    {
        public Guid? Id { get; set; }
        public string Code { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
