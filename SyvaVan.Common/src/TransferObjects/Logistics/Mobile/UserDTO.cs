/*
 * Describes a user for the mobile side: username, full name, roles, site location, unit acronym,
 * hospital as a ForeignKeyItem, and the scheduled route the user is currently on, if any. Roles
 * starts as an empty list.
 */
using System.Collections.Generic;
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class UserDTO : TransferObject
    {
        public UserDTO()
        {
            this.Roles = new List<RoleDTO>();
        }

        public string Username { get; set; }
        public string FullName { get; set; }
        public IList<RoleDTO> Roles { get; set; }
        public Guid SiteLocationId { get; set; }
        public string UnitAcronym { get; set; }
        public ForeignKeyItem Hospital { get; set; }
        public Guid? CurrentScheduledRouteId { get; set; }
    }
}
