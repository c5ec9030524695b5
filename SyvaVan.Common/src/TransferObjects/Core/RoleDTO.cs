using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class RoleDTO
    /// </summary>
    /// <remarks>
    /// Class RoleDTO.cs contains Description type 
    /// and (RoleDTO)
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public class RoleDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
    }
}
