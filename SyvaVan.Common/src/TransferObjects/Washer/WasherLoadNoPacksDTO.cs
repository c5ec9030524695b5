/*
 * Washer load details that leave out the pack list. They cover chamber and cycle numbers, cycle
 * limits, the program type choice, an optional note, item limits, washer and process types, and
 * cycle override settings.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using SyvaVan.Common.Enums;

    public class WasherLoadNoPacksDTO : VersionedObject
    {
        public string Name { get; set; }

        public bool IsTunnel { get; set; }

        public int ChamberNumber { get; set; }

        public Guid ChamberCycleId { get; set; }

        public int CycleNo { get; set; }

        /// <summary>
        /// Lower bound paired with CycleNo when the cycle number may be changed.
        /// </summary>
        public int MinimumCycleNo { get; set; }

        public bool IsLastCycle { get; set; }

        public bool IsCycleChangeAllowed { get; set; }

        public bool AllowMultipleCartLoad { get; set; }

        public bool UnloadToWashArea { get; set; }

        public bool SelectProgramType { get; set; }

        /// <summary>
        /// Null until a program type has been chosen; it goes together with
        /// SelectedProgramTypeName.
        /// </summary>
        public Guid? SelectedProgramTypeId { get; set; }

        public string SelectedProgramTypeName { get; set; }

        public Guid? WasherNoteId { get; set; }

        public string NoteText { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }

        public LookupNameEnum? WasherType { get; set; }

        public WasherProcessTypeEnum WasherProcessType { get; set; }

        public bool ForceUpdateHESSDACycle { get; set; }

        public CycleExternalLinkEnum? ForceUpdateProcess { get; set; }

        /// <summary>
        /// Null when the cycle number has not been altered from its first value.
        /// </summary>
        public int? OriginalCycleNo { get; set; }
        public bool CycleImageRequired { get; set; }
    }
}
