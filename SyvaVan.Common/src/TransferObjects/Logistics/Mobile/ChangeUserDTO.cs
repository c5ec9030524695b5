/*
 * Records a change of user on a route and vehicle, with the original and new user names and the
 * change time as text.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ChangeUserDTO : TransferObject
    {
        public string OriginalUser { get; set; }
        public string NewUser { get; set; }
        public Guid RouteId { get; set; }
        public Guid VehicleId { get; set; }
        public string ChangeTime { get; set; }
    }
}
