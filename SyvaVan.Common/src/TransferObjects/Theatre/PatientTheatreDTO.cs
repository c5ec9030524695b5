/*
 * Carries a theatre id with a comment and two flags: whether the comment is required and whether a
 * patient record should be created.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class PatientTheatreDTO : TransferObject
    {
        public string Comment { get; set; }
        public Guid TheatreId { get; set; }
        public bool IsCommentRequired { get; set; }
        public bool CreatePatientRecord { get; set; }
    }
}
