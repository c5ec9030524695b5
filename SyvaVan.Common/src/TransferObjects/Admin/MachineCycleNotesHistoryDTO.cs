using System;
using SyvaVan.Common.Enums;
namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries information for machine cycle notes.
    /// </summary>
    public sealed class MachineCycleNotesHistoryDTO : TransferObject {
        /// <summary>
        /// Tracking id.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid TrackingId { get; set; }
        /// <summary>
        /// Cycle id.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid CycleId { get; set; }
        /// <summary>
        /// Note id
        /// </summary>
        /// <seealso cref="Guid?"/>
        public Guid? NoteId { get; set; }
        /// <summary>
        /// Note description.
        /// </summary>
        /// <seealso cref="string"/>
        public string NoteDescription { get; set; }
        /// <summary>
        /// Cycle number.
        /// </summary>
        /// <seealso cref="int"/>
        public int CycleNumber { get; set; }
        /// <summary>
        /// Entry date.
        /// </summary>
        /// <seealso cref="DateTime"/>
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// Operator name.
        /// </summary>
        /// <seealso cref="string"/>
        public string Operator { get; set; }
        /// <summary>
        /// Tracking status.
        /// </summary>
        /// <seealso cref="TrackedEntityStatusEnum"/>
        public TrackedEntityStatusEnum Status { get; set; }
        /// <summary>
        /// Outcome.
        /// </summary>
        /// <seealso cref="string"/>
        public string Outcome { get; set; }
        /// <summary>
        /// Status type.
        /// </summary>
        /// <seealso cref="string"/>
        public string StatusType { get; set; }
        /// <summary>
        /// Additional note id.
        /// </summary>
        /// <seealso cref="Nullable<Guid>"/>
        public Guid? AdditionalNoteId { get; set; }
        /// <summary>
        /// Additional note description.
        /// </summary>
        /// <seealso cref="string"/>
        public string AdditionalNoteDescription { get; set; }
        /// <summary>
        /// Note is one time.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsOneTimeNote { get; set; }
        /// <summary>
        /// Pack Quantity.
        /// </summary>
        /// <seealso cref="Nullable<int>"/>
        public Nullable<int> PackQuantity { get; set; }
        /// <summary>
        /// Additional tracking id.
        /// </summary>
        /// <seealso cref="Guid"/>
        public Guid AdditionalTrackingHistoryId { get; set; }
        /// <summary>
        /// Note was edited.
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsNoteEdit { get; set; }
        /// <summary>
        /// Is there a printout file saved for the Cycle Machine
        /// </summary>
        /// <seealso cref="bool"/>
        public bool HasPrintoutFile { get; set; }

        /// <summary>
        /// Comment belonging to the Printout File
        /// </summary>
        public string PrintoutComment { get; set; }

        /// <summary>
        /// Key to the machine run
        /// </summary>
        public Guid? CycleMachineImageId { get; set; }

        /// <summary>
        /// Type of file that is stored
        /// </summary>
        public ImageAndDocumentTypeEnum? PrintoutFileType { get; set; }

    }
}
