/*
 * Transfer point saves: a full save with location and user ids, and an update carrying
 * TransferPointsUpdateDTO.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Admin;
using System;

namespace SyvaVan.Common.Requests.Admin
{
    
    public sealed class SaveTransferPointRequest : SaveEntityRequest<TransferPointFullDTO>
    {
        /// <summary>
        /// Guid.Empty when unset; the System using supplies Guid.
        /// </summary>
        public Guid LocationId { get; set; }
        public Guid UpdateUserId { get; set; }
        
    }
    
    public sealed class UpdateTransferPointRequest : SaveEntityRequest<TransferPointsUpdateDTO>
    {

    }
}
