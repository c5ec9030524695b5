/*
 * Attaches free-text note to an item by id, with IsPack marking whether that item is a pack.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientItemNoteDTO : TransferObject
    {
        public Guid ItemId { get; set; }
        public string Note { get; set; }
        public bool IsPack { get; set; }
    }
}
