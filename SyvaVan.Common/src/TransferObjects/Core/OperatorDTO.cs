using System;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class OperatorDTO
    /// </summary>
    /// <remarks>
    /// Class OperatorDTO.cs contains Username, FullName, SkillLevel, DeactivationDate type
    /// and (OperatorDTO), 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public class OperatorDTO : VersionedObject
    {
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the skill level.
        /// </summary>
        /// <value>The skill level.</value>
        public long SkillLevel { get; set; }

        /// <summary>
        /// Gets or sets the deactivation date.
        /// </summary>
        /// <value>The deactivation date.</value>
        public DateTime? DeactivationDate { get; set; }

        /// <summary>
        /// Gets or sets the deactivation reason.
        /// </summary>
        /// <value>The deactivation reason.</value>
        public string DeactivationReason { get; set; }

        /// <summary>
        /// Gets or sets the packer reference.
        /// </summary>
        /// <value>The packer reference.</value>
        public string PackerRef { get; set; }

        /// <summary>
        /// Gets or sets the last scanned site.
        /// </summary>
        /// <value>The last scanned site.</value>
        public ForeignKeyItem LastScannedSite { get; set; }

        /// <summary>
        /// Gets or sets the theatre username.
        /// </summary>
        /// <value>The theatre username.</value>
        public string TheatreUsername { get; set; }

        /// <summary>
        /// Gets or sets the theatre operator identifier.
        /// </summary>
        /// <value>The theatre operator identifier.</value>
        public Guid? TheatreOperatorId { get; set; }
    }
}
