using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class PermissionDTO
    /// </summary>
    /// <remarks>
    /// Class PermissionDTO.cs contains ReferenceCode, Description, MinimumSkillLevel type
    /// and (PermissionDTO), 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public class PermissionDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the reference code.
        /// </summary>
        /// <value>The reference code.</value>
        public PermissionEnum ReferenceCode { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the minimum skill level.
        /// </summary>
        /// <value>The minimum skill level.</value>
        public long MinimumSkillLevel { get; set; }
    }
}
