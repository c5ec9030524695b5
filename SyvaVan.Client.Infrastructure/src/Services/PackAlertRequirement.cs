namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// What IPackAlertService.GetPackAlerts checks: one pack (PackDetailId, answered through
    /// Callback) or several (PackDetailIds, answered through ListCallback with the packs an alert
    /// locked), in the area the packs were scanned in.
    /// </summary>
    public sealed class PackAlertRequirement
    {
        public Guid PackDetailId { get; set; }

        public List<Guid> PackDetailIds { get; set; }

        public ScannedAreaEnum ScannedArea { get; set; }

        /// <summary>
        /// Receives whether the pack may proceed and, when not, why.
        /// </summary>
        public Action<bool, string> Callback { get; set; }

        /// <summary>
        /// Receives whether every pack may proceed, why not, and the packs locked by an alert.
        /// </summary>
        public Action<bool, string, List<Guid>> ListCallback { get; set; }
    }
}
