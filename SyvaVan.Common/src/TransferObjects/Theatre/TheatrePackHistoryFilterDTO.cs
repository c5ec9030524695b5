/*
 * Picks out one pack's history by pack id, lot number and sign-off date.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatrePackHistoryFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Fixed at false for this filter, overriding the base value.
        /// </summary>
        public override bool IsPagingRequired => false;

        public Guid PackId { get; set; }

        public int LotNumber { get; set; }

        public DateTime SignOffDate { get; set; }
    }
}
