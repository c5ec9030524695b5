/*
 * Filter criteria for despatch store locations: a description and whether inactive ones are
 * included.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class DespatchStoreLocationFilterDTO : FilterTransferObject
    {
        #region [+Overrides]

        /// <summary>
        /// Returns true for every instance, so this filter always reports that paging is required.
        /// </summary>
        public override Boolean IsPagingRequired { get { return true; } }

        #endregion

        #region [+Properties]

        public Boolean IncludeInactive { get; set; }
        public String Description { get; set; }

        #endregion
    }
}
