/*
 * Names a role and holds its permission strings. Permissions starts as an empty list rather than
 * null.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class RoleDTO : TransferObject
    {
        public RoleDTO()
        {
            this.Permissions = new List<string>();
        }

        public string Name { get; set; }
        public IList<string> Permissions { get; set; }
    }
}
