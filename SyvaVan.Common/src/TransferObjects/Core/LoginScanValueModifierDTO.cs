/*
 * Holds the prefix, the suffix and the auto-enter flag for login scan values; the class has no
 * logic.
 */
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// DTO object for LoginScanValueModifierDTO
    /// </summary>
    public class LoginScanValueModifierDTO : TransferObject
    {
        #region Public Properties
        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public bool IsAutoEnter { get; set; }

        #endregion
    }
}
