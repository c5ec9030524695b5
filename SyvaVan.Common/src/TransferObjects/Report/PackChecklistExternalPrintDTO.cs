using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Description of PackChecklistExternalPrintDTO.
    /// </summary>
    public class PackChecklistExternalPrintDTO
    {

        /// <summary>Pack Checklist Id</summary>
        public Guid Id { get; set; }


        /// <summary>Pack Checklist document</summary>
        public Byte[] Document { get; set; }

        /// <summary>Has Document</summary>
        public bool HasDocument { get; set; }


        /// <summary>Pack Code</summary>
        public string Code { get; set; }


        /// <summary>Pack description</summary>
        public string Description { get; set; }


        /// <summary>Save document to specified file name</summary>
        public string SaveFileName { get; set; }

        /// <summary>Delete old file</summary>
        public bool IsDeleteOldFile { get; set; }

        /// <summary>Remaining copies to print after print document has completed</summary>
        public int RemainingToPrint { get; set; }

        /// <summary>Print Error Flag</summary>
        public bool IsError { get; set; }

        /// <summary>Error messages</summary>
        public string Message { get; set; }
    }
}
