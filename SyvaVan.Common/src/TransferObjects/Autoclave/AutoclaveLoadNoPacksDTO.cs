/*
 * Carries the settings for one autoclave load as plain properties: the cycle and its numbering,
 * item limits, trolley and cycle-change flags, an optional note, and optional sterile method and
 * program type choices. It derives from VersionedObject and holds no logic.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class AutoclaveLoadNoPacksDTO : VersionedObject
    {
        public String Name { get; set; }

        public Guid CycleId { get; set; }

        public Int32 CycleNo { get; set; }

        public Int32 MinimumCycleNo { get; set; }

        public Boolean IsCycleChangeAllowed { get; set; }

        public Boolean AllowMultipleTrolleyLoad { get; set; }

        public Guid? AutoclaveNoteId { get; set; }

        public String NoteText { get; set; }

        public Int32 MaxItems { get; set; }

        public Int32 MaxStockItems { get; set; }

        /// <summary>
        /// Each Select flag and its nullable Selected id are separate values, so code that reads
        /// the id must handle null whatever the flag holds.
        /// </summary>
        public Boolean SelectSterileMethod { get; set; }

        public Guid? SelectedSterileMethodId { get; set; }

        public Boolean SelectProgramType { get; set; }

        public Guid? SelectedProgramTypeId { get; set; }

        public String SelectedProgramTypeName { get; set; }

        public AutoclaveProcessTypeEnum AutoclaveProcessType { get; set; }

        public Boolean ForceUpdateHESSDACycle { get; set; }

        public CycleExternalLinkEnum? ForceUpdateProcess { get; set; }

        /// <summary>
        /// Nullable while CycleNo is not, so only the original number can be absent.
        /// </summary>
        public Int32? OriginalCycleNo { get; set; }

        public Boolean CycleImageRequired { get; set; }
    }
}
