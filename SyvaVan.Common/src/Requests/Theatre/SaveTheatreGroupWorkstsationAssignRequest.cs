/*
 * Custom request that pairs a theatre group id with a workstation id.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class SaveTheatreGroupWorkstsationAssignRequest : CustomRequest
    {
        /// <summary>
        /// Non-nullable Guid; if unset it arrives as Guid.Empty.
        /// </summary>
        public Guid TheatreGroupId {get; set; }
        /// <summary>
        /// Non-nullable Guid; if unset it arrives as Guid.Empty.
        /// </summary>
        public Guid WorkstationId {get; set; }
    }
}
