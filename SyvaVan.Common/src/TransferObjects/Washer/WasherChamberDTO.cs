/*
 * Versioned state of one washer chamber. It holds the owning washer, chamber and display numbers,
 * loaded cart, cycle, chamber type, reason, process type and optional note. The packs currently in
 * the chamber drive QuantityCount.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SyvaVan.Common.Enums;
    using TransferObjects.Inventory;
    using TransferObjects.Washer;

    public sealed class WasherChamberDTO : VersionedObject
    {
        /// <summary>
        /// Packs starts as an empty list so QuantityCount and callers can use it at once.
        /// </summary>
        public WasherChamberDTO()
        {
            this.Packs = new List<ActiveMachinePackDTO>();
        }

        public Guid WasherId { get; set; }

        public string WasherName { get; set; }

        public int ChamberNumber { get; set; }

        /// <summary>
        /// Kept separate from ChamberNumber so the number shown can differ from the stored one.
        /// </summary>
        public int DisplayChamberNumber { get; set; }

        public string CartName { get; set; }

        public string CartCode { get; set; }

        public Guid ChamberCycleId { get; set; }

        public int ChamberCycleNumber { get; set; }

        public WasherChamberTypeEnum Type { get; set; }

        public string ReasonText { get; set; }

        public WasherProcessTypeEnum WasherProcessType { get; set; }

        /// <summary>
        /// Null when the chamber has no washer note attached.
        /// </summary>
        public Guid? WasherNoteId { get; set; }

        public string NoteText { get; set; }

        public List<ActiveMachinePackDTO> Packs { get; set; }
        /// <summary>
        /// Sums pack quantities, giving 0 if Packs has been set to null.
        /// </summary>
        public int QuantityCount
        {
            get
            {
                if (Packs != null)
                {
                    return Packs.Sum(p => p.Quantity);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
