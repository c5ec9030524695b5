using System;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to be used as a search parameter in DespatchInvoiceHeaderDTO
    /// </summary>
    public sealed class DespatchInvoiceFilterDTO : FilterTransferObject
    {
        #region Public Properties

        /// <summary>
        /// Always true, so invoice searches are paged; the creation date bounds and the site are
        /// optional.
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        public DateTime? FromCreationDate { get; set; }

        public DateTime? ToCreationDate { get; set; }

        public string UniqueCode { get; set; }

        public Guid? SiteLocationId { get; set; }

        #endregion

    }
}
