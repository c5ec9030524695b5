using SyvaVan.Common.TransferObjects.Inventory;
using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a nonconformance note contact
    /// </summary>
    public sealed class SaveNonConformanceNoteContactRequest : SaveEntityRequest<NonConformanceNoteContactDTO> 
    {
        /// <summary>
        /// Is there a record in the database already
        /// </summary>
        public Boolean IsEditExistingContact { get; set; }
    }
}
