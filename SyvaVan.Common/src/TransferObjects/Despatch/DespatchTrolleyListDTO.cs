/*
 * Lists a trolley with its description, display name and site location, on top of the
 * ActivatableObject base.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class DespatchTrolleyListDTO : ActivatableObject
    {
        #region [+Properties: Standard Stock]
        public String Description { get; set; }
        public String DisplayName { get; set; }
        public Guid SiteLocationId { get; set; }
        #endregion
    }
}
