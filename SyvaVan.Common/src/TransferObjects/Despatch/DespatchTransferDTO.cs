/*
 * A versioned despatch transfer that holds the destination transfer point by id and name, the
 * requestor, site text and the tracked packs being moved.
 */
using System;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Transfer Table
    /// </summary>
    public sealed class DespatchTransferDTO : VersionedObject
    {
        #region Public Properties

        public Guid DespatchTransferPointId { get; set; }

        public string DespatchTransferPointName { get; set; }

        public string Requestor { get; set; }

        /// <summary>
        /// The class never creates this list; it is null until assigned.
        /// </summary>
        public List<PackTrackingDTO> TransferPackTracking { get; set; }

        public string SiteName { get; set; }

        public string SiteAddress { get; set; }

        #endregion
    }

}
