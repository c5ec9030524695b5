/*
 * One history entry for a patient item: the item, the action taken, a comment, the operator, when
 * it happened, and optional transfer source and target ids.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public class PatientItemHistoryDTO : TransferObject
    {
        public PatientItemDTO PatientItem { get; set; }
        public string Action { get; set; }
        public string Comment { get; set; }
        public string Operator { get; set; }
        public DateTime CreationDate { get; set; }
        public Guid? TransferredFrom { get; set; }
        public Guid? TransferredTo { get; set; }
    }
}
