using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class LoginDTO
    /// </summary>
    /// <remarks>
    /// Class LoginDTO.cs contains Username, FullName, DeactivationDate, DeactivationReason, AutoclaveAreaMode, WashAreaMode,
    /// SupervisorOverride type
    /// and (None), 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.VersionedObject" />
    public abstract class LoginDTO : VersionedObject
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
        /// Gets or sets the autoclave area mode.
        /// </summary>
        /// <value>The autoclave area mode.</value>
        public AutoclaveAreaModeEnum? AutoclaveAreaMode { get; set; }
        /// <summary>
        /// Gets or sets the wash area mode.
        /// </summary>
        /// <value>The wash area mode.</value>
        public WashAreaModeEnum? WashAreaMode { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [supervisor override].
        /// </summary>
        /// <value><c>true</c> if [supervisor override]; otherwise, <c>false</c>.</value>
        public bool SupervisorOverride { get; set; }
    }
}
