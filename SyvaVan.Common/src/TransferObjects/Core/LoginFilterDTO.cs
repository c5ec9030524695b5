using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class LoginFilterDTO
    /// </summary>
    /// <remarks>
    /// Class LoginFilterDTO.cs contains IncludeInactive, Name, IncludeProtectedType, IsLocked type
    /// and (LoginFilterDTO), 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.FilterTransferObject" />
    public sealed class LoginFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether [include inactive].
        /// </summary>
        /// <value><c>true</c> if [include inactive]; otherwise, <c>false</c>.</value>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether [include protected type].
        /// </summary>
        /// <value><c>true</c> if [include protected type]; otherwise, <c>false</c>.</value>
        public bool IncludeProtectedType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
        public bool IsLocked { get; set; }
    }
}
