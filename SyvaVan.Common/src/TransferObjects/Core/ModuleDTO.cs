/*
 * Describes a module by active flag, enum reference code, description, list order and message
 * text, with no behaviour of its own.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class ModuleDTO : TransferObject
    {
        #region Properties

        public bool IsActive { get; set; }

        public ModuleEnum ReferenceCode { get; set; }

        public string Description { get; set; }

        public int ListOrder { get; set; }

        public string ModuleMessage { get; set; }
        #endregion
    }
}
