using Agatha.Common;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class ModuleFilterDTO : FilterTransferObject
    {
        #region Constructors

        /// <summary>
        /// Empty constructor; IncludeInactive stays false, so only active modules are requested by
        /// default.
        /// </summary>
        public ModuleFilterDTO()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether all records should be included or just
        /// only those that are active.
        /// </summary>
        public bool IncludeInactive { get; set; }
        #endregion
    }
}
