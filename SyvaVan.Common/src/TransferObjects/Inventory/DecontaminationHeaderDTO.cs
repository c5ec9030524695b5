/*
 * Holds the summary fields of a decontamination record, and is the base class that
 * DecontaminationDTO builds on.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class DecontaminationHeaderDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }
        public string UniqueCode { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public string OperatorName { get; set; }
        public string SendToName { get; set; }
        public string SendToAddress { get; set; }
        /// <summary>
        /// Site as a ForeignKeyItem; DecontaminationDTO also carries a separate SiteLocationId
        /// Guid.
        /// </summary>
        public ForeignKeyItem SiteLocation { get; set; }
        public bool IsAdhoc { get; set; }
    }

}
