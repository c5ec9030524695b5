/*
 * Holds an item's optional id, its description, type and codes, and an optional match type. It has
 * no base class, so it carries none of TransferObject's members.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class ValidatePatientIdDTO
    {
        public Guid? Id { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public PatientIdMatchTypeEnum? MatchType { get; set; }
    }
}
