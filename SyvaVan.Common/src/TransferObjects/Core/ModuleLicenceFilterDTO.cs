/*
 * Filters module licences by an optional site location and by whether inactive modules are
 * included.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Core
{
    public class ModuleLicenceFilterDTO : FilterTransferObject
    {
        #region Properties

        public Guid? SiteLocationId { get; set; }

        public bool IncludeInactiveModules { get; set; }
        #endregion
    }
}
