/*
 * Describes a saved set of report filter values, kept as a file name and a file data string and
 * tagged with the ReportFilterNameEnum of the report it belongs to.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportFilterParameterDTO : VersionedObject
    {
        public string CreationOperatorName { get; set; }
        public string LastUpdateOperatorName { get; set; }
        public DateTime CreationDate { get; set; }
        public ReportFilterNameEnum ReportFilterName { get; set; }
        public string FileName { get; set; }
        public string FileData { get; set; }

        /// <summary>
        /// Builds a new ForeignKeyItem on each call from the inherited Id and IsActive, passing
        /// FileName between them.
        /// </summary>
        public ForeignKeyItem ToForeignKeyItem()
        {
            return new ForeignKeyItem(Id, FileName, IsActive);
        }
    }
}
