using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Defines class OperatorFilterDTO
    /// </summary>
    /// <remarks>
    /// Class OperatorFilterDTO.cs contains IncludeInactive, Name type
    /// and (OperatorFilterDTO), 
    /// </remarks>
    /// <seealso cref="SyvaVan.Common.TransferObjects.FilterTransferObject" />
    public sealed class OperatorFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Gets or sets a value indicating whether [include inactive].
        /// </summary>
        /// <value>
        /// <c>true</c> if [include inactive]; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
    }
}
