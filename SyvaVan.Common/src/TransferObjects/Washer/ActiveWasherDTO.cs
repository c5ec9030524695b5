/*
 * Versioned view of a washer in operation. It holds identity, cycle and program details, chamber
 * counts, and the packs, carts and chambers linked to the washer. QuantityCount and Chambers are
 * derived from Packs on every read, so they follow any change to that list. Nothing keeps the
 * counts such as NoOfActiveChambers in step with the lists; they are set independently.
 */
namespace SyvaVan.Common.TransferObjects.Washer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TransferObjects.Inventory;

    public class ActiveWasherDTO : VersionedObject
    {
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public int CycleNo { get; set; }
        public string Position { get; set; }
        public DateTime? StatusDate { get; set; }
        public string ProgramType { get; set; }
        public string AdditionalDetails { get; set; }
        /// <summary>
        /// Adds up the pack quantities; a null Packs yields 0.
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
        public int NoOfProcessingChambers { get; set; }
        public bool IsTunnel { get; set; }
        public int ChamberNumberDisplayOffset { get; set; }
        public int NoOfActiveChambers { get; set; }
        public int NoOfActiveQueues { get; set; }
        public bool UnloadToWashArea { get; set; }
        public List<ActiveMachinePackDTO> Packs { get; set; }
        public List<WasherCartTrackingDTO> WasherCarts { get; set; }
        public List<WasherChamberDTO> WasherChambers { get; set; }
        /// <summary>
        /// Lists the distinct chamber numbers of packs that have one. Packs in chambers 2, none, 2
        /// and 1 give 2 and 1.
        /// </summary>
        public IList<int> Chambers
        {
            get
            {
                if (Packs != null)
                {
                    // A new list is built on each call, so editing the returned list does not
                    // change Packs.
                    return Packs.Where(p => p.ChamberNumber.HasValue).Select(p => p.ChamberNumber.Value).Distinct().ToList();
                }
                else
                {
                    // An empty list rather than null lets callers enumerate the result without
                    // checking.
                    return new List<int>();
                }
            }
        }
    }
}
