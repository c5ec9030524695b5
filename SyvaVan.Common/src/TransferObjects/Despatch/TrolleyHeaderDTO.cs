/*
 * A display row for a trolley list that adds names, status text, emptiness flags and the latest
 * despatch and return-to-SSD points with their dates.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class TrolleyHeaderDTO : TrolleyDTO
    {
        /// <summary>
        /// This property has no setter, so every instance reports the same fixed text.
        /// </summary>
        public string Type => "TROLLEY";

        #region Public Properties

        public string OwnerSiteName { get; set; }
        
        public string CurrentSiteShortCode { get; set; }

        public string TransferPoint { get; set; }

        public string DeactivationReason { get; set; }

        public string StatusDesc { get; set; }

        public bool IsEmptyByPackCount { get; set; }

        public bool HasNvalneNixableOnly { get; set; }

        public string LastDespatchTransferPoint { get; set; }
        public DateTime? LastDespatchDate { get; set; }

        public string LastReturnToSSDTransferPoint { get; set; }
        
        public DateTime? LastReturnToSSDDate { get; set; }
        #endregion
    }
}
