/*
 * Base for theatre user DTOs: a name, a unique code and a permission level. The permission level
 * is kept as a string, not an enum.
 */
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public class TheatreUserDTO : VersionedObject
    {
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public string PermissionLevel { get; set; }
    }
}
