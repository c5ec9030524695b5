/*
 * Gathers the packs pending return at one transfer point. It also holds the point's id and name,
 * the workstation id and the kind of transfer process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferReturnDTO : TransferObject
    {
        public Guid TransferPointId { get; set; }
        public string TransferPointName { get; set; }
        public Guid WorkstationId { get; set; }
        public TransferProcessTypeEnum TransferProcessType { get; set; }
        public List<TransferReturnPackDTO> TransferPendingPacks { get; set; }
    }
}
