/*
 * Links a module and a site location, both coded foreign-key items, with a maximum count of
 * concurrent operators.
 */
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class ModuleLicenceDTO : ActivatableObject
    {
        #region Properties

        public ForeignKeyItemWithCode Module { get; set; }

        public ForeignKeyItemWithCode SiteLocation { get; set; }

        public int MaxConcurrentOperators { get; set; }

        #endregion
    }
}
