using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Describes one function by its FunctionEnum code, with an availability flag, display text and
    /// an unlock key string.
    /// </summary>
    public sealed class FunctionDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Indicates whether the function is available or not.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the function's enumerated reference code.
        /// </summary>
        public FunctionEnum ReferenceCode { get; set; }

        /// <summary>
        /// The function's descriptive text.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The function's unlock key.
        /// </summary>
        public string UnlockKey { get; set; }

        #endregion
    }
}
